// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.Common.Package), which can't be had:
// the CAT command events and the IDE's command view, with only the members the package calls.
using System;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.Common.Package
{
    public class CatAfterEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised by the workspace tool after each of its CAT commands.
    /// </summary>
    public class CatEventManager
    {
        private static readonly CatEventManager _instance = new CatEventManager();

        public static CatEventManager Instance()
        {
            return _instance;
        }

        public event EventHandler<CatAfterEventArgs> CmdExecuted;
    }

    public enum cmdStatus { ExecutionStart, ExecutionProgress, ExecutionEnd };

    public class IDEEventArgs : EventArgs
    {
        /// <summary>
        /// The progress event of a command.
        /// </summary>
        public IDEEventArgs(CatDosCommand command) : this(command, cmdStatus.ExecutionProgress)
        {
        }

        public IDEEventArgs(CatDosCommand command, cmdStatus status)
        {
            this.Command = command;
            this.Status = status;
        }

        public CatDosCommand Command { get; private set; }
        public cmdStatus Status { get; private set; }
    }

    /// <summary>
    /// Stands in for the IDE's command view: one line per event on standard output.
    /// </summary>
    public class IDEEventManager
    {
        private static readonly IDEEventManager _instance = new IDEEventManager();

        public static IDEEventManager Instance()
        {
            return _instance;
        }

        public void SendEvent(IDEEventArgs e)
        {
            if (e.Status == cmdStatus.ExecutionEnd)
                Console.WriteLine("{0}: {1} (exit code {2})", e.Status, e.Command.Title, e.Command.ExitCode);
            else
                Console.WriteLine("{0}: {1}", e.Status, e.Command.Title);
        }
    }
}
