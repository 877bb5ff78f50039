/*
 * Shows the power button and its menu of other power actions. The constructor reads the configured
 * action, uses Sleep in place of Hibernate when hibernation is not allowed, and stores the result
 * in PowerButton for binding. A left click on the border performs that action through
 * PowerFunction. A right click opens the control's ContextMenu, and a left press on MoreButton
 * opens the named contextMenu beside it. Each menu handler calls its Win32Api function directly,
 * whatever the configured action is.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using StartMenu.SettingDialog;

#endregion

namespace StartMenu.Start
{
	/// <summary>
	/// Interaction logic for TurnOffControl.xaml
	/// </summary>
	public partial class TurnOffControl : UserControl
	{
		public TurnOffControl()
		{
			InitializeComponent();
		    var setting = MainWindow.SettingManager;
		    var powerButton = setting.Setting.PowerButton.CurrentValue;
		    // Hibernation availability is checked only once, at construction. For example, a
		    // configured Hibernate on a machine that does not allow it shows and performs Sleep.
		    if(powerButton == EPowerState.Hibernate && !Win32Api.IsPwrHibernateAllowed())
		    {
		        powerButton = EPowerState.Sleep;
		    }
		    // PowerButton is a plain auto-property without change notification, so it is set
		    // before DataContext for the binding to read the final value.
		    this.PowerButton = powerButton;
			this.DataContext = this;
		}

        public EPowerState PowerButton { get; set; }

		public Brush SelectedBrush { get { return ColorModel.Instance.CurrentSelected; } }
		public Brush ForegroundBrush { get { return ColorModel.Instance.CurrentForeground; } }

		private void MoreButton_MouseDown_1(object sender, MouseButtonEventArgs e)
		{
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// The menu is placed to the right of MoreButton each time before it opens.
				this.contextMenu.Placement = PlacementMode.Right;
				this.contextMenu.PlacementTarget = this.MoreButton;
				this.contextMenu.IsOpen = true;
			}
		}

		private void Border_MouseUp_1(object sender, MouseButtonEventArgs e)
		{
            switch (e.ChangedButton)
			{
			    case MouseButton.Left:
			        Win32Api.PowerFunction(this.PowerButton);
			        break;
			    case MouseButton.Right:
                    // This is the control's ContextMenu property, not the contextMenu element used
                    // by MoreButton; a null one leaves the click handled without opening anything.
                    if (this.ContextMenu != null)
                    {
                        this.ContextMenu.IsOpen = true;
                    }
                    break;
			    default:
			        return;
			}

		    e.Handled = true;
		}

		private void MenuItem_Click_SwitchUser(object sender, RoutedEventArgs e)
		{
            Win32Api.SwitchUser();
		}

		private void MenuItem_Click_LogOut(object sender, RoutedEventArgs e)
		{
            // Log off is requested through PowerFunction with None, the same value the text
            // converter labels as log off.
            Win32Api.PowerFunction(EPowerState.None);
		}

		private void MenuItem_Click_Lock(object sender, RoutedEventArgs e)
		{
            Win32Api.LockWorkStation();
		}

		private void MenuItem_Click_Restart(object sender, RoutedEventArgs e)
		{
            Win32Api.PowerFunction(EPowerState.Reset);
		}

		private void MenuItem_Click_Sleep(object sender, RoutedEventArgs e)
		{
            Win32Api.Sleep();
		}

		private void MenuItem_Click_Hibernate(object sender, RoutedEventArgs e)
		{
            Win32Api.Hibernate();
		}

		private void MenuItem_Click_TurnOff(object sender, RoutedEventArgs e)
		{
            Win32Api.PowerFunction(EPowerState.TurnOff);
		}
	}
}
