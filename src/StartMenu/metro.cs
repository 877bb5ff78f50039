/*
 * Lists the current user's installed app packages as shortcuts, found through PackageManager by
 * the user's security identifier. It also tells whether the OS version is at least 6.2: true for
 * 6.2 or 10.0, false for 6.1.
 */
namespace StartMenu
{
    using System;
    using System.Collections.Generic;
    using AllApps;
    using Windows.Management.Deployment;
    using Windows.ApplicationModel;
    using System.Security.Principal;

    public class Metro
    {
        public List<IItem> GetPackageShortcuts()
        {
            List<IItem> shortcuts = new List<IItem>();
            foreach (var package in GetPackages())
            {
                shortcuts.Add(new Shortcut(package));
            }

            return shortcuts;
        }

        public void ExecutePackage(Package package)
        {
        }

        private IEnumerable<Package> GetPackages()
        {
            PackageManager pm = new PackageManager();
            using (WindowsIdentity current = WindowsIdentity.GetCurrent())
            {
                // FindPackagesForUser takes the current user's SID as a string.
                return pm.FindPackagesForUser(current.User.Value);
            }
        }

        internal static bool IsPresent()
        {
            return (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2));
        }
    }
}
