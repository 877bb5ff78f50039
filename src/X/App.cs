/*
 * Application entry point. Main builds App, and the constructor does the real work before Run
 * starts: a single "/init" or "/setting" argument selects a warm-up exit or the settings window.
 * Otherwise any running manager instance is closed, the donation scheduler runs, and the main
 * start menu window is shown.
 */
using StartMenu;
using StartMenu.Setting;
using System;
using System.Windows;

namespace X
{
    public class App : Application
    {
        public App()
        {
            string[] args = Environment.GetCommandLineArgs();

            // Only exactly one argument is treated as a switch, matched trimmed and
            // case-insensitively; anything else falls through to the normal start.
            if (args.Length == 2)
            {
                switch (args[1].ToLower().Trim())
                {
                    case "/init":
                        System.Windows.Controls.Button obj = new System.Windows.Controls.Button(); //PresentationFramework.dll初始化，使程序启动后PresentationFramework.dll的加载时间提早
                        Current.Shutdown();
                        return;
                    case "/setting":
                        SettingWindow setting = new SettingWindow();
                        setting.Show();
                        return;
                }
            }

            IntPtr hStartW8Manager = Win32Api.FindStartW8ManagerWindow();
            if (IntPtr.Zero != hStartW8Manager)
            {
                Win32Api.PostMessage(hStartW8Manager, Win32Api.WM_CLOSE, IntPtr.Zero, IntPtr.Zero); //关闭别的实例
            }

            StartMenu.DonateDialog.DonateWindow.DonateScheduler.DisplayDonateDialog();
            StartMenu.MainWindow mainWin = new StartMenu.MainWindow();
            // ShowDialog runs its own message loop inside the constructor, so Main reaches app.Run
            // only after this window closes.
            mainWin.ShowDialog();
        }

        /// <summary>
        /// 作为程序的主入口
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run();
        }
    }
}
