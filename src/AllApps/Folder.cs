/*
 * Represents a Start Menu directory as an item. The constructor throws for hidden directories. One
 * Folder can hold several paths, so same-named folders from different Start Menu roots list their
 * contents together when FillChildItems runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
namespace AllApps
{
    public class Folder : IItem
    {
        public string Name { get; set; }
        public List<IItem> ChildItems { get; private set; }

        public List<string> Path
        {
            get { return _folderPathList; }
        }

        List<string> _folderPathList=new List<string>();
        public Folder(string folderPath)
        {
            DirectoryInfo di = new DirectoryInfo(folderPath);
            if ((di.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                throw new Exception("Hidden");
            }
            folderPath.TrimEnd('\\');
            // Name is the text after the last backslash, e.g. "C:\Menu\Programs\Accessories" gives
            // "Accessories"; a localized name replaces it when the lookup succeeds.
            Name = folderPath.Remove(0, folderPath.LastIndexOf('\\') + 1);
            try
            {
                Name = StartMenu.Win32Api.GetLocalizedName(folderPath, Name);
            }
            catch
            {
            }
            _folderPathList.Add(folderPath);
        }

        public Folder(string virtualFolderName,bool extend)
        {
            Name = virtualFolderName;
        }
        public void AddFolder(List<string> folderPath)
        {
            _folderPathList.AddRange(folderPath);
        }

        public void FillChildItems()
        {
            // Lists the files and subdirectories of every held path into one list.
            ChildItems = AllAppsFactory.CreateStartMenuAppList(_folderPathList, true);
        }
        
        public override string ToString()
        {
            return Name;
        }
    }
}
