/*
 * Builds a throwaway folder tree and runs DirectorySearch over it. Each result groups the matching
 * files of one folder. Folders on the parsed list are skipped. Results are checked for
 * breadth-first order, for pattern cleaning, for narrowing by Filter, and for a pattern change
 * made while the enumeration is already running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AllApps;
using StartMenu;
using Xunit;

namespace StartW8Menu.Tests
{
    public class SearchTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own tree, deleted in
        /// Dispose.
        /// </summary>
        readonly TempDir _dir = new TempDir();

        public SearchTests()
        {
            // Files named key* sit in the root, sub1, sub2/deep, parsed, parsed/inner and parsedX.
            // The other.txt files must never match.
            foreach (string file in new[] { "key0.txt", "other.txt", "sub1/key1.txt", "sub1/key2.log", "sub2/other.txt",
                "sub2/deep/key3.txt", "parsed/key4.txt", "parsed/inner/key5.txt", "parsedX/key6.txt" })
                _dir.File(file);
        }

        public void Dispose() { _dir.Dispose(); }

        DirectorySearch Search(string pattern)
        {
            // As the search control starts it: the parsed list holds folders searched elsewhere.
            return new DirectorySearch(_dir.Path, pattern, EShortcutType.Documents,
                new List<string> { Path.Combine(_dir.Path, "parsed") + Path.DirectorySeparatorChar });
        }

        string Folder(DirectorySearch.SearchResult result)
        {
            string folder = Path.GetDirectoryName(result.First().FullName);
            // Gives a folder relative to the tree, with "." for the root itself.
            return folder == _dir.Path ? "." : folder.Substring(_dir.Path.Length + 1);
        }

        [Fact]
        public void OneResultPerMatchingFolderBreadthFirstSkippingParsedFolders()
        {
            var results = Search("key").ToList();

            var folders = results.Select(Folder).ToList();
            // Sorting compares the set of folders: parsed and parsed/inner are absent, and so are
            // folders holding only other.txt.
            Assert.Equal(new[] { ".", "parsedX", "sub1", Path.Combine("sub2", "deep") }, folders.OrderBy(x => x, StringComparer.Ordinal));
            // The root comes first and the deepest folder last, which is the breadth-first order.
            Assert.Equal(".", folders[0]);
            Assert.Equal(Path.Combine("sub2", "deep"), folders[3]);
            Assert.Equal(new[] { "key1", "key2" }, results.Single(r => Folder(r) == "sub1").Select(s => s.Name).OrderBy(x => x));
            Assert.All(results.SelectMany(r => r), s => Assert.Equal(EShortcutType.Documents, s.ShortcutType));
        }

        [Fact]
        public void PatternIsCleanedNarrowedAndUpdatedWhileRunning()
        {
            // Mono's only invalid path char is '\0'; left in, the file mask would throw and find nothing.
            Assert.Equal(4, Search("k\0e\0y").Count());

            var sub1 = Search("key").Single(r => Folder(r) == "sub1");
            // "KEY2" keeps key2.log, so Filter ignores case and matches part of the name.
            sub1.Filter("KEY2");
            Assert.Equal(new[] { "key2" }, sub1.Select(s => s.Name));
            // Only the file name counts, as in the search: its folder's name holds "sub1".
            sub1.Filter("sub1");
            Assert.Empty(sub1);

            var search = Search("key");
            var later = new List<DirectorySearch.SearchResult>();
            using (var running = search.GetEnumerator())
            {
                Assert.True(running.MoveNext());
                Assert.Equal("key", running.Current.WithPattern);
                // The root group was already taken with the old pattern, and after the change only
                // sub1's key1 still matches, tagged with the new pattern.
                search.UpdatePattern("key1");
                while (running.MoveNext()) later.Add(running.Current);
            }
            var only = Assert.Single(later);
            Assert.Equal("key1", only.WithPattern);
            Assert.Equal(new[] { "key1" }, only.Select(s => s.Name));
        }
    }
}
