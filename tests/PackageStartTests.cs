/*
 * Checks that running the package's Initialize, as Visual Studio would after siting it, leaves
 * five menu commands registered and the package subscribed to both workspace tool events. The
 * subscriptions are read back through reflection on the events' private delegate fields.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;
using QUAVANEX.GalriRex;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Common.Package;
using Xunit;

namespace GalriRex.Tests
{
    public class PackageStartTests
    {
        [Fact]
        public void InitializeRegistersTheFiveCommandsAndListensToTheWorkspaceTool()
        {
            GalriRexPackage package = new GalriRexPackage();
            // Visual Studio calls Initialize after siting the package: that is the host's part.
            typeof(GalriRexPackage).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(package, null);

            IMenuCommandService mcs = (IMenuCommandService)((IServiceProvider)package).GetService(typeof(IMenuCommandService));
            Guid cmdSet = new Guid("86ac2e21-f229-4f14-a779-4668cb4fc3fd");
            for (int id = 0x100; id <= 0x104; id++)
                Assert.NotNull(mcs.FindCommand(new CommandID(cmdSet, id)));

            Assert.Contains(Subscribers(CatEventManager.Instance(), "CmdExecuted"), d => d.Target == package);
            Assert.Contains(Subscribers(ScmEventManager.Instance(), "ScmCommandExecuted"), d => d.Target == package);
        }

        private static Delegate[] Subscribers(object source, string eventName)
        {
            // A field-like event keeps its handlers in a private field of the same name. With no
            // subscriber that field is null, GetInvocationList then throws, and the test fails.
            Delegate handlers = (Delegate)source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
            return handlers.GetInvocationList();
        }
    }
}
