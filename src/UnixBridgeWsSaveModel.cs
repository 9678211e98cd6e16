/*
 * Keeps per-workspace bridge data (workspace path, prerequisites and a password) as one shared
 * object that raises change notifications for WPF binding. Instance loads it lazily from
 * Bridge.dat in the current workspace's toolsdata/VisualStudio folder through XmlSerializer. Save
 * writes it back to that same file, and Reset replaces the cached copy by reading the file again.
 */
using System;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Security;
using System.IO;
using System.Windows;

namespace QUAVANEX.GalriRex
{
    public class UnixBridgeWsSaveModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Guards the lazy creation in Instance so that concurrent first accesses build a single
        /// object.
        /// </summary>
        [NonSerialized]
        private static readonly object Padlock = new object();
        private static UnixBridgeWsSaveModel _instance; // Keep private.
        // Fields and associated Properties
        private string _WsPath = "";
        public string WsPath
        {
            get { return _WsPath; }
            set
            {
                _WsPath = value;
                OnPropertyChanged("WsPath");
            }
        }
        private string _WsPrereqs = "";
        public string WsPrereqs
        {
            get { return _WsPrereqs; }
            set
            {
                _WsPrereqs = value;
                OnPropertyChanged("WsPrereqs");
            }
        }
        [NonSerialized]
        private SecureString _Passwd = new SecureString();
        public SecureString Password
        {
            get { return _Passwd; }
            set
            {
                _Passwd = value;
                OnPropertyChanged("Password");
            }
        }

        // Methods for rerieving (i.e. deserializing) and storing (i.e. serializing) the singleton instance.
        private static UnixBridgeWsSaveModel Read()
        {
            // Starts from a default object with empty strings, so a missing file or a failed
            // deserialization still returns a usable instance.
            UnixBridgeWsSaveModel lUnixBridgeWsSM = new UnixBridgeWsSaveModel();
            StreamReader lReader = null;
            String lSetFilePath = CatToolServices.Instance.CurrentWorkspacePath;
            if (String.IsNullOrEmpty(lSetFilePath))
                return null;
            // For example, workspace C:\ws gives C:\ws\toolsdata\VisualStudio\Bridge.dat, the same
            // file Save writes.
            lSetFilePath = Path.Combine(lSetFilePath, "toolsdata", "VisualStudio", "Bridge.dat");
            if (File.Exists(lSetFilePath))
            {
                try
                {
                    lReader = new StreamReader(lSetFilePath);
                    XmlSerializer lFormatter = new XmlSerializer(typeof(UnixBridgeWsSaveModel));
                    lUnixBridgeWsSM = (UnixBridgeWsSaveModel)lFormatter.Deserialize(lReader);
                    lReader.Close();
                }
                catch
                {
                    if(lReader != null)
                        lReader.Close();
                    // The default object built above is returned after this message, since the
                    // failed Deserialize never replaced it.
                    MessageBox.Show("Setting file not readable.");
                }
            }
            return lUnixBridgeWsSM;
        }
        public void Save()
        {
            String lSetFilePath = CatToolServices.Instance.CurrentWorkspacePath;
            if (String.IsNullOrEmpty(lSetFilePath))
                return;
            // Create the folder if it is missing
            lSetFilePath = Path.Combine(lSetFilePath, "toolsdata", "VisualStudio");
            if (!Directory.Exists(lSetFilePath))
                Directory.CreateDirectory(lSetFilePath);
            lSetFilePath = Path.Combine(lSetFilePath, "Bridge.dat");
            // The writer creates or overwrites Bridge.dat, so each save replaces the whole
            // previous content.
            StreamWriter lWriter = new StreamWriter(lSetFilePath);
            try
            {
                XmlSerializer lFormatter = new XmlSerializer(typeof(UnixBridgeWsSaveModel));
                lFormatter.Serialize(lWriter, this);
            }
            catch (Exception) // I don't care about any exception at that point
            {
            }
            lWriter.Close();
        }
        public void Reset()
        {
            // Replaces the shared cache, not this object, so callers still holding the old
            // instance keep its old values.
            _instance = UnixBridgeWsSaveModel.Read();
        }

        // To handle binding correctly
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the check and the
        /// call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        public static UnixBridgeWsSaveModel Instance
        {
            get
            {
                lock (Padlock)
                {
                    // A null from Read is not stored, so each access retries the read until a
                    // workspace path exists.
                    return _instance ?? (_instance = Read()); // Create, or read from file, a new instance if instance does not exist
                }
            }
        }
    }
}
