using System;
using System.Windows;

namespace StartMenu.Start
{
    // SKELETON: replaced by the start-menu window's work.
    public partial class StartMenuWindow : Window
    {
        public static bool InstanceVisible { get; private set; }

        public static void ShowHideStartMenu(IntPtr lParam)
        {
        }
    }
}
