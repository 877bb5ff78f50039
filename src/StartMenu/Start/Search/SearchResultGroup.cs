using System.Collections.Generic;
using System.Collections.ObjectModel;
using AllApps;

namespace StartMenu.Start.Search
{
    /// <summary>
    /// One group of search results under its header. A file group also holds where it searches,
    /// its running DirectorySearch and the results received so far, which are narrowed in place
    /// while the text grows.
    /// </summary>
    public class SearchResultGroup
    {
        public string Header { get; private set; }

        /// <summary>
        /// The shown results: LeftMenuItem for programs, Shortcut for files. The group is shown
        /// only while this holds items.
        /// </summary>
        public ObservableCollection<object> Items { get; private set; }

        /// <summary>
        /// The folder searched; null for the programs group, which searches the database.
        /// </summary>
        internal string Path { get; private set; }

        internal EShortcutType ShortcutType { get; private set; }

        /// <summary>
        /// Folders other groups search, skipped here with their subtrees.
        /// </summary>
        internal List<string> ParsedDirList { get; private set; }

        internal DirectorySearch Search { get; set; }

        internal List<DirectorySearch.SearchResult> Results { get; private set; }

        internal SearchResultGroup(string header, string path, EShortcutType shortcutType, List<string> parsedDirList)
        {
            Header = header;
            Path = path;
            ShortcutType = shortcutType;
            ParsedDirList = parsedDirList;
            Items = new ObservableCollection<object>();
            Results = new List<DirectorySearch.SearchResult>();
        }

        /// <summary>
        /// Empties the group and forgets its search.
        /// </summary>
        internal void Clear()
        {
            Items.Clear();
            Results.Clear();
            Search = null;
        }
    }
}
