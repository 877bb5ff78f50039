/*
 * Builds the right-hand column of the start menu as the Data collection of RightMenuItem entries.
 * It adds one entry per setting switched on, in the fixed order of the blocks below. Each entry
 * either runs an Action, or hands a Path, and for some entries Args, to Win32Api.Run; Path is
 * usually a shell: location. The Computer entry also carries its own context menu for computer
 * management and system properties. Mouse handling is shared by all entries: a left click opens
 * the entry under the pointer, and a right click opens that entry's context menu when it has one.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using StartMenu.Common;
using StartMenu.SettingDialog;
using StartMenu.Start;

#endregion

namespace StartMenu.Start
{
	public partial class RightButtonsControl : UserControl
	{
		/// <summary>
		/// Filled once by InitItems and never rebuilt, so the list reflects the settings as they
		/// were when this control was constructed.
		/// </summary>
		public ObservableCollection<RightMenuItem> Data { get; private set; }

		public RightButtonsControl()
		{
			this.InitializeComponent();
			this.InitItems();
			// Data does not raise change notification, so DataContext is set only after the
			// collection exists and is filled.
			this.DataContext = this;
		}

		private void InitItems()
		{
			this.Data = new ObservableCollection<RightMenuItem>();
		    // Settings are read once here; changing them later has no effect on this instance.
		    var setting = MainWindow.SettingManager;

            if (setting.Setting.ShowPersonalFolder.CurrentValue)
            {
                // Titled with the current user's name and pointed at the shell:UsersFilesFolder
                // location.
                var personalFolder = new RightMenuItem
                {
                    Title = Win32Api.GetUserName(),
                    ToolTip = StartMenu.Resources.Start_RightPanel_CurrentUser_ToolTip,
                    Path = @"shell:UsersFilesFolder"
                };
                Data.Add(personalFolder);
            }

            if (setting.Setting.ShowDocuments.CurrentValue)
            {
                var documents = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Documents,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Documents_ToolTip,
                    Path = @"shell:DocumentsLibrary"
                };
                Data.Add(documents);
            }

            if (setting.Setting.ShowImages.CurrentValue)
            {
                var pictures = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Images,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Images_ToolTip,
                    Path = @"shell:PicturesLibrary"
                };
                Data.Add(pictures);
            }

            if (setting.Setting.ShowMusic.CurrentValue)
            {
                var music = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Music,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Music_ToolTip,
                    Path = @"shell:MusicLibrary"
                };
                Data.Add(music);
            }

            if (setting.Setting.ShowVideos.CurrentValue)
            {
                var videos = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Videos,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Videos_ToolTip,
                    Path = @"shell:VideosLibrary"
                };
                Data.Add(videos);
            }

            if (setting.Setting.ShowDownloads.CurrentValue)
            {
                var downloads = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Downloads,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Downloads_ToolTip,
                    Path = @"shell:Downloads"
                };
                Data.Add(downloads);
            }

            if (setting.Setting.ShowGames.CurrentValue)
            {
                var games = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Games,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Games_ToolTip,
                    Path = @"shell:Games"
                };
                Data.Add(games);
            }

            if (setting.Setting.ShowComputer.CurrentValue)
            {
                var computer = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Computer,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Computer_ToolTip,
                    Path = @"shell:MyComputerFolder"
                };
                // The closure runs only when the menu entry is chosen. It starts mmc.exe with the
                // compmgmt.msc console and /s, and passes an extra true to Run.
                computer.AddContextMenu(StartMenu.Resources.Start_RightPanel_Computer_Management, () => Win32Api.Run(@"%WINDIR%\system32\mmc.exe", @"""%WINDIR%\system32\compmgmt.msc"" /s", true));
                // A separator goes between the management and properties entries.
                computer.AddSeparator();
                computer.AddContextMenu(StartMenu.Resources.Start_RightPanel_Computer_Properties, () => Win32Api.Run(@"%WINDIR%\System32\control.exe", "/name Microsoft.System"));
                
                Data.Add(computer);
            }

            if (setting.Setting.ShowControlPanel.CurrentValue)
            {
                var controlPanel = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_ControlPanel,
                    ToolTip = StartMenu.Resources.Start_RightPanel_ControlPanel_ToolTip,
                    Path = @"shell:ControlPanelFolder"
                };
                Data.Add(controlPanel);
            }

            if (setting.Setting.ShowPrinters.CurrentValue)
            {
                var printers = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Printers,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Printers_ToolTip,
                    Path = @"%WINDIR%\System32\control.exe",
                    Args = "printers"
                };
                Data.Add(printers);
            }

            if(setting.Setting.ShowDefaultPrograms.CurrentValue)
            {
                var defaultPrograms = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_DefaultPrograms,
                    ToolTip = StartMenu.Resources.Start_RightPanel_DefaultPrograms_ToolTip,
                    Path = string.Format(@"shell:::{0}", Win32Api.CLSID_DefaultPrograms)
                };
                Data.Add(defaultPrograms);
            }

            if (setting.Setting.ShowHelpAndSupport.CurrentValue)
            {
                var help = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_HelpAndSupport,
                    ToolTip = StartMenu.Resources.Start_RightPanel_HelpAndSupport_ToolTip,
                    Action = Win32Api.Shell.Help
                };
                Data.Add(help);
            }

            if (setting.Setting.ShowRun.CurrentValue)
            {
                var run = new RightMenuItem
                {
                    Title = StartMenu.Resources.Start_RightPanel_Run,
                    ToolTip = StartMenu.Resources.Start_RightPanel_Run_ToolTip,
                    Action = Win32Api.Shell.FileRun
                };
                Data.Add(run);
            }
		}

		private void Border_MouseUp_1(object sender, MouseButtonEventArgs e)
		{
			var element = sender as FrameworkElement;
			if (element == null)
			{
                // A sender that is not a FrameworkElement cannot carry an item, so it is logged
                // and the event left unhandled.
                MainWindow.Log("RightButtonControl.Border_MouseUp_1 - null element");
				return;
			}

			var selectedItem = element.DataContext as RightMenuItem;
			if (selectedItem == null)
			{
                MainWindow.Log("RightButtonControl.Border_MouseUp_1 - null selectedItem");
				return;
			}

			switch (e.ChangedButton)
			{
				case MouseButton.Left:
					selectedItem.Open();
					break;
				case MouseButton.Right:
					// Entries without a context menu return without marking the event handled.
					if (selectedItem.ContextMenu == null)
					{
						return;
					}
					selectedItem.ContextMenu.IsOpen = true;
					break;
				default:
					// Other buttons return early and leave the event unhandled.
					return;
			}
			e.Handled = true;
		}
	}
}
