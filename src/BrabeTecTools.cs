/*
 * Provides an SSH bridge from a workspace to a Unix machine, using SSH.NET.
 * ComputeBridgeConnectionInfo builds connection details from the saved user settings and the
 * workspace model's password. Callers pass those details to CopyFilesToUnix, which mirrors
 * workspace-relative files under a remote root through CreateDirectoryRecursively. They can also
 * build an SshClient for ExecuteCommand, which streams a command's output into the shared "Mkmk"
 * output pane and into the command's Summary. ResetTimeStamp and IdentifyRemoveFiles work only on
 * local workspace files.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;

using Renci.SshNet;
using Renci.SshNet.Sftp;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Diagnostics;

namespace QUAVANEX.GalriRex
{
	public class BrabeTecTools
	{
		private static EnvDTE.OutputWindowPane _MkmkOutputPane = null;
		/// <summary>
		/// Created on first access and then cached in the static field, so every command writes to
		/// the same pane.
		/// </summary>
		public static EnvDTE.OutputWindowPane MkmkOutputPane
		{
			get
			{
				if (_MkmkOutputPane == null)
					_MkmkOutputPane = CatwsViewTools.Instance().GetBuildOutputPane("Mkmk");
				return _MkmkOutputPane;
			}
		}

		/// <summary>
		/// Establish compute information for Bridge ssh connection
		/// </summary>
		/// <returns></returns>
		public static ConnectionInfo ComputeBridgeConnectionInfo()
		{
			// Returns null, after telling the user in a message box, when no workspace model is
			// selected or no authentication method could be built.
			ConnectionInfo bInfo = null;
			if (UnixBridgeWsSaveModel.Instance == null)
			{
				System.Windows.Forms.MessageBox.Show("Please, select first a workspace.", "Unix Bridge",
							System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				return bInfo;
			}

			//password auhthentification
			List<AuthenticationMethod> authMethods = new List<AuthenticationMethod>();
			// A non-empty password and an existing key file can both be offered; the password
			// method is listed first because it is added first.
			if (UnixBridgeWsSaveModel.Instance.Password.Length > 0)
				authMethods.Add( new PasswordAuthenticationMethod(Properties.UnixBridge.Default.User, SecureStringToString(UnixBridgeWsSaveModel.Instance.Password)));

			//pkk auhthentification
			if (!string.IsNullOrEmpty(Properties.UnixBridge.Default.SSHKey) && File.Exists(Properties.UnixBridge.Default.SSHKey))
			{
				// The key file is read only when the configured path exists, so a missing file
				// quietly drops key authentication.
				var keyFile = new PrivateKeyFile(Properties.UnixBridge.Default.SSHKey);
				var keyFiles = new[] { keyFile };
				authMethods.Add(new PrivateKeyAuthenticationMethod(Properties.UnixBridge.Default.User, keyFiles));
			}

			if (authMethods.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show("Autentification not set by password or pkk file", "Unix Bridge",
						System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return bInfo;
			}
			bInfo = new ConnectionInfo(Properties.UnixBridge.Default.Computer, Properties.UnixBridge.Default.User, authMethods.ToArray());
			return bInfo;
		}

		//copy relativefiles from working copy to unix path
		//relativefiles is relative files in working copy
		public static bool CopyFilesToUnix(ConnectionInfo connectionInfo, IEnumerable<string> relativefiles, string PathDest)
		{
			// A null argument or an empty destination throws before any connection is opened.
			if (connectionInfo == null)
				throw new ArgumentNullException("connectionInfo");
			if (relativefiles == null)
				throw new ArgumentNullException("relativefiles");
			if (string.IsNullOrEmpty(PathDest))
				throw new ArgumentNullException("PathDest");
			string errorsMsg = "";
			using (var sftp = new SftpClient(connectionInfo))
			{
				sftp.Connect();
				foreach (string relpath_i in relativefiles)
				{
					string srcPath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, relpath_i);
					//build dest path
					string destP = PathDest +'/' + relpath_i.Replace('\\', '/');
					string destDir = destP.Substring(0, destP.LastIndexOf('/'));
					//create one by one subdir untill the last
					BrabeTecTools.CreateDirectoryRecursively(sftp, destDir);
					// Only permission-denied failures are collected and reported after the loop;
					// any other exception leaves the method at once. The upload overwrites an
					// existing remote file.
					try
					{
						using (Stream srcStream = File.OpenRead(srcPath))
							sftp.UploadFile(srcStream, destP, true);
					}
					catch (Renci.SshNet.Common.SftpPermissionDeniedException ex)
					{
						errorsMsg += ex.Message + "\r\n";
					}
				}
				sftp.Disconnect();
			}
			if (!string.IsNullOrEmpty(errorsMsg))
			{
				System.Windows.Forms.MessageBox.Show(errorsMsg, "Unix Bridge",
									System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				// All collected messages are shown in one box before returning false; true means
				// no permission error occurred.
				return false;
			}
			else
				return true;
		}

		
		/// <summary>
		/// Walks the path one part at a time, prefixing each part with "/" and creating each
		/// missing folder. The path must be non-empty, since its first character is read. For
		/// example, "/home/u/a" checks "/home", then "/home/u", then "/home/u/a".
		/// </summary>
		public static void CreateDirectoryRecursively(SftpClient client, string path)
		{
			string current = "";
			if (path[0] == '/')
				path = path.Substring(1);
			while (!string.IsNullOrEmpty(path))
			{
				int p = path.IndexOf('/');
				current += '/';
				if (p >= 0)
				{
					current += path.Substring(0, p);
					path = path.Substring(p + 1);
				}
				else
				{
					current += path;
					path = "";
				}
				try
				{
					if (!client.Exists(current))
						client.CreateDirectory(current);
					else
					{
						SftpFileAttributes attr = client.GetAttributes(current);
						// An existing entry that is not a directory throws. Only a path-not-found
						// error from the checks leads to creating the folder.
						if (!attr.IsDirectory)
							throw new Exception("not directory");
					}
				}
				catch (Renci.SshNet.Common.SftpPathNotFoundException)
				{
					client.CreateDirectory(current);
				}
			}
		}

		/// <summary>
		/// Connects and runs the command asynchronously. Until it completes, reads one line from
		/// standard output and then one from standard error, cleans escape codes from each, echoes
		/// it to the pane and appends it to idCmd.Summary. Returns 0, or 1 when any exception was
		/// caught, writing that exception's message to the pane. The elapsed milliseconds are
		/// stored on idCmd either way.
		/// </summary>
		public static int ExecuteCommand(SshClient client, IDosCommand idCmd)
		{
			int result = 0;

			// Clearing first leaves only this command's output in the pane.
			BrabeTecTools.MkmkOutputPane.Clear();
			BrabeTecTools.MkmkOutputPane.Activate();
			BrabeTecTools.MkmkOutputPane.OutputString("===="+idCmd.Command + "====\r\n");
			idCmd.Summary += "====" + idCmd.Command + "====\r\n";

			Stopwatch spendTime = new Stopwatch();
			try
			{
				spendTime.Start();
				client.Connect();
				var cmd = client.CreateCommand(idCmd.Command);
				IAsyncResult asyncResult = cmd.BeginExecute();
				// Both readers leave the underlying command streams open when they are disposed.
				StreamReader reader = new StreamReader(cmd.OutputStream, System.Text.Encoding.UTF8, true, 1024, true);
				StreamReader errorReader = new StreamReader(cmd.ExtendedOutputStream, System.Text.Encoding.UTF8, true, 1024, true);
				string line = "";
				while (!asyncResult.IsCompleted)
				{
					line = reader.ReadLine();
					if (!string.IsNullOrEmpty(line))
					{
						line = ConvertUnixEscapeSequence(line);
						BrabeTecTools.MkmkOutputPane.OutputString(line);
        				idCmd.Summary += line;
                        // Pumps pending UI messages so the pane can repaint while this loop runs
                        // on the calling thread.
                        System.Windows.Forms.Application.DoEvents();
					}
					line = errorReader.ReadLine();
					if (!string.IsNullOrEmpty(line))
					{
						line = ConvertUnixEscapeSequence(line);
						BrabeTecTools.MkmkOutputPane.OutputString(line);
                        idCmd.Summary += line;
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
 				// Output still buffered when the command finishes is drained here, standard output
 				// before standard error, so it can arrive as one block.
 				line = reader.ReadToEnd();
				if (!string.IsNullOrEmpty(line))
				{
					line = ConvertUnixEscapeSequence(line);
					BrabeTecTools.MkmkOutputPane.OutputString(line);
                    idCmd.Summary += line;
                    System.Windows.Forms.Application.DoEvents();
                }
				line = errorReader.ReadToEnd();
				if (!string.IsNullOrEmpty(line))
				{
					line = ConvertUnixEscapeSequence(line);
					BrabeTecTools.MkmkOutputPane.OutputString(line);
                    idCmd.Summary += line;
                    System.Windows.Forms.Application.DoEvents();
                }


				cmd.EndExecute(asyncResult);
				client.Disconnect();
			}
			catch(Exception e)
            {
				BrabeTecTools.MkmkOutputPane.OutputString(e.Message);
				result = 1;
            }
			spendTime.Stop();
			BrabeTecTools.MkmkOutputPane.OutputString("=======End=====");
			idCmd.Summary += "=======End=====";
			idCmd.SpentElapseTime = spendTime.ElapsedMilliseconds;
			return result;
		}

		/// <summary>
		/// indicate to each producer an unix execution.
		/// Do it once for a workspace to washout current date and time: the transfer cache is
		/// dropped, so the next update sends every file.
		/// </summary>
		public static void ResetTimeStamp()
		{
			string wsPath = CatToolServices.Instance.CurrentWorkspacePath;
			if (string.IsNullOrEmpty(wsPath))
				return;
			// The deleted file is toolsdata\Unix\Transfered.dat2 under the workspace. A missing
			// workspace path or a failed delete is ignored.
			wsPath = Path.Combine(wsPath, "toolsdata", "Unix", "Transfered.dat2");
			try
			{
				if (File.Exists(wsPath))
					File.Delete(wsPath);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// return PathObject list of all files in oldColl that not exist in the working copy of current ws.
		/// </summary>
		/// <param name="oldColl"></param>
		/// <returns></returns>
		public static IEnumerable<PathObject> IdentifyRemoveFiles(IEnumerable<PathObject> oldColl)
		{
			// Parallel workers fill this collection, so it has to be thread-safe; the returned
			// array follows no input order. A null input yields an empty array.
			ConcurrentBag<PathObject> RemovedCollection = new ConcurrentBag<PathObject>();
			if (oldColl == null)
				return RemovedCollection.ToArray();

			string WsPath = CatToolServices.Instance.CurrentWorkspacePath;
			Parallel.ForEach(oldColl, (relative_i) =>
			{
				string fp = Path.Combine(WsPath, relative_i.filePath);
				if (!File.Exists(fp))
					RemovedCollection.Add(relative_i);
			});

			return RemovedCollection.ToArray();
		}


		/// <summary>
		/// strip unix terminal escape sequences from a console output line
		/// </summary>
		/// <param name="line"></param>
		/// <returns></returns>
		private static string ConvertUnixEscapeSequence(string line)
		{
			// "[K" becomes a line break; the attribute and colour codes are removed whole, with
			// their closing "m". The escape character itself is not removed.
			line = line.Replace("[K", "\r\n");
			line = line.Replace("[0m", ""); 
			line = line.Replace("[1m", "");
			line = line.Replace("[4m", "");
			line = line.Replace("[5m", "");
			line = line.Replace("[7m", "");
			line = line.Replace("[8m", "");
			line = line.Replace("[30m", "");
			line = line.Replace("[31m", "");
			line = line.Replace("[32m", "");
			line = line.Replace("[33m", "");
			line = line.Replace("[34m", "");
			line = line.Replace("[35m", "");
			line = line.Replace("[36m", "");
			line = line.Replace("[37m", "");
			line = line.Replace("[40m", "");
			line = line.Replace("[41m", "");
			line = line.Replace("[42m", "");
			line = line.Replace("[43m", "");
			line = line.Replace("[44m", "");
			line = line.Replace("[45m", "");
			line = line.Replace("[46m", "");
			line = line.Replace("[47m", "");

			// ReadLine drops line terminators, so "\r\n" is appended to any line not already
			// ending in "\n" to keep pane lines separate.
			if (!line.EndsWith("\n"))
				line += "\r\n";
			return line;
		}

		/// <summary>
		/// Convert secret passwoed (System.Security.SecureString) to string
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string SecureStringToString(System.Security.SecureString value)
		{
			IntPtr valuePtr = IntPtr.Zero;
			try
			{
				// The unmanaged BSTR copy is freed in finally, even if the conversion throws.
				valuePtr = Marshal.SecureStringToBSTR(value);
				return Marshal.PtrToStringBSTR(valuePtr);
			}
			finally
			{
				Marshal.FreeBSTR(valuePtr);
			}
		}
	}
}
