using System;
using System.Windows.Controls;
using StartMenu.Start;

namespace StartMenu.Common
{
    /// <summary>
    /// A menu entry that can be opened and may carry a context menu of its own actions.
    /// </summary>
    public abstract class ItemWithContextMenu : IItemWithContextMenu
    {
        /// <summary>
        /// Null until the first entry is added, so callers can tell an item without a menu.
        /// </summary>
        public ContextMenu ContextMenu { get; private set; }

        public abstract void Open();

        public void AddContextMenu(string header, Action action)
        {
            var menuItem = new MenuItem { Header = header };
            menuItem.Click += delegate { action(); };
            GetOrCreateContextMenu().Items.Add(menuItem);
        }

        public void AddSeparator()
        {
            GetOrCreateContextMenu().Items.Add(new Separator());
        }

        private ContextMenu GetOrCreateContextMenu()
        {
            if (ContextMenu == null)
            {
                ContextMenu = new ContextMenu();
            }
            return ContextMenu;
        }
    }
}
