namespace TreeViewWithViewModelDemo.LoadOnDemand
{
    using System.Windows;
    using System.Windows.Controls;
    using AllApps;
    using StartMenu.Start;

    /// <summary>
    /// A shortcut of the tree. Launching and menus are the menu item's, so a program started here
    /// also enters the recent list.
    /// </summary>
    public class LinkViewModel : TreeViewItemViewModel
    {
        private readonly LeftMenuItem _item;

        /// <summary>
        /// A null shortcut makes the placeholder node of the base class, which has no item.
        /// </summary>
        public LinkViewModel(Shortcut shortcut)
            : base(false)
        {
            if (shortcut != null)
            {
                _item = new LeftMenuItem(shortcut, true);
            }
        }

        public override string Name
        {
            get { return _item.Title; }
        }

        public ContextMenu ContextMenu
        {
            get { return _item.ContextMenu; }
        }

        public void Open()
        {
            _item.Open();
        }

        public string ShowShellContextMenu(Window owner)
        {
            return _item.ShowShellContextMenu(owner);
        }
    }
}
