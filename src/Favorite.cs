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
		/// Overwrites UnixCmds.xml in the user settings folder; serialization errors are swallowed,
		/// leaving a possibly truncated file.
		/// </summary>
		public static void SaveFavorites(List<Favorite> Favorites)
		{
			string path = QuavaNex.VisualStudio.CATSCMBase.CatToolServices.UserSettingsPath("UnixCmds.xml");
			StreamWriter myWriter = new StreamWriter(path);
			try
			{
				XmlSerializer mySerializer = new XmlSerializer(typeof(List<Favorite>));
				mySerializer.Serialize(myWriter, Favorites);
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
