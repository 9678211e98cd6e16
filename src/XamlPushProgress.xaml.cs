/*
 * Progress window that either uploads workspace files to a Unix folder over SFTP or deletes them
 * there with rm over SSH, depending on the Action passed in. Once the window has rendered, a
 * BackgroundWorker runs the chosen loop off the UI thread. It reports one step per file to the
 * progress bar, whose maximum is the file count. Files handled without error are collected in
 * sentList, per-file errors are gathered and shown at the end, and the window closes itself when
 * the work completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renci.SshNet;
using Renci.SshNet.Common;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using System.IO;
using System.Collections;

namespace QUAVANEX.GalriRex
{
    /// <summary>
    /// Interaction logic for XamlPushProgress.xaml
    /// </summary>
    public partial class XamlPushProgress : Window
    {
        public enum Action { BridgeAdd, BridgeRemove };

        private ConnectionInfo _connectionInfo;
        private IEnumerable<PathObject> _relativefiles; // PathObjects (file path + the referencers to that file)
        private String UnixPath;
        private Action _action;

        public XamlPushProgress(ConnectionInfo connectionInfo, IEnumerable<PathObject> relativefiles, String PathDest, Action act = Action.BridgeAdd)
        {
            _connectionInfo = connectionInfo;
            _relativefiles = relativefiles;
            nbfiles = relativefiles.Count();
            UnixPath = PathDest;
            InitializeComponent();
            pbStatus.Maximum = relativefiles.Count();
            _action = act;
        }
        private int nbfiles = 0;
        /// <summary>
        /// Filled on the worker thread with each file that was uploaded or removed without error.
        /// </summary>
        public List<PathObject> sentList = new List<PathObject>();

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Started here rather than in the constructor, so the window is visible before the
            // transfer begins. The progress and completion handlers run on the UI thread that
            // started the worker.
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += worker_DoWork;
            worker.ProgressChanged += worker_ProgressChanged;
            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once the work ends, whether it succeeded or threw; an error
            // that stopped the work is shown before the window closes.
            if (e.Error != null)
                MessageBox.Show(e.Error.Message);
            Window.GetWindow(this).Close();
        }

        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            String errorList = "";
            switch (_action)
            {
            case Action.BridgeAdd:
                errorList = AddFileToUnix(sender, errorList);
                break;
            case Action.BridgeRemove:
                errorList = RemoveFileFromUnix(sender, errorList);
                break;
            }
            if(!String.IsNullOrEmpty(errorList))
            {
                // Per-file errors collected by the loops are shown together here, before the
                // worker completes and the window closes.
                MessageBox.Show(errorList);
            }
        }

        private string AddFileToUnix(object sender, string errorList)
        {
            // A connection failure, or any error other than a permission denial, throws out of
            // this method. That ends the loop and reaches RunWorkerCompleted as e.Error.
            using (var client = new SftpClient(_connectionInfo))
            {
                client.Connect();
                int i = 0;
                foreach (var fileName in _relativefiles)
                {
                    String WinFilePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, fileName.filePath);
                    // For example, UnixPath /home/u/ws and filePath src\lib\a.c give
                    // /home/u/ws/src/lib/a.c in directory /home/u/ws/src/lib.
                    String UnixFilePath = UnixPath + "/" + fileName.filePath.Replace("\\", "/");
                    String UnixFileDir = UnixFilePath.Substring(0, UnixFilePath.LastIndexOf('/'));
                        // Recursive call for each folder
                    BrabeTecTools.CreateDirectoryRecursively(client, UnixFileDir);
                    try
                    {
                        // The true argument lets the upload overwrite an existing remote file.
                        using (Stream fileStream = File.OpenRead(WinFilePath))
                            client.UploadFile(fileStream, UnixFilePath, true);
                        sentList.Add(fileName);
                    }
                    catch (SftpPermissionDeniedException ex)
                    {
                        errorList += ex.Message + "\r\n";
                    }
                    (sender as BackgroundWorker).ReportProgress(++i);
                }
                client.Disconnect();
            }
            return errorList;
        }
        private string RemoveFileFromUnix(object sender, string errorList)
        {
            // Removal runs a shell command over SSH instead of using SFTP. Exceptions are caught
            // per file, so one failed deletion does not stop the rest.
            using (var client = new SshClient(_connectionInfo))
            {
                client.Connect();
                int i = 0;
                foreach (var fileName in _relativefiles)
                {
                    String WinFilePath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, fileName.filePath);
                    String UnixFilePath = UnixPath + "/" + fileName.filePath.Replace("\\", "/");
                    try
                    {
                        // The path is wrapped in single quotes, with each embedded quote written
                        // as '\'', so the shell sees one literal argument; for example, a'b
                        // becomes 'a'\''b'.
                        SshCommand lReturn = client.CreateCommand("rm '" + UnixFilePath.Replace("'", "'\\''") + "'");
                        // Execute does not throw when rm fails, so only a zero exit status puts the
                        // file in sentList; otherwise rm's error text is reported.
                        lReturn.Execute();
                        if (lReturn.ExitStatus == 0)
                            sentList.Add(fileName);
                        else
                            errorList += lReturn.Error;
                    }
                    catch (SftpPermissionDeniedException sftpEx)
                    {
                        errorList += sftpEx.Message + "\r\n";
                    }
                    catch (Exception exOther)
                    {
                        errorList += "Other: " + exOther.Message + "\r\n";
                    }
                    (sender as BackgroundWorker).ReportProgress(++i);
                }
                client.Disconnect();
            }
            return errorList;
        }


        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress values are file counts, not percentages, which matches the Maximum set to
            // the number of files.
            pbStatus.Value = e.ProgressPercentage;
        }
    }
}
