using System.Windows;

namespace StartMenu.Setting
{
    // SKELETON: replaced by the settings window's work.
    public partial class SettingWindow : Window
    {
        public static void ShowSettingDialog()
        {
        }
    }
}
