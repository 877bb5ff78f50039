using System;
using System.IO;

namespace AllApps
{
    /// <summary>
    /// A file of the start menu or of a search, named after the file without its extension.
    /// </summary>
    public class Shortcut : IItem
    {
        public string Name { get; set; }

        /// <summary>
        /// The full path of the file; it is what is launched and what the recent list stores.
        /// </summary>
        public string FullName { get; private set; }

        public EShortcutType ShortcutType { get; set; }

        /// <summary>
        /// Throws for a missing or hidden file (such as desktop.ini); the factory and the recent
        /// list rely on this to skip them.
        /// </summary>
        public Shortcut(string path)
        {
            FileInfo fi = new FileInfo(path);
            if (!fi.Exists)
            {
                throw new FileNotFoundException("Not found", path);
            }
            if ((fi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                throw new Exception("Hidden");
            }
            FullName = fi.FullName;
            Name = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
        }
    }
}
