/*
 * Pairs an ERightMenuItem value with a changeable checked flag, and looks up the item's display
 * text in the Resources string table on every read of Text, so the text always matches the current
 * RightMenuItem.
 */
using System;

namespace StartMenu.SettingDialog
{
	public class AItem
	{
		public ERightMenuItem RightMenuItem
		{ get; set; }

		/// <summary>
		/// This value is computed, not stored. Each of the thirteen listed enum values maps to its
		/// own resource string. Any other value, such as an integer cast to the enum outside these
		/// cases, makes the getter throw InvalidOperationException.
		/// </summary>
		public String Text
		{
			get
			{
				switch (RightMenuItem)
				{
					case ERightMenuItem.PersonalFolder:
						return Resources.Setting_MenuItemsTab_ShowPersonalFolder;
					case ERightMenuItem.Documents:
						return Resources.Setting_MenuItemsTab_ShowDocuments;
					case ERightMenuItem.Images:
						return Resources.Setting_MenuItemsTab_ShowImages;
					case ERightMenuItem.Music:
						return Resources.Setting_MenuItemsTab_ShowMusic;
					case ERightMenuItem.Videos:
						return Resources.Setting_MenuItemsTab_ShowVideos;
					case ERightMenuItem.Downloads:
						return Resources.Setting_MenuItemsTab_ShowDownloads;
					case ERightMenuItem.Games:
						return Resources.Setting_MenuItemsTab_ShowGames;
					case ERightMenuItem.Computer:
						return Resources.Setting_MenuItemsTab_ShowComputer;
					case ERightMenuItem.ControlPanel:
						return Resources.Setting_MenuItemsTab_ShowControlPanel;
					case ERightMenuItem.Printers:
						return Resources.Setting_MenuItemsTab_ShowPrinters;
					case ERightMenuItem.DefaultPrograms:
						return Resources.Setting_MenuItemsTab_ShowDefaultPrograms;
					case ERightMenuItem.HelpAndSupport:
						return Resources.Setting_MenuItemsTab_ShowHelpAndSupport;
					case ERightMenuItem.Run:
						return Resources.Setting_MenuItemsTab_ShowRun;
					default:
						throw new InvalidOperationException();
				}
			}
		}

		public Boolean IsChecked
		{ get; set; }

		/// <summary>
		/// Both arguments are stored without checks, so an unmapped value only surfaces later, when
		/// Text is read.
		/// </summary>
		public AItem(ERightMenuItem rightMenuItem, Boolean isChecked)
		{
			RightMenuItem = rightMenuItem;
			IsChecked = isChecked;
		}
	}
}
