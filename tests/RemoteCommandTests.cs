/*
 * Runs the remote bridge helpers against the shared loopback SSH server. A command's stdout and
 * stderr end up in its record's Summary with colour codes removed, and an unreachable host yields
 * exit code 1. The connection info offers the password before the key file, and favourites survive
 * a save and load through an XML file in the user settings folder. Process-wide state that a test
 * changes is reset or written back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using QUAVANEX.GalriRex;
using QUAVANEX.GalriRex.Properties;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;
using Renci.SshNet;
using Xunit;

namespace GalriRex.Tests
{
    [Collection("ssh")]
    public class RemoteCommandTests
    {
        private readonly SshServerFixture _server;

        public RemoteCommandTests(SshServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ExecuteCommandStripsColourCodesFromBothOutputs()
        {
            string command = "printf 'out \\033[31mred\\033[0m\\n'; printf 'err \\033[42mgreen\\033[0m \\033[1mbold\\033[0m\\n' >&2";
            CatDosCommand item = new CatDosCommand("Bridge", command, "colours");

            using (SshClient client = new SshClient(_server.ConnectionInfo))
                Assert.Equal(0, BrabeTecTools.ExecuteCommand(client, item));

            // The Summary opens with a header holding the command and closes with an End marker,
            // and its lines end with CRLF.
            Assert.StartsWith("====" + command + "====\r\n", item.Summary);
            // Only the bracketed part of each sequence is dropped: \033[31mred\033[0m is expected
            // as red between two bare escape characters.
            Assert.Contains("out \u001bred\u001b\r\n", item.Summary);
            Assert.Contains("err \u001bgreen\u001b \u001bbold\u001b\r\n", item.Summary);
            Assert.EndsWith("=======End=====", item.Summary);
            Assert.True(item.SpentElapseTime > 0);
        }

        [Fact]
        public void ExecuteCommandReturnsOneWhenTheHostCannotBeReached()
        {
            // Binding port 0 lets the system pick a free port. Stopping the listener at once
            // leaves nothing listening there, so the connect is refused.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ConnectionInfo nowhere = new ConnectionInfo("localhost", closedPort, "nobody", new PasswordAuthenticationMethod("nobody", "x"));
            CatDosCommand item = new CatDosCommand("Bridge", "true", "unreachable");

            // Failing to connect comes back as exit code 1 rather than an exception, and the
            // Summary still gets its End marker.
            using (SshClient client = new SshClient(nowhere))
                Assert.Equal(1, BrabeTecTools.ExecuteCommand(client, item));

            Assert.EndsWith("=======End=====", item.Summary);
        }

        [Fact]
        public void ConnectionInfoOffersThePasswordThenTheKeyFile()
        {
            UnixBridge.Default.Computer = "unixhost";
            UnixBridge.Default.User = "builder";
            UnixBridge.Default.SSHKey = Path.Combine(_server.Folder, "user_key");
            UnixBridgeWsSaveModel model = new UnixBridgeWsSaveModel();
            model.Password.AppendChar('p');
            SetModel(model);
            try
            {
                ConnectionInfo info = BrabeTecTools.ComputeBridgeConnectionInfo();

                Assert.Equal("unixhost", info.Host);
                Assert.Equal("builder", info.Username);
                // Assert.Collection checks count and order: exactly two methods, the password
                // first, then the private key built from the fixture's user key.
                Assert.Collection(info.AuthenticationMethods,
                    m => Assert.IsType<PasswordAuthenticationMethod>(m),
                    m => Assert.IsType<PrivateKeyAuthenticationMethod>(m));
            }
            finally
            {
                // Clears the injected model so later tests don't see this password.
                SetModel(null);
            }
        }

        /// <summary>
        /// Puts the model that Read would load from Bridge.dat in place: Read itself can't run here,
        /// since its error path shows a WPF message box.
        /// </summary>
        internal static void SetModel(UnixBridgeWsSaveModel model)
        {
            typeof(UnixBridgeWsSaveModel).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, model);
        }

        [Fact]
        public void FavoritesAreSavedAndLoadedInOrder()
        {
            string path = CatToolServices.UserSettingsPath("UnixCmds.xml");
            // Keeps the user's own favourites file, if there is one, and writes it back in
            // finally, since the test deletes and overwrites it.
            string previous = File.Exists(path) ? File.ReadAllText(path) : null;
            try
            {
                File.Delete(path);
                // A missing file loads as null, not as an empty list.
                Assert.Null(Favorite.LoadFavorites());

                Favorite.SaveFavorites(new List<Favorite>
                {
                    new Favorite { Command = "ls -l", withBTEnv = false },
                    new Favorite { Command = "mkmk -a", withBTEnv = true },
                });
                List<Favorite> loaded = Favorite.LoadFavorites();
                Assert.Equal(new[] { "ls -l", "mkmk -a" }, loaded.Select(f => f.Command));
                Assert.Equal(new[] { false, true }, loaded.Select(f => f.withBTEnv));

                File.WriteAllText(path, "not xml");
                // Content that is not XML also gives null rather than an exception.
                Assert.Null(Favorite.LoadFavorites());
            }
            finally
            {
                File.Delete(path);
                if (previous != null)
                    File.WriteAllText(path, previous);
            }
        }
    }
}
