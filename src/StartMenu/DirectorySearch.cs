/*
 * Walks a directory tree breadth-first from a root. For each directory holding files whose names
 * contain a search pattern, it yields one SearchResult of those files as shortcuts. Directories at
 * or under any excluded root are skipped along with their whole subtree. UpdatePattern may change
 * the lock-guarded pattern during enumeration; each directory reads it afresh, and
 * SearchResult.Filter narrows results that were yielded earlier. Unreadable directories and files
 * that fail to become shortcuts are skipped silently.
 */
namespace StartMenu
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using AllApps;
    using System.IO;

    class DirectorySearch : IEnumerable<DirectorySearch.SearchResult>
    {
        /// <summary>
        /// One directory's matches; WithPattern keeps the pattern that found them, so a caller can
        /// tell whether Filter is needed.
        /// </summary>
        public class SearchResult : IEnumerable<Shortcut>
        {
            public string WithPattern { get; private set; }
            List<Shortcut> _items;

            public SearchResult(string[] fileNames, string withPattern, EShortcutType shortcutType)
            {
                WithPattern = withPattern;
                _items = new List<Shortcut>();
                foreach (string fileName in fileNames)
                {
                    // A file whose Shortcut constructor throws is left out.
                    try
                    {
                        Shortcut shortcut = new Shortcut(fileName) { ShortcutType = shortcutType };
                        _items.Add(shortcut);
                    }
                    catch {}
                }
            }

            public SearchResult(Shortcut[] shortcuts, string withPattern)
            {
                WithPattern = withPattern;
                _items = new List<Shortcut>(shortcuts);
            }

            public IEnumerator<Shortcut> GetEnumerator()
            {
                return _items.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Removes in place each shortcut whose file name lacks newPattern, ignoring case, as the
            /// search matches file names only. It walks backward so RemoveAt never shifts an index
            /// not yet visited.
            /// </summary>
            internal void Filter(string newPattern)
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    if (!Path.GetFileName(_items[i].FullName).ToLower().Contains(newPattern.ToLower())) _items.RemoveAt(i);
                }
            }
        }
        private string _path;
        private string _pattern;
        private EShortcutType _shortcutType;
        /// <summary>
        /// Excluded roots, copied in the constructor so later changes to the caller's list have no
        /// effect.
        /// </summary>
        private List<string> _parsedDirList;
        private object _lock = new object();

        public DirectorySearch(string path, string pattern, EShortcutType shortcutType, List<string> parsedDirList)
        {
            _path = path;
            UpdatePattern(pattern);
            _shortcutType = shortcutType;
            this._parsedDirList = new List<string>(parsedDirList);
        }

        public void UpdatePattern(string pattern)
        {
            // Removes every occurrence of each invalid path character, rescanning after each
            // removal until none is left; a null pattern throws here.
            int index = pattern.IndexOfAny(System.IO.Path.GetInvalidPathChars());
            while (index >= 0)
            {
                string s = new string(pattern[index], 1);
                pattern = pattern.Replace(s, string.Empty);
                index = pattern.IndexOfAny(System.IO.Path.GetInvalidPathChars());
            }
            lock (_lock) _pattern = pattern;
        }

        public IEnumerator<SearchResult> GetEnumerator()
        {
            List<string> dirs = new List<string>(new string[] { _path });
            while (dirs.Count > 0)
            {
                // Skips the head when an excluded path, with trailing separators trimmed, is its
                // prefix and ends at a path boundary. For C:\A\ trimmed to C:\A, both C:\A and
                // C:\A\B are skipped, but C:\AB is not. Skipped directories queue no children.
                if (!this._parsedDirList.Exists(
                        tempDir =>
                        dirs[0].StartsWith(tempDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)) &&
                        (dirs[0].Length == tempDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length ||
                        dirs[0][tempDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length] == Path.DirectorySeparatorChar ||
                        dirs[0][tempDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length] == Path.AltDirectorySeparatorChar)))
                {
                    string pattern;
                    // Read once per directory, so a concurrent update applies from the next
                    // directory on and WithPattern matches the search actually run.
                    lock (_lock) pattern = _pattern;
                    string[] fileNames = null;
                    try
                    {
                        // Top level only, as subdirectories are queued separately; on an access
                        // error fileNames stays null and nothing is yielded.
                        fileNames = Directory.GetFiles(dirs[0], "*" + pattern + "*.*", SearchOption.TopDirectoryOnly);
                    }
                    catch { }
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        yield return new SearchResult(fileNames, pattern, _shortcutType);
                    }
                    try
                    {
                        dirs.AddRange(Directory.GetDirectories(dirs[0]));
                    }
                    catch { }
                }
                dirs.RemoveAt(0);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
