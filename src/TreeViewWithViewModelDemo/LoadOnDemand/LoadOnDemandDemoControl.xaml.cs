/*
 * Shows the Start Menu tree, bound to view models built from the Database root items, and handles
 * clicks on it. Clicking a folder row toggles its expansion. Mouse-up on a link either opens it or
 * shows its shell context menu, then asks the host to close through CloseRequest.
 */
namespace TreeViewWithViewModelDemo.LoadOnDemand
{
    using System.Windows;
    using System.Windows.Input;
    using TreeViewWithViewModelDemo.LoadOnDemand;
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LoadOnDemandDemoControl.xaml.
    /// </summary>
    public partial class LoadOnDemandDemoControl : UserControl
    {
        /// <summary>
        /// Event: Occurs when the control asks to be closed.
        /// </summary>
        public event Action CloseRequest;

        /// <summary>
        /// Initializes a new instance of the LoadOnDemandDemoControl class.
        /// </summary>
        public LoadOnDemandDemoControl()
        {
            InitializeComponent();
        }

        public void Init()
        {
       

            // Database.Instance blocks until a database has been assigned, so this call holds the
            // calling thread until then.
            var allItems = BusinessLib.Database.Instance.GetRootItems();
            this.DataContext = new RootViewModel(allItems);
        }

       
        private void Grid_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var folder = (sender as FrameworkElement).DataContext as FolderViewModel;
            folder.IsExpanded = !folder.IsExpanded;

            // Marking the event handled keeps ancestor elements from also reacting to this click.
            e.Handled = true;
        }


        private void StackPanel_MouseUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            LinkViewModel link = null;
            if (fe != null)
            {
                link = fe.DataContext as LinkViewModel;
                if (link != null)
                {
                    switch (e.ChangedButton)
                    {
                        case MouseButton.Left:
                            link.Open();
                            break;
                        case MouseButton.Right:
                            if (link.ContextMenu != null)
                            {
                                link.ShowShellContextMenu(StartMenu.Win32Api.FindParentWindow(this));
                            }
                            else
                            {
                                return;
                            }
                            break;
                        // For a right click without a context menu, and for the middle or other
                        // buttons, the method returns without handling the event or closing.
                        case MouseButton.Middle:
                            return;
                        default:
                            return;
                    }
                    e.Handled = true;
                }
            }
            // Reached after a left click or a right click that showed a menu, and also when the
            // sender carries no LinkViewModel; all of these close the menu.
            e.Handled = true;
            if (CloseRequest != null)
            {
                CloseRequest();
            }
        }

        
    }
}
