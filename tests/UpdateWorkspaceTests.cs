/*
 * Exercises the workspace update helpers against the shared loopback SSH server and a temporary
 * workspace. The tests cover copying files to the remote side, creating remote folders, finding
 * cached files that are gone, resetting the transfer cache and saving the bridge settings. The
 * server runs on this machine, so a remote path under the fixture folder can be checked with plain
 * local file reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using QUAVANEX.GalriRex;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using Renci.SshNet;
using Xunit;

namespace GalriRex.Tests
{
    [Collection("ssh")]
    public class UpdateWorkspaceTests
    {
        private readonly SshServerFixture _server;

        public UpdateWorkspaceTests(SshServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void CopyFilesToUnixSendsFilesIntoNewFolders()
        {
            using (TempWorkspace ws = new TempWorkspace())
            {
                // A Windows relative path: on this machine the backslash is part of the local file name.
                ws.Write("src\\lib\\a.c", "int a;");
                ws.Write("b.h", "#define B");
                string remote = Path.Combine(_server.Folder, "copy-" + Guid.NewGuid().ToString("N"));

                // The copy has to create src/lib on the remote side, turning the backslashes into
                // folder separators.
                Assert.True(BrabeTecTools.CopyFilesToUnix(_server.ConnectionInfo, new[] { "src\\lib\\a.c", "b.h" }, remote));

                Assert.Equal("int a;", File.ReadAllText(Path.Combine(remote, "src", "lib", "a.c")));
                Assert.Equal("#define B", File.ReadAllText(Path.Combine(remote, "b.h")));
            }
        }

        [Fact]
        public void CreateDirectoryRecursivelyThrowsWhenAComponentIsAFile()
        {
            string file = Path.Combine(_server.Folder, "plain-" + Guid.NewGuid().ToString("N"));
            // An empty file stands where a folder is expected, so creating file/sub must fail.
            File.WriteAllText(file, "");
            using (SftpClient sftp = new SftpClient(_server.ConnectionInfo))
            {
                sftp.Connect();
                Assert.ThrowsAny<Exception>(() => BrabeTecTools.CreateDirectoryRecursively(sftp, file + "/sub"));
            }
        }

        [Fact]
        public void IdentifyRemoveFilesReturnsTheCachedFilesThatAreGone()
        {
            using (TempWorkspace ws = new TempWorkspace())
            {
                ws.Write("kept.c", "");
                PathObject kept = new PathObject("kept.c");
                PathObject gone = new PathObject("gone.c");

                // The comparison is by reference, since PathObject doesn't override Equals, so the
                // result must hold the same gone instance. A null list yields an empty result.
                Assert.Equal(new[] { gone }, BrabeTecTools.IdentifyRemoveFiles(new[] { kept, gone }));
                Assert.Empty(BrabeTecTools.IdentifyRemoveFiles(null));
            }
        }

        [Fact]
        public void ResetTimeStampMakesTheNextUpdateSendEverything()
        {
            using (TempWorkspace ws = new TempWorkspace())
            {
                ws.Write("a.c", "a");
                ws.Write(Path.Combine("src", "b.c"), "b");
                // With no transfer cache yet, both files count as new.
                Assert.Equal(2, NewOrModified().Count);

                // The update keeps what it sent as its cache; with it, nothing is sent again.
                string cache = Path.Combine(ws.Root, "toolsdata", "Unix", "Transfered.dat2");
                // The cache lists every component-view file with an entry time taken now, after
                // the writes, so no file is newer than its entry. The cache file itself lies under
                // toolsdata and stays out of the view.
                using (FileStream fs = new FileStream(cache, FileMode.Create))
                    new DataContractSerializer(typeof(PathObjectList)).WriteObject(fs,
                        new PathObjectList { PathList = new ComponentViewModel().FilteredList.ToList() });
                Assert.Empty(NewOrModified());

                BrabeTecTools.ResetTimeStamp();

                // Paths are built with Path.Combine and sorted, so the check uses native
                // separators and doesn't depend on enumeration order.
                Assert.Equal(new[] { "a.c", Path.Combine("src", "b.c") }, NewOrModified().Select(po => po.filePath).OrderBy(p => p));
            }
        }

        private static List<PathObject> NewOrModified()
        {
            object[] args = { false };
            return (List<PathObject>)typeof(GalriRexPackage)
                .GetMethod("ComputeNewOrModifiedPOList", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        [Fact]
        public void SaveWritesTheBridgeSettingsOfTheOpenWorkspaceOnly()
        {
            using (TempWorkspace ws = new TempWorkspace())
            {
                UnixBridgeWsSaveModel model = new UnixBridgeWsSaveModel { WsPath = "/home/u/ws", WsPrereqs = "/home/u/preq" };
                model.Save();
                string saved = File.ReadAllText(Path.Combine(ws.Root, "toolsdata", "VisualStudio", "Bridge.dat"));
                Assert.Contains("/home/u/ws", saved);
                Assert.Contains("/home/u/preq", saved);

                CatToolServices.Instance.CurrentWorkspacePath = "";
                model.Save();
                // With no workspace open, Save writes nothing. This check looks for a toolsdata
                // folder relative to the process's current directory.
                Assert.False(File.Exists(Path.Combine("toolsdata", "VisualStudio", "Bridge.dat")));
            }
        }
    }
}
