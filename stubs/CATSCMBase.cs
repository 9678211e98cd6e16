// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.CATSCMBase), which can't be had:
// the workspace tool's services and its SCM command events, with only the members the package calls.
using System;
using System.IO;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    public class CatToolServices
    {
        private static readonly CatToolServices _instance = new CatToolServices();
        private string _CurrentWorkspacePath = "";

        public static CatToolServices Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Root folder of the open workspace; empty when none is open.
        /// </summary>
        public string CurrentWorkspacePath
        {
            get { return _CurrentWorkspacePath; }
            set { _CurrentWorkspacePath = value ?? ""; }
        }

        /// <summary>
        /// A variable of the workspace tool's profile, which the tool puts in the process environment.
        /// </summary>
        public string GetEnvValue(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        /// <summary>
        /// Path of a file in the user's settings folder; the folder is created when it is missing.
        /// </summary>
        public static string UserSettingsPath(string fileName)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuavaNex");
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }
    }

    public class ScmAfterEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised by the workspace tool after each of its SCM commands.
    /// </summary>
    public class ScmEventManager
    {
        private static readonly ScmEventManager _instance = new ScmEventManager();

        public static ScmEventManager Instance()
        {
            return _instance;
        }

        public event EventHandler<ScmAfterEventArgs> ScmCommandExecuted;
    }
}
