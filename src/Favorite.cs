using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace QUAVANEX.GalriRex
{
	[Serializable()] public class Favorite
	{
		public Favorite()
		{
			this.Command = "";
			this.withBTEnv = false;
		}

		public string Command
        {
            set;get;
        }

		public bool withBTEnv
        {
            set;get;
        }

		/// <summary>
		/// Overwrites UnixCmds.xml in the user settings folder; the list is serialized in memory
		/// first, so a serialization error, which is swallowed, leaves the previous file whole.
		/// </summary>
		public static void SaveFavorites(List<Favorite> Favorites)
		{
			string path = QuavaNex.VisualStudio.CATSCMBase.CatToolServices.UserSettingsPath("UnixCmds.xml");
			MemoryStream myStream = new MemoryStream();
			StreamWriter myWriter = new StreamWriter(myStream);
			try
			{
				XmlSerializer mySerializer = new XmlSerializer(typeof(List<Favorite>));
				mySerializer.Serialize(myWriter, Favorites);
				myWriter.Flush();
				File.WriteAllBytes(path, myStream.ToArray());
			}
			catch (Exception)
			{
			}
			myWriter.Close();
		}

		/// <summary>
		/// Returns null, not an empty list, when the file is absent or cannot be read or parsed.
		/// </summary>
		public static List<Favorite> LoadFavorites()
		{
			List<Favorite> favs = null;
			StreamReader myReader = null;
			string path = QuavaNex.VisualStudio.CATSCMBase.CatToolServices.UserSettingsPath("UnixCmds.xml");
			if (File.Exists(path))
			{
				try
				{
					myReader = new StreamReader(path);
					//Create an instance of the XmlSerializer specifying type and namespace.

					XmlSerializer serializer = new XmlSerializer(typeof(List<Favorite>));

					//Use the Deserialize method to restore the object's state.
					favs = (List<Favorite>)serializer.Deserialize(XmlReader.Create(myReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
					myReader.Close();
				}
				catch
				{
					if (myReader != null) myReader.Close();
				}
			}
			return favs;
		}
	}

}
