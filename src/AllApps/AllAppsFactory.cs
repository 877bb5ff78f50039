namespace AllApps
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Microsoft.Win32;
    using StartMenu;

    public class AllAppsFactory
    {
        /// <summary>
        /// The order is: current user's Programs (files and folders), all-users root (files only),
        /// then all-users Programs (files and folders). Database keeps the first of any duplicate
        /// shortcut names and merges folders into the first one found, so this order decides which
        /// entry wins.
        /// </summary>
        public static List<IItem> CreateStartMenuAppList()
        {
            List<IItem> items = new List<IItem>();

            List<IItem> allUserItems = null;
            List<IItem> currentUserItems = null;

            string userFolder = GetUserStartMenuFolder();

            string currentUserRootFolder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
            string currentUserRootFolderChild = GetStartMenuRootDir();
            string currentStartMenuRootFolder = Path.Combine(currentUserRootFolder, currentUserRootFolderChild);
            currentUserItems = CreateStartMenuAppList(currentStartMenuRootFolder, true);

           
            items.AddRange(currentUserItems);

            userFolder = GetAllUsersStartMenuFolder();

            // Subfolders are skipped here because Programs lies under this root and is read
            // separately below.
            allUserItems = CreateStartMenuAppList(userFolder, false);
            
            items.AddRange(allUserItems);

            allUserItems = CreateStartMenuAppList(Path.Combine(userFolder, currentUserRootFolderChild), true);
            items.AddRange(allUserItems);

            return items;
        }

        internal static List<IItem> CreateStartMenuAppList(string folderPathList, bool addFolders)
        {
            return CreateStartMenuAppList(new List<string> { folderPathList }, addFolders);

        }

        /// <summary>
        /// Several folders are treated as one: their files come first, then their subfolders. If
        /// listing any folder throws, no files are returned for the whole list, and the same holds
        /// for folders.
        /// </summary>
        internal static List<IItem> CreateStartMenuAppList(List<string> searchFolderList, bool addFolders)
        {
            List<IItem> items = new List<IItem>();
            
            string[] files = null;
            try
            {
                var allFiles = new List<string>();
                foreach (var folder in searchFolderList)
                {
                    allFiles.AddRange(Directory.GetFiles(folder));
                }
                files = allFiles.ToArray();
            }
            catch
            {
            }

            if (files != null)
            {
                foreach (var fileName in files)
                {
                    try
                    {
                        // Each file is tried on its own, so one file the Shortcut constructor
                        // rejects does not drop the others.
                        items.Add(new Shortcut(fileName));
                    }
                    catch (Exception ex)
                    {
                        // for now, skip
                    }
                }
            }

            if (addFolders)
            {
                string[] folders = null;
                try
                {
                    var allFolders = new List<string>();
                    foreach (var folder in searchFolderList)
                    {
                        allFolders.AddRange(Directory.GetDirectories(folder));
                    }
                    folders = allFolders.ToArray();
                }
                catch
                {
                }

                if (folders != null)
                {
                    foreach (var folderName in folders)
                    {
                        try
                        {
                            // The Folder constructor throws for hidden directories, so they are
                            // left out here.
                            Folder folder = new Folder(folderName);
                            items.Add(folder);
                        }
                        catch (Exception ex)
                        {
                            // for now, skip
                        }
                    }
                }
            }
           
            return items;
        }

        /// <summary>
        /// The same fixed folder name is used under both the user and all-users roots.
        /// </summary>
        static string GetStartMenuRootDir()
        {
            // for Windows 8 this is the folder "Programs"
            // it is different for Windows 7 in any language?
            // we cant be more specific, since we want to support any language
            return "Programs";
        }

        /// <summary>
        /// Get the all users root shell folder
        /// </summary>
        /// <returns>The all users root shell folder</returns>
        internal static string GetAllUsersStartMenuFolder()
        {
            return GetStartMenuFolder(Registry.LocalMachine, "Common Start Menu");
        }

        /// <summary>
        /// Get the current user root shell folder
        /// </summary>
        /// <returns>The current user root shell folder</returns>
        internal static string GetUserStartMenuFolder()
        {
            return GetStartMenuFolder(Registry.CurrentUser, "Start Menu");
        }

        /// <summary>
        /// Get the root shell folder
        /// </summary>
        /// <param name="rootRegistryKey">Registry root node</param>
        /// <param name="registryValue">"Common Desktop"</param>
        /// <returns>The root shell folder</returns>
        /// <remarks>
        /// A registry value of "Common Desktop" points to the root shell folder of All Users on
        /// the desktop, while "Desktop" points to the root shell folder for the current user on the desktop.
        /// Note that even on a one-user system, the current user root shell folder is different than the All Users root shell folder.
        /// </remarks>
        private static string GetStartMenuFolder(RegistryKey rootRegistryKey, string registryValue)
        {
            string folder = String.Empty;

            // User Shell Folders values may hold environment variables such as %APPDATA%, hence
            // the expansion below.
            using (RegistryKey regKey = rootRegistryKey.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders"))
            {
                string val = regKey.GetValue(registryValue) as string;
                // 260 characters. If expansion reports failure, the raw registry value is returned
                // unexpanded.
                StringBuilder expandedPath = new StringBuilder(260);
                if (!SysUtils.ExpandEnvironmentStrings(val, expandedPath, expandedPath.Capacity))
                {
                    // expansion did not succeed
                    folder = val;
                }
                else
                {
                    // expansion succeeded
                    folder = expandedPath.ToString();
                }
            }
            return folder;
        }
    }
}
