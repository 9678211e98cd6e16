// Does what Visual Studio does when it loads the package: runs its Initialize, then invokes a command as the Tools menu does.
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;
using QUAVANEX.GalriRex;

namespace Start
{
    internal static class Program
    {
        private static readonly Guid CmdSet = new Guid("86ac2e21-f229-4f14-a779-4668cb4fc3fd");

        private static int Main(string[] args)
        {
            GalriRexPackage package = new GalriRexPackage();
            // IVsPackage.SetSite needs Visual Studio's UI thread; Initialize is what it runs after siting.
            typeof(GalriRexPackage).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(package, null);

            IMenuCommandService mcs = (IMenuCommandService)((IServiceProvider)package).GetService(typeof(IMenuCommandService));
            for (int id = 0x100; id <= 0x104; id++)
                Console.WriteLine("0x{0:x}: {1}", id, mcs.FindCommand(new CommandID(CmdSet, id)) != null ? "registered" : "missing");

            if (args.Length == 0)
                return 0;

            int commandId = int.Parse(args[0].Replace("0x", ""), NumberStyles.HexNumber);
            MenuCommand command = mcs.FindCommand(new CommandID(CmdSet, commandId));
            try
            {
                command.Invoke();
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}: {1}", ex.GetType(), ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
