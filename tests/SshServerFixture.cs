/*
 * Starts a throwaway OpenSSH daemon and gives the tests a ConnectionInfo that logs in as the
 * current user with a generated key. The constructor makes keys, picks a free port, writes a
 * config, launches sshd and waits until the port accepts connections; Dispose stops the daemon and
 * deletes its folder. One server is shared by every class marked [Collection("ssh")]. Parallel
 * runs are off for the whole assembly, since TempWorkspace and the bridge tests change
 * process-wide singletons that concurrent tests would overwrite.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Renci.SshNet;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalriRex.Tests
{
    /// <summary>
    /// A real OpenSSH server on a free loopback port, with host and user keys made in a temporary folder.
    /// </summary>
    public sealed class SshServerFixture : IDisposable
    {
        private readonly Process _sshd;

        public string Folder { get; private set; }
        public int Port { get; private set; }
        public ConnectionInfo ConnectionInfo { get; private set; }

        public SshServerFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "galrirex-sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            string hostKey = Path.Combine(Folder, "host_key");
            string userKey = Path.Combine(Folder, "user_key");
            // -N "" gives each key an empty passphrase, so PrivateKeyFile can load the user key
            // without one.
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + hostKey);
            Run("ssh-keygen", "-q -t ed25519 -N \"\" -f " + userKey);
            File.Copy(userKey + ".pub", Path.Combine(Folder, "authorized_keys"));
            // sshd will not start unless its privilege separation directory exists.
            Directory.CreateDirectory("/run/sshd");

            // Port 0 asks the system for a free port, which is released again so that sshd can
            // bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string config = Path.Combine(Folder, "sshd_config");
            // StrictModes no lets sshd use key files in the temporary folder whatever their
            // permissions. With password login off, only the generated key gets in, and the sftp
            // subsystem serves the SftpClient used by the update tests. The trailing empty item
            // ends the file with a newline.
            File.WriteAllText(config, string.Join("\n",
                "Port " + Port,
                "ListenAddress 127.0.0.1",
                "HostKey " + hostKey,
                "AuthorizedKeysFile " + Path.Combine(Folder, "authorized_keys"),
                "PidFile " + Path.Combine(Folder, "sshd.pid"),
                "StrictModes no",
                "PasswordAuthentication no",
                "UsePAM no",
                "Subsystem sftp internal-sftp", ""));
            // -D keeps sshd in the foreground, so this Process is the daemon that Dispose kills;
            // -e sends its log to stderr.
            _sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", "-D -e -f " + config) { UseShellExecute = false });

            string user = Environment.UserName;
            ConnectionInfo = new ConnectionInfo("localhost", Port, user,
                new PrivateKeyAuthenticationMethod(user, new PrivateKeyFile(userKey)));
            WaitForServer();
        }

        private void WaitForServer()
        {
            // Makes up to 100 attempts 100 ms apart, about ten seconds, and stops at the first TCP
            // connect that succeeds.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("sshd did not start on port " + Port);
        }

        private static void Run(string file, string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException(file + " " + arguments + " failed");
            }
        }

        public void Dispose()
        {
            // Kills the daemon only while it still runs. The wait makes sure it has exited before
            // its folder is deleted.
            if (!_sshd.HasExited)
                _sshd.Kill();
            _sshd.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }

    [CollectionDefinition("ssh")]
    public class SshCollection : ICollectionFixture<SshServerFixture>
    {
    }

    /// <summary>
    /// A temporary folder opened as the current workspace.
    /// </summary>
    public sealed class TempWorkspace : IDisposable
    {
        public string Root { get; private set; }

        public TempWorkspace()
        {
            Root = Path.Combine(Path.GetTempPath(), "galrirex-ws-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            // Everything that reads CurrentWorkspacePath works in this folder until Dispose puts
            // it back to empty.
            QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath = Root;
        }

        public string Write(string relativePath, string content)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath = "";
            Directory.Delete(Root, true);
        }
    }
}
