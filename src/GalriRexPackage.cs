/*
 * Adds Unix commands to the Visual Studio menus and runs them on a remote host over SSH, copying
 * the local workspace there. Each menu handler first calls IsIdentified, which requires an open
 * workspace and credentials. It then builds one shell line that sources tck_init from the
 * configured tool path, selects the profile named by the TCK_NAME environment value, changes to
 * the workspace's remote path and runs a single tool. Progress goes out as start, progress and end
 * events for a CatDosCommand through IDEEventManager. All commands share the lazily built
 * ConnexionInfo, which is cleared whenever a CAT or SCM command finishes. Workspace updates record
 * what was transferred in toolsdata/Unix/Transfered.dat2 under the workspace.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.Common.Package;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.Common.Package.Views;
using QuavaNex.VisualStudio.CATWSViewBase;
using QUAVANEX.GalriRex.Properties;

using Renci.SshNet;

namespace QUAVANEX.GalriRex
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // This attribute is used to register the informations needed to show the this package
    // in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    // This attribute is needed to let the shell know that this package exposes some menus.
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideOptionPageAttribute(typeof(UnixBridgeOption), "Sample Vendor", "RichAppsDevStudio2", 102, 105, true)]
    [Guid(GuidList.guidGalriRexPkgString)]
    public sealed class GalriRexPackage : Package
    {
        /// <summary>
        /// Cached SSH settings shared by every command; null means they are rebuilt on the next
        /// read of ConnexionInfo, and both event handlers set it back to null.
        /// </summary>
        private ConnectionInfo _ConnexionInfo = null;

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public GalriRexPackage()
        {
        }

        /// <summary>
        /// Built on first read and again after each reset. TestConnection also replaces it through
        /// the private setter, so that fresh credentials take effect.
        /// </summary>
        public ConnectionInfo ConnexionInfo
        {
            get
            {
                if (_ConnexionInfo == null)
                {
                    _ConnexionInfo = BrabeTecTools.ComputeBridgeConnectionInfo();
                }
                return _ConnexionInfo;
            }
            private set { _ConnexionInfo = value; }
        }
        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>				
        protected override void Initialize()
        {
            Debug.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
            base.Initialize();

            // Add our command handlers for menu (commands must exist in the .vsct file)
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // When the menu command service is unavailable, no command is registered and the CAT
            // and SCM event subscriptions below are skipped as well.
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(GuidList.guidGalriRexCmdSet, (int)PkgCmdIDList.cmdidInitCompileOnUnix);

                // The cmdidInitCompileOnUnix id is bound to the bridge properties editor, not to a
                // build.
                MenuCommand menuItem = new MenuCommand(EditWsBridgeProperties, menuCommandID);
                mcs.AddCommand(menuItem);

                menuCommandID = new CommandID(GuidList.guidGalriRexCmdSet, (int)PkgCmdIDList.cmdidUpdateWsOnUnix);
                menuItem = new MenuCommand(UpdateWorkspace2, menuCommandID);
                mcs.AddCommand(menuItem);

                menuCommandID = new CommandID(GuidList.guidGalriRexCmdSet, (int)PkgCmdIDList.cmdidCompileOnUnix);
                menuItem = new MenuCommand(BuildWorkspace, menuCommandID);
                mcs.AddCommand(menuItem);

                menuCommandID = new CommandID(GuidList.guidGalriRexCmdSet, (int)PkgCmdIDList.cmdidRTVOnUnix);
                menuItem = new MenuCommand(UpdateRTV, menuCommandID);
                mcs.AddCommand(menuItem);

                menuCommandID = new CommandID(GuidList.guidGalriRexCmdSet, (int)PkgCmdIDList.cmdidExecuteOnUnix);
                menuItem = new MenuCommand(ExecuteOnUnix, menuCommandID);
                mcs.AddCommand(menuItem);

                // After any CAT or SCM command, these handlers drop the cached connection and
                // reset the workspace model, so the next Unix command reads current settings.
                CatEventManager.Instance().CmdExecuted += OnCatEventExecuted;
                ScmEventManager.Instance().ScmCommandExecuted += OnScmCmdExecuted;


            }

        }
        #endregion

        /// <summary>
        /// Runs mkrtv -d in the remote workspace. Unlike ExecuteOnUnix, it builds the SSH client
        /// without first checking ConnexionInfo for null.
        /// </summary>
        private void UpdateRTV(object sender, EventArgs e)
        {
            if (!IsIdentified())
            {
                return;
            }
            CatDosCommand commandItem = new CatDosCommand("Bridge", "RefreshWs", "Refresh Unix RTV");
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem,cmdStatus.ExecutionStart));
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionProgress));

            using (SshClient unixClient = new SshClient(ConnexionInfo))
            {
                string unixPath = UnixBridge.Default.UnixToolPath;

                // Makes sure the tool path ends in a slash, so "/opt/tools" becomes "/opt/tools/"
                // and the sourced script is "/opt/tools/tck_init".
                if (!unixPath.EndsWith("/"))
                    unixPath = unixPath + "/";

                // The leading ". " sources tck_init into the same remote shell, so the environment
                // it sets reaches tck_profile and the tool. The steps are joined by semicolons, so
                // each one runs whether or not the one before it succeeded.
                string command = @". " + unixPath + "tck_init;";

                command = command + "tck_profile " + CatToolServices.Instance.GetEnvValue("TCK_NAME") + ";";
                command = command + "cd " + UnixBridgeWsSaveModel.Instance.WsPath + ";";
                command += "mkrtv -d"; 


                commandItem.Command = command;
                // The value returned for the remote run is stored as the item's exit code before
                // the end event reports it.
                commandItem.ExitCode = BrabeTecTools.ExecuteCommand(unixClient, commandItem);
            }
            // The end event is sent only after the using block has disposed of the SSH client.
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionEnd));

        }
        /// <summary>
        /// Runs for every SCM command, with no filtering on the event arguments.
        /// </summary>
        private void OnScmCmdExecuted(object sender, ScmAfterEventArgs e)
        {
            _ConnexionInfo = null;
            UnixBridgeWsSaveModel.Instance.Reset();
        }
        private void OnCatEventExecuted(object sender, CatAfterEventArgs e)
        {
            _ConnexionInfo = null;
            // The workspace model is reset only when it exists.
            if (UnixBridgeWsSaveModel.Instance != null)
                UnixBridgeWsSaveModel.Instance.Reset();
        }

        /// <summary>
        /// Asks for mkmk options and optionally synchronizes the workspace first. It then runs mkmk
        /// remotely, always with -a: options "-u" become "-u -a", while any option string already
        /// containing "-a" is left as it is.
        /// </summary>
        private void BuildWorkspace(object sender, EventArgs e)
        {
            if (!IsIdentified())
                return;

            XamlMkmkOptionDlg winDlg = new XamlMkmkOptionDlg();

            // A false result means the dialog was cancelled, and the command ends before any event
            // is sent.
            if (!(bool)winDlg.ShowDialog())
                return;

            if (UnixBridge.Default.bWithSynchro)
                UpdateWorkspace2(null, null);


            String options = MkmkOptions.Get().Options;
            if (!options.Contains("-a"))
                options += " -a";

            CatDosCommand commandItem = new CatDosCommand("Bridge", "BuildWs", "Build Unix workspace");
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionStart));
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem));
            using (SshClient unixClient = new SshClient(ConnexionInfo))
            {
                string unixPath = UnixBridge.Default.UnixToolPath;

                if (!unixPath.EndsWith("/"))
                    unixPath = unixPath + "/";

                string command = @". " + unixPath + "tck_init;";

                command = command + "tck_profile " + CatToolServices.Instance.GetEnvValue("TCK_NAME") + ";";
                command = command + "cd " + UnixBridgeWsSaveModel.Instance.WsPath + ";";
                command = command + "mkmk " + options; 

                commandItem.Command = command;
                commandItem.ExitCode = BrabeTecTools.ExecuteCommand(unixClient, commandItem);
            }
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionEnd));
        }

        /// <summary>
        /// Runs a command picked in UnixCommandPanel. The tck_init, profile and cd prefix is added
        /// only when UnderBTEnvironment is checked; otherwise the selected command is sent as it
        /// stands.
        /// </summary>
        private void ExecuteOnUnix(object sender, EventArgs e)
        {
            if (!IsIdentified())
                return;
            UnixCommandPanel panel = new UnixCommandPanel();
            panel.Title = "Execute on Unix";
            panel.message = "Command to execute:" ;
            if (!(bool)panel.ShowDialog())
                return;

            string command = "";
            if (panel.UnderBTEnvironment)
            {
                string unixPath = UnixBridge.Default.UnixToolPath;

                if (!unixPath.EndsWith("/"))
                    unixPath = unixPath + "/";

                command = @". " + unixPath + "tck_init;";
                command = command + "tck_profile " + CatToolServices.Instance.GetEnvValue("TCK_NAME") + ";";
                command = command + "cd " + UnixBridgeWsSaveModel.Instance.WsPath + ";";
            }
            command += panel.SelectedItem.Command;
            // The assembled line is passed as the CatDosCommand's second argument, where the other
            // handlers pass a fixed name and assign Command afterwards.
            CatDosCommand commandItem = new CatDosCommand("Bridge", command, "Execute on Unix");
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionStart));
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem));

            // When no connection info can be obtained, nothing runs remotely, but the start and
            // end events are still sent.
            if (ConnexionInfo != null)
            {
                using (SshClient unixClient = new SshClient(ConnexionInfo))
                {
                    commandItem.ExitCode = BrabeTecTools.ExecuteCommand(unixClient, commandItem);
                }
            }
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionEnd));

        }

        /// <summary>
        /// Fetches prerequisites by running mkGetPreq -p with the workspace's stored prereqs value.
        /// UpdateWorkspace2 calls it on a first transfer, and EditWsBridgeProperties calls it when
        /// the prereqs change.
        /// </summary>
        private void setMkGetPreq()
        {
            if (!IsIdentified())
                return;

            CatDosCommand commandItem = new CatDosCommand("Bridge", "Prereqs", "Update prereqs on Unix");
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionStart));
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem));
            if (ConnexionInfo != null)
            {
                using (SshClient unixClient = new SshClient(ConnexionInfo))
                {
                    string unixPath = UnixBridge.Default.UnixToolPath;

                    if (!unixPath.EndsWith("/"))
                        unixPath = unixPath + "/";

                    string command = @". " + unixPath + "tck_init;";

                    command = command + "tck_profile " + CatToolServices.Instance.GetEnvValue("TCK_NAME") + ";";
                    command = command + "cd " + UnixBridgeWsSaveModel.Instance.WsPath + ";";
                    command = command + "mkGetPreq -p " + UnixBridgeWsSaveModel.Instance.WsPrereqs;

                    commandItem.Command = command;
                    commandItem.ExitCode = BrabeTecTools.ExecuteCommand(unixClient, commandItem);
                }
            }
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionEnd));
        }
        /// <summary>
        /// Pushes new or modified files to the remote workspace, then removes files that
        /// BrabeTecTools marks for deletion. Finally it rewrites Transfered.dat2 with the merged
        /// list of sent files and the cached files that were not removed.
        /// </summary>
        private void UpdateWorkspace2(object sender, EventArgs e)
        {
            if (!IsIdentified())
                return;

            List<PathObject> parentList = null;
            IEnumerable<PathObject> childList = null;
            bool isFirstTime = false;

            // Without a workspace path the method returns before any event is sent.
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
                return;


            CatDosCommand commandItem = new CatDosCommand("Bridge", "UpdateWs", "Update Unix workspace");
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionStart));
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem));
            // isFirstTime becomes true only when the toolsdata/Unix directory did not exist yet.
            List<PathObject> writableList = ComputeNewOrModifiedPOList(ref isFirstTime);

            if (writableList.Count != 0)
            {
                XamlPushProgress winbr = new XamlPushProgress(this.ConnexionInfo, writableList,
                    UnixBridgeWsSaveModel.Instance.WsPath, XamlPushProgress.Action.BridgeAdd);
                winbr.Title = "Project files";
                winbr.ShowDialog();
                // sentList holds only the files actually transferred. If 10 files were requested
                // and 8 were sent, the counts differ and the error banner with exit code 1 is
                // added.
                parentList = winbr.sentList;
                if (parentList != null)
                {
                    // The "Sent:" header is written whenever names of sent files follow it.
                    if (parentList.Count > 0)
                        commandItem.Summary = "Sent:\r\n";
                    foreach (PathObject poitem in parentList)
                        commandItem.Summary += poitem.filePath + "\r\n";
                }
                if (parentList.Count != writableList.Count)
                {
                    commandItem.Summary += "==========================\r\nSome errors where detected\r\n==========================\r\n";
                    commandItem.ExitCode = 1;
                }
                // deal with mkGetPreq
                if (isFirstTime)
                    setMkGetPreq();
            }

            // Manage the delete 

            IEnumerable<PathObject> removeList = null;
            // The cache still holds the previous run's list here, because it is rewritten only at
            // the end of this method; files sent just now are in parentList and are merged in
            // later.
            childList = ReadCacheFile();

            IEnumerable<PathObject> delList = BrabeTecTools.IdentifyRemoveFiles(childList);

            if (delList.Count() > 0)
            {
                XamlPushProgress winbr = new XamlPushProgress(this.ConnexionInfo, delList,
                    UnixBridgeWsSaveModel.Instance.WsPath, XamlPushProgress.Action.BridgeRemove);
                winbr.Title = "Remove projected files";
                winbr.ShowDialog();
                removeList = winbr.sentList;

                // Entries that were removed are dropped from the cached list so they are not
                // written back.
                childList = new List<PathObject>(childList.Except(removeList));

                commandItem.Summary += "File removed:\r\n";
                foreach (PathObject poitem in removeList)
                    commandItem.Summary += poitem.filePath + "\r\n";

                if (delList != null && removeList.Count() != delList.Count())
                {
                    commandItem.Summary += "==========================\r\nSome errors where detected\r\n==========================\r\n";
                    // This overwrites exit code 1, so when both phases have errors the final exit
                    // code is 2.
                    commandItem.ExitCode = 2;
                }
            }






            // Sent files come first in the union, followed by the remaining cached entries. If
            // either list is null, the other is used alone; if both are null, nothing is written
            // and no message is shown.
            IEnumerable<PathObject> storeList = parentList != null ? (childList != null ? parentList.Union<PathObject>(childList) : parentList) : childList; 

            if (storeList != null)
            {
                // Keeps the first entry for each path. Because sent files come first, a freshly
                // sent entry wins over an older cached entry with the same filePath.
                var distinctList = from x in storeList
                                   group x by x.filePath into grp
                                   select grp.First();

                if (distinctList != null)
                {
                    // Store the list of transferred files
                    String idFilePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, "toolsdata",
                        "Unix", "Transfered.dat2");

                    // FileMode.Create replaces any earlier cache file. Serialization errors are
                    // caught and ignored, and the stream is closed afterwards either way.
                    FileStream fs = new FileStream(idFilePath, FileMode.Create);
                    try
                    {
                        var ser = new System.Runtime.Serialization.DataContractSerializer(typeof(PathObjectList));
                        ser.WriteObject(fs, new PathObjectList { PathList = new List<PathObject>(distinctList) });
                    }
                    catch (Exception) { }
                    fs.Close();
                }
                // distinctList is a deferred query and never null; an empty result means neither
                // sends nor cached entries exist, which is the only case that shows this message.
                if (distinctList == null || distinctList.Count() == 0)
                    System.Windows.Forms.MessageBox.Show("Nothing to update", "Unix Bridge", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
            }
            // The elapsed time is set to zero just before the end event is sent.
            commandItem.SpentElapseTime = 0;
            IDEEventManager.Instance().SendEvent(new IDEEventArgs(commandItem, cmdStatus.ExecutionEnd));
        }

        /// <summary>
        /// Collects the relative paths of files changed since TimeStamp.dat was last written, or
        /// all filtered files when no stamp exists, in which case firstime is set. SettingFileName
        /// enters as a base folder and leaves as the stamp's full path: "C:\ws" becomes
        /// "C:\ws\toolsdata\Unix\TimeStamp.dat".
        /// </summary>
        private static void ComputeNewOrModifiedList(ref bool firstime, List<String> relativePaths, ref String SettingFileName)
        {
            IEnumerable<PathObject> localList = null;

            ComponentViewModel vm = new ComponentViewModel();
            vm.ComputeFullList();

            SettingFileName = Path.Combine(SettingFileName, "toolsdata", "Unix");

            // The folder is created here so that later writes under toolsdata/Unix have a place to
            // go.
            if (!Directory.Exists(SettingFileName))
                Directory.CreateDirectory(SettingFileName);
            SettingFileName = Path.Combine(SettingFileName, "TimeStamp.dat");

            if (File.Exists(SettingFileName))
            {
                DateTime lastWrite = File.GetLastWriteTime(SettingFileName);
                // The stamp file's last-write time serves as the cut-off date, and its contents
                // are not read.
                localList = vm.FilteredListByDate(lastWrite, false);
            }
            else
            {
                firstime = true;
                localList = vm.FilteredList;
            }
            foreach (PathObject pitem in localList)
                relativePaths.Add(pitem.filePath);

        }

        /// <summary>
        /// Return the list of new or modified POs since last mod
        /// Also return the firs mkGetPreq flag
        /// </summary>
        /// <param name="firstime"></param>
        /// <returns></returns>
        private static List<PathObject> ComputeNewOrModifiedPOList(ref bool firstime)
        {
            List<PathObject> finallist = null;
            ComponentViewModel vm = new ComponentViewModel();
            IEnumerable<PathObject> childList = null;

            String SettingFileName = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, "toolsdata", "Unix");

            // A missing toolsdata/Unix folder marks the first transfer: the folder is created and
            // every filtered file is returned.
            if (!System.IO.Directory.Exists(SettingFileName))
            {
                System.IO.Directory.CreateDirectory(SettingFileName);
                firstime = true;
                IEnumerable<PathObject> localList = vm.FilteredList;
                finallist = localList != null ? new List<PathObject>(localList) : new List<PathObject>();
                return finallist;
            }
            // Otherwise the previously transferred entries are passed to the filter, so that it
            // returns only what differs from them.
            childList = ReadCacheFile();

            if (childList != null)
            {
                IEnumerable<PathObject> localList = vm.FilteredListByDate(childList, false);
                finallist = localList != null ? new List<PathObject>(localList) : new List<PathObject>();
            }
            else
            {
                // A missing or unreadable cache also returns every file, but firstime is left
                // unchanged, so no prerequisite fetch follows.
                IEnumerable<PathObject> locallist = vm.FilteredList;
                finallist = locallist != null ? new List<PathObject>(locallist) : new List<PathObject>();
            }
            return finallist;
        }

        /// <summary>
        /// Reads the transferred-file list back from Transfered.dat2. It returns null when the file
        /// is missing, cannot be deserialized or holds a null list, and an unreadable file also
        /// shows a message box.
        /// </summary>
        private static IEnumerable<PathObject> ReadCacheFile()
        {
            IEnumerable<PathObject> childList = null;
            String idFilePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, "toolsdata", "Unix", "Transfered.dat2");
            StreamReader istream = null;

            if (File.Exists(idFilePath))
            {
                try
                {
                    istream = new StreamReader(idFilePath);
                    var ser = new System.Runtime.Serialization.DataContractSerializer(typeof(PathObjectList));
                    PathObjectList pl = (PathObjectList)ser.ReadObject(istream.BaseStream);
                    if (pl != null)
                        childList = pl.PathList;

                    istream.Close();
                }
                catch
                {
                    if (istream != null)
                        istream.Close();
                    System.Windows.Forms.MessageBox.Show("Setting file not readable.");
                }
            }
            return childList;
        }
        /// <summary>
        /// Needs only an open workspace, not credentials, before it opens the properties editor on
        /// the shared workspace model.
        /// </summary>
        private void EditWsBridgeProperties(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
            {
                System.Windows.Forms.MessageBox.Show("Open a workspace first.", "Unix Bridge", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            BridgeProperties dlg = new BridgeProperties(UnixBridgeWsSaveModel.Instance);
            // Only an explicit false return counts as a cancel.
            if (dlg.ShowDialog() == false)
                return;
            // A changed remote path drops the transfer cache, so the next update sends everything
            // to the new location.
            if (dlg.PathChanged)
                BrabeTecTools.ResetTimeStamp();
            // The prerequisite fetch goes through IsIdentified, so it may prompt for credentials
            // at this point.
            if (dlg.PreqChanged)
                setMkGetPreq();
         }

        /// <summary>
        /// Gate used by every remote command. Because &amp;&amp; binds tighter than ||, credentials
        /// are requested when the user name is empty, or when both the SSH key and the stored
        /// password are empty. A set user name with a key passes without a connection test.
        /// </summary>
        public bool IsIdentified()
        {
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
            {
                System.Windows.Forms.MessageBox.Show("Open a workspace first.", "Unix Bridge", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                return false;
            }
            if (UnixBridgeWsSaveModel.Instance == null)
                return false;
            if (string.IsNullOrEmpty(UnixBridge.Default.User) ||
                string.IsNullOrEmpty(UnixBridge.Default.SSHKey) && UnixBridgeWsSaveModel.Instance.Password.Length == 0)
            {
                CredentialView cv = new CredentialView();
                cv.UserName = UnixBridge.Default.User;
                if ((bool)cv.ShowDialog())
                {
                    UnixBridge.Default.User = cv.UserName;
                    // The user name is saved to settings, while the password is kept only on the
                    // in-memory workspace model.
                    UnixBridge.Default.Save();
                    UnixBridgeWsSaveModel.Instance.Password = cv.SecurePassword;
                    

                    // On a failed test the password is cleared, so the next command asks for it
                    // again instead of reusing it.
                    if (TestConnection())
                        return true;
                    else
                        UnixBridgeWsSaveModel.Instance.Password.Clear();
                }
                // Reached when the dialog is cancelled or the connection test fails.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds ConnexionInfo from current settings so that the newly entered password is used.
        /// It then opens and closes one SSH session, and any failure is shown in a message box and
        /// returns false. The rebuilt info stays cached even when the test fails.
        /// </summary>
        private Boolean TestConnection()
        {
            try
            {
                ConnexionInfo = BrabeTecTools.ComputeBridgeConnectionInfo();
                using (SshClient testConnection = new SshClient(ConnexionInfo))
                {
                    testConnection.Connect();
                    testConnection.Disconnect();
                    return true;
                }
            }
            catch (Renci.SshNet.Common.SshAuthenticationException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Unix Bridge", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(";;;" + ex.Message, "Unix Bridge", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
        }

    }
}
