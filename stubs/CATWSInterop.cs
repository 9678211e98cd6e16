// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.CATWSInterop), which can't be had:
// the command record that the IDE's command view shows, with only the members the package calls.
namespace QuavaNex.VisualStudio.CATWSInterop
{
    public interface IDosCommand
    {
        string Command { get; set; }
        string Summary { get; set; }
        long SpentElapseTime { get; set; }
    }

    public class CatDosCommand : IDosCommand
    {
        public CatDosCommand(string tool, string command, string title)
        {
            this.Command = command;
            this.Title = title;
            this.Summary = "";
        }

        public string Command { get; set; }
        public string Title { get; private set; }
        public string Summary { get; set; }
        public long SpentElapseTime { get; set; }
        public int ExitCode { get; set; }
    }
}
