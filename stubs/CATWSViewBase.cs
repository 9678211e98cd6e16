// Stand-in for the maker's workspace framework (QuavaNex.VisualStudio.CATWSViewBase), which can't be had:
// the workspace's component view and the build output panes, with only the members the package calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// A workspace file, relative to the workspace root, with the time its entry was made.
    /// </summary>
    [DataContract]
    public class PathObject
    {
        public PathObject(string filePath)
        {
            this.filePath = filePath;
            this.EntryTime = DateTime.UtcNow;
        }

        [DataMember]
        public string filePath { get; set; }

        [DataMember]
        public DateTime EntryTime { get; set; }
    }

    /// <summary>
    /// The component view of the open workspace: its files outside toolsdata/.
    /// </summary>
    public class ComponentViewModel
    {
        private List<PathObject> _FilteredList = null;

        public IEnumerable<PathObject> FilteredList
        {
            get
            {
                if (_FilteredList == null)
                    ComputeFullList();
                return _FilteredList;
            }
        }

        public void ComputeFullList()
        {
            _FilteredList = new List<PathObject>();
            string root = CatToolServices.Instance.CurrentWorkspacePath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                return;
            root = root.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string toolsData = "toolsdata" + Path.DirectorySeparatorChar;
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(root.Length);
                if (!relative.StartsWith(toolsData, StringComparison.OrdinalIgnoreCase))
                    _FilteredList.Add(new PathObject(relative));
            }
        }

        /// <summary>
        /// The files written since the given time. Every caller passes false for the flag, which this
        /// stand-in doesn't use.
        /// </summary>
        public IEnumerable<PathObject> FilteredListByDate(DateTime since, bool flag)
        {
            return FilteredList.Where(po => File.GetLastWriteTime(FullPath(po)) > since).ToList();
        }

        /// <summary>
        /// The files missing from the sent list, or written since their entry in it was made.
        /// </summary>
        public IEnumerable<PathObject> FilteredListByDate(IEnumerable<PathObject> sent, bool flag)
        {
            Dictionary<string, DateTime> sentTimes = new Dictionary<string, DateTime>();
            foreach (PathObject po in sent)
                sentTimes[po.filePath] = po.EntryTime;
            DateTime entryTime;
            return FilteredList.Where(po => !sentTimes.TryGetValue(po.filePath, out entryTime)
                || File.GetLastWriteTimeUtc(FullPath(po)) > entryTime).ToList();
        }

        private static string FullPath(PathObject po)
        {
            return Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, po.filePath);
        }
    }

    public class CatwsViewTools
    {
        private static readonly CatwsViewTools _instance = new CatwsViewTools();

        public static CatwsViewTools Instance()
        {
            return _instance;
        }

        public EnvDTE.OutputWindowPane GetBuildOutputPane(string name)
        {
            return new ConsoleOutputPane(name);
        }
    }

    /// <summary>
    /// Stands in for Visual Studio's Output pane of that name: what it is given goes to standard output.
    /// </summary>
    internal class ConsoleOutputPane : EnvDTE.OutputWindowPane
    {
        private readonly string _name;

        public ConsoleOutputPane(string name)
        {
            _name = name;
        }

        public string Name { get { return _name; } }

        public void OutputString(string Text)
        {
            Console.Write(Text);
        }

        public void Clear()
        {
            Console.WriteLine();
        }

        public void Activate()
        {
            Console.Out.Flush();
        }

        // The package calls none of these: there is no Visual Studio behind this pane.
        public EnvDTE.DTE DTE { get { throw new NotSupportedException(); } }
        public EnvDTE.OutputWindowPanes Collection { get { throw new NotSupportedException(); } }
        public EnvDTE.TextDocument TextDocument { get { throw new NotSupportedException(); } }
        public string Guid { get { throw new NotSupportedException(); } }
        public void ForceItemsToTaskList() { throw new NotSupportedException(); }
        public void OutputTaskItemString(string Text, EnvDTE.vsTaskPriority Priority, string SubCategory, EnvDTE.vsTaskIcon Icon,
            string FileName, int Line, string Description, bool Force = true)
        {
            throw new NotSupportedException();
        }
    }
}
