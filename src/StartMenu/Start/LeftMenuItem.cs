using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using AllApps;
using Melsatix;
using StartMenu.Common;

namespace StartMenu.Start
{
    /// <summary>
    /// A program of the menu's left column: a recent program, a link of the all-programs tree or a
    /// search result. Opening it launches the shortcut and records the launch in the recent list.
    /// </summary>
    public class LeftMenuItem : ItemWithContextMenu
    {
        private readonly Shortcut _shortcut;

        public string Title
        {
            get { return _shortcut.Name; }
        }

        /// <summary>
        /// The shortcut's path: what is launched, and what the recent list stores.
        /// </summary>
        public string CommandToExecute
        {
            get { return _shortcut.FullName; }
        }

        public ShellContextMenu.ShellContextMenuFlags ContextMenuFlags { get; set; }

        /// <summary>
        /// With withContextMenu the item's own ContextMenu holds open, run as administrator and
        /// properties; without it ContextMenu stays null.
        /// </summary>
        public LeftMenuItem(Shortcut shortcut, bool withContextMenu)
        {
            _shortcut = shortcut;
            ContextMenuFlags = ShellContextMenu.ShellContextMenuFlags.Extended;
            if (withContextMenu)
            {
                AddContextMenu(Resources.Start_ContextMenu_DefaultAction, Open);
                AddContextMenu(Resources.Start_ContextMenu_ElevatedDefaultAction, () => Run(true));
                AddSeparator();
                AddContextMenu(Resources.Start_ContextMenu_Properties, () => Win32Api.ShowProperties(CommandToExecute));
            }
        }

        public override void Open()
        {
            Run(false);
        }

        /// <summary>
        /// Shows the shell's context menu of the file, owned by the owner's window, and returns the
        /// verb chosen there, or null. When the shell gives no menu for the file, the item's own
        /// ContextMenu opens instead.
        /// </summary>
        public string ShowShellContextMenu(Visual owner)
        {
            var source = PresentationSource.FromVisual(owner) as HwndSource;
            IntPtr handle = source != null ? source.Handle : IntPtr.Zero;
            try
            {
                return ShellContextMenu.ShowContextMenu(handle, CommandToExecute, ContextMenuFlags);
            }
            catch (ShellContextMenuException)
            {
                if (ContextMenu != null)
                {
                    ContextMenu.IsOpen = true;
                }
                return null;
            }
        }

        /// <summary>
        /// Only a launch that succeeded enters or climbs the recent list.
        /// </summary>
        private void Run(bool elevated)
        {
            if (Win32Api.Run(CommandToExecute, null, elevated))
            {
                MainWindow.LruProgramsManager.Run(CommandToExecute);
            }
        }
    }
}
