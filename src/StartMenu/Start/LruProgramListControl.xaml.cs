/*
 * Lists the recently used programs, bound through the control's own Programs collection. On
 * construction it takes the visible part of the list from the shared manager on MainWindow. Each
 * path is wrapped as a shortcut-based menu item with a reduced shell context menu, and entries
 * that fail to build are dropped. A left click opens an item. A right click shows its shell menu,
 * and when the chosen command is "delete" the path is removed from the manager, which saves
 * itself. The item leaves the displayed list only if that removal succeeded.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using StartMenu.SettingDialog;
using StartMenu.Start;
using StartMenu.Start.LruPrograms;

#endregion

namespace StartMenu.Start
{
    /// <summary>
    /// Interaction logic for LruProgramListControl.xaml
    /// </summary>
    public partial class LruProgramListControl : UserControl
    {
        public ObservableCollection<LeftMenuItem> Programs { get; private set; }

        public LruProgramListControl()
        {
            InitializeComponent();
            InitItems();
            // Programs does not raise change notification, so DataContext is set only after
            // InitItems has assigned and filled the collection.
            this.DataContext = this;
        }

        private void InitItems()
        {
            this.Programs = new ObservableCollection<LeftMenuItem>();

            var lruList = MainWindow.LruProgramsManager.GetLruList();
            foreach (var item in lruList)
            {
                var cmdPath = item.Path;
                // A path whose shortcut cannot be built, for example a deleted file, is skipped
                // without stopping the rest of the list.
                try
                {
                    var shortcut = new AllApps.Shortcut(cmdPath);
                    var leftMenuItem = new LeftMenuItem(shortcut, true)
                                           {
                                               ContextMenuFlags = Melsatix.ShellContextMenu.ShellContextMenuFlags.Reduced
                                           };
                    this.Programs.Add(leftMenuItem);
                }
                catch
                {
                }
            }
        }


        private void Border_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var selectedItem = element.DataContext as LeftMenuItem;
            if (selectedItem == null)
            { 
                return;
            }

            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    selectedItem.Open();
                    break;
                case MouseButton.Right:
                    var menuName = selectedItem.ShowShellContextMenu(this);
                    if (string.Equals(menuName, "delete", StringComparison.OrdinalIgnoreCase))
                    {
                        // The manager matches this command path case-insensitively and returns
                        // false when nothing matched. In that case the item stays on screen.
                        var removed = MainWindow.LruProgramsManager.Remove(selectedItem.CommandToExecute);
                        if (removed)
                        {
                            this.Programs.Remove(selectedItem);
                        }
                    }
                    break;
                default:
                    // Other buttons are left unhandled so the event keeps routing.
                    return;
            }
            e.Handled = true;
        }
    }
}
