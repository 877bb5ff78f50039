namespace TreeViewWithViewModelDemo.LoadOnDemand
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using AllApps;
    using BusinessLib;

    /// <summary>
    /// The tree's top level. Folders load their children from the database instance that was live
    /// when the root was built, the only one whose Folder objects its cache knows.
    /// </summary>
    public class RootViewModel
    {
        public ReadOnlyCollection<TreeViewItemViewModel> Items { get; private set; }

        public RootViewModel(IItem[] items)
        {
            Items = new ReadOnlyCollection<TreeViewItemViewModel>(CreateNodes(items, Database.Instance));
        }

        /// <summary>
        /// One FolderViewModel per Folder and one LinkViewModel per Shortcut, in the items' order.
        /// </summary>
        internal static List<TreeViewItemViewModel> CreateNodes(IItem[] items, Database database)
        {
            var nodes = new List<TreeViewItemViewModel>();
            foreach (IItem item in items)
            {
                var folder = item as Folder;
                if (folder != null)
                {
                    nodes.Add(new FolderViewModel(folder, database));
                }

                var shortcut = item as Shortcut;
                if (shortcut != null)
                {
                    nodes.Add(new LinkViewModel(shortcut));
                }
            }
            return nodes;
        }
    }
}
