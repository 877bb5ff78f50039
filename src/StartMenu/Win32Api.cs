/*
 * Wraps the Win32, shell and power calls the start menu needs. The StartW8 helper windows are
 * found by class or title and sent the registered StartW8Msg with a StartW8Messages code as
 * wParam. GetTaskBarLocation uses the Taskbar class to work out the taskbar edge and the free
 * desktop rectangle in WPF units, and falls back to work-area arithmetic when that class throws.
 * Commands and property sheets are launched through ShellExecute with environment variables
 * expanded. Power actions enable the shutdown privilege before suspending or exiting. The Shell
 * object and the message id are static state created when the class is first initialized.
 */
using Microsoft.Win32;
using Shell32;
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace StartMenu
{
    /// <summary>
    /// Win32 API封装
    /// </summary>
    static class Win32Api
    {
        public const string CLSID_DefaultPrograms = "{17cd9488-1228-4b2f-88ce-4298e93e0966}";
        public const string CLSID_HelpAndSupport = "{2559a1f1-21d7-11d4-bdaf-00c04f60b9f0}";
        public const int WM_CLOSE = 16;
        private const int SE_PRIVILEGE_ENABLED = 2;
        /// <summary>
        /// Combined with TOKEN_ADJUST_PRIVILEGES when opening the process token, so the token can
        /// be both read and changed.
        /// </summary>
        private const int TOKEN_QUERY = 8;
        private const int TOKEN_ADJUST_PRIVILEGES = 32;
        private const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        private const int WTS_CURRENT_SESSION = -1;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINNOACTIVE = 7;
        /// <summary>
        /// ShellExecute returns this code when access is denied; Run uses it to decide whether to
        /// retry with the runas verb.
        /// </summary>
        private const int SE_ERR_ACCESSDENIED = 5;

        /// <summary>
        /// Shell对象
        /// </summary>
        public static readonly Shell32.Shell Shell = (Shell32.Shell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000")));

        /// <summary>
        /// For the WTS functions, a zero server handle means the local machine.
        /// </summary>
        private static readonly IntPtr WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;

        /// <summary>
        /// 与StartW8进程通信的消息ID
        /// </summary>
        internal static readonly int StartW8Msg = RegisterWindowMessage("StartW8.Message");

        #region API声明

        /// <summary>
        /// Lets a window accept a given message from lower-integrity processes, which window
        /// message filtering would otherwise drop.
        /// </summary>
        [DllImport("User32", EntryPoint = "ChangeWindowMessageFilterEx")]
        private static extern bool ChangeWindowMessageFilterEx(IntPtr m_hWnd, int message, MessageFilterAction action, IntPtr zero);

        [DllImport("User32", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string lpString);

        [DllImport("User32", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr m_hWnd, int message, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Typed overload so callers can pass a StartW8Messages code directly as wParam.
        /// </summary>
        [DllImport("User32", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr m_hWnd, int message, StartW8Messages wParam, IntPtr lParam);

        [DllImport("User32", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Without the Move flag and with zero dx and dy, the button event happens at the current
        /// cursor position, so SimulateMouseClick positions the cursor first.
        /// </summary>
        [DllImport("User32", EntryPoint = "mouse_event")]
        private static extern void mouse_event(MouseEventFlags dwFlags, int dx, int dy, int dwData, IntPtr dwExtraInfo);

        [DllImport("User32", EntryPoint = "WindowFromPoint")]
        private static extern IntPtr WindowFromPoint(POINT pt);

        /// <summary>
        /// lpnSize holds the buffer capacity on entry; the name is written in the requested format.
        /// </summary>
        [DllImport("Secur32", EntryPoint = "GetUserNameEx", SetLastError = true)]
        private static extern bool GetUserNameEx(EXTENDED_NAME_FORMAT NameFormat, StringBuilder lpNameBuffer, ref long lpnSize);

        [DllImport("kernel32", EntryPoint = "GetCurrentProcess")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32", EntryPoint = "OpenProcessToken", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("kernel32", EntryPoint = "CloseHandle")]
        private static extern bool CloseHandle(IntPtr h);

        [DllImport("advapi32", EntryPoint = "LookupPrivilegeValue", SetLastError = true)]
        private static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        /// <summary>
        /// Called with len 0 and null prev/relen, so the previous privilege state is not returned.
        /// </summary>
        [DllImport("advapi32", EntryPoint = "AdjustTokenPrivileges", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        /// <summary>
        /// The EPowerState value is passed straight through as the exit flags, with reason 0.
        /// </summary>
        [DllImport("user32", EntryPoint = "ExitWindowsEx", SetLastError = true)]
        private static extern bool ExitWindowsEx(SettingDialog.EPowerState flg, int rea);

        [DllImport("PowrProf", EntryPoint = "IsPwrHibernateAllowed")]
        public static extern bool IsPwrHibernateAllowed();

        /// <summary>
        /// bHibernate selects hibernation when true and sleep when false.
        /// </summary>
        [DllImport("PowrProf", EntryPoint = "SetSuspendState", SetLastError = true)]
        private static extern bool SetSuspendState(bool bHibernate, bool bForce, bool bWakeupEventsDisabled);

        [DllImport("user32", EntryPoint = "LockWorkStation", SetLastError = true)]
        public static extern bool LockWorkStation();

        [DllImport("wtsapi32", EntryPoint = "WTSDisconnectSession", SetLastError = true)]
        private static extern bool WTSDisconnectSession(IntPtr hServer, int sessionId, bool bWait);

        [DllImport("Shell32", EntryPoint = "ShellExecute")]
        private static extern int ShellExecute(IntPtr hWnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("User32", EntryPoint = "GetCursorPos", SetLastError = true)]
        private static extern bool GetCursorPos(ref POINT lpPoint);

        [DllImport("User32", EntryPoint = "SetCursorPos", SetLastError = true)]
        private static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// The high bit (KeyStates.Down) is set when the key or button is down at the moment of the
        /// call.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetAsyncKeyState")]
        private static extern KeyStates GetAsyncKeyState(VirtualKeyCodes vKey);

        /// <summary>
        /// Declared as bool, so any nonzero metric reads as true; used only for SM_SWAPBUTTON.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetSystemMetrics")]
        private static extern bool GetSystemMetrics(SystemMetrics nIndex);

        /// <summary>
        /// On success (return 0) it gives the resource module path and a string id, which
        /// GetLocalizedName then loads.
        /// </summary>
        [DllImport("Shell32", EntryPoint = "SHGetLocalizedName", CharSet = CharSet.Auto)]
        private static extern int SHGetLocalizedName(string pszPath, StringBuilder pszResModule, int cch, out int pidsRes);

        /// <summary>
        /// Loading as a data file gives access to resources without running the module's code.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "LoadLibraryEx", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, LoadLibraryFlags dwFlags);

        [DllImport("User32", EntryPoint = "LoadString", CharSet = CharSet.Auto)]
        private static extern int LoadString(IntPtr hInstance, int uId, StringBuilder lpBuffer, int nBufferMax);

        [DllImport("Kernel32", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("Shell32", EntryPoint = "SHAppBarMessage")]
        internal static extern IntPtr SHAppBarMessage(ABM dwMessage, ref APPBARDATA pData);

        [DllImport("User32", EntryPoint = "GetWindowRect", SetLastError = true)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Two overloads: a raw pointer form and a ref RECT form used for GetWorkArea.
        /// </summary>
        [DllImport("User32", EntryPoint = "SystemParametersInfo", SetLastError = true)]
        internal static extern bool SystemParametersInfo(SystemParametersInfoAction uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        [DllImport("User32", EntryPoint = "SystemParametersInfo", SetLastError = true)]
        internal static extern bool SystemParametersInfo(SystemParametersInfoAction uiAction, uint uiParam, ref RECT pvParam, uint fWinIni);

        #endregion

        /// <summary>
        /// 允许窗口接收StartW8消息，并可挂接窗口消息处理函数
        /// </summary>
        /// <param name="win">接收消息的窗口</param>
        /// <param name="wndProc">窗口消息处理回调函数（可以为null以放弃监听）</param>
        /// <returns>挂接了wndProc的窗口源，wndProc为null时返回null</returns>
        internal static HwndSource EnableFilterStartW8Msg(Window win, HwndSourceHook wndProc)
        {
            // WindowInteropHelper.Handle is zero until the window's native window exists, so call
            // this after the window has been created or shown.
            WindowInteropHelper help = new WindowInteropHelper(win);
            // Lets StartW8Msg reach this window from the helper processes even across integrity
            // levels.
            ChangeWindowMessageFilterEx(help.Handle, StartW8Msg, MessageFilterAction.MSGFLT_ALLOW, IntPtr.Zero);
            Marshal.GetLastWin32Error();

            // The caller owns the returned source and can remove the hook from it later; with no
            // hook, nothing is attached and null comes back.
            if (wndProc != null)
            {
                HwndSource ret = HwndSource.FromHwnd(help.Handle);
                ret.AddHook(wndProc);
                return ret;
            }

            return null;
        }

        /// <summary>
        /// 用于查找StartW8按钮hook程序的窗口
        /// </summary>
        internal static IntPtr FindButtonHookerWindow()
        {
            // Matches on window class only and returns IntPtr.Zero when no hooker window exists.
            return FindWindow("StartW8ButtonHooker.WindowClass", null);
        }

        /// <summary>
        /// 用于查找StartW8的托盘程序
        /// </summary>
        internal static IntPtr FindStartW8ManagerWindow()
        {
            // Matches on window title only; IntPtr.Zero when the manager is not running.
            return FindWindow(null, "StartW8Manager");
        }

        /// <summary>
        /// 获取任务栏位置
        /// </summary>
        /// <param name="hwndTaskBar">任务栏句柄</param>
        /// <param name="desktopArea">桌面区域</param>
        /// <returns>任务栏所在位置</returns>
        internal static TaskbarPosition GetTaskBarLocation(IntPtr hwndTaskBar, out Rect desktopArea)
        {
            // Defaults used when nothing below changes them: taskbar at the bottom and the whole
            // work area as desktop.
            var pos = TaskbarPosition.Bottom;
            desktopArea = new Rect(0, 0, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height);

            Taskbar tb = null;

            // The Taskbar constructor throws when the shell does not report the taskbar position;
            // that is swallowed so the work-area heuristics below run instead.
            try
            {
                tb = new Taskbar();
            }
            catch
            {
            }

            if (tb != null)
            {
                pos = tb.Position;
                switch (pos)
                {
                    // For a left taskbar the desktop starts at its right edge; for example, bounds
                    // 0 to 40 and a 1880×1080 work area give Rect(40, 0, 1880, 1080).
                    case TaskbarPosition.Left: desktopArea = new Rect(tb.Bounds.Right, 0, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height); break;
                    // For a bottom taskbar the desktop height is the taskbar's top; for example, a
                    // bar at y 1040 on a 1920-wide work area gives Rect(0, 0, 1920, 1040).
                    case TaskbarPosition.Bottom: desktopArea = new Rect(0, 0, SystemParameters.WorkArea.Width, tb.Bounds.Top); break;
                    case TaskbarPosition.Right: desktopArea = new Rect(0, 0, tb.Bounds.Left, SystemParameters.WorkArea.Height); break;
                    case TaskbarPosition.Top: desktopArea = new Rect(0, tb.Bounds.Bottom, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height); break;
                }
            }
            else
            {
                // Fallback checks run in order and later matches override earlier ones: a shifted
                // left edge means Left, a shifted top means Top, and a work area at x 0 that is
                // narrower than the screen means Right.
                if (SystemParameters.WorkArea.Left > 0)
                {
                    pos = TaskbarPosition.Left;
                }

                if (SystemParameters.WorkArea.Top > 0)
                {
                    pos = TaskbarPosition.Top;
                }

                // For example, a 1920-wide screen with a work area at x 0 and width 1860 gives
                // Right; a full-width work area at the origin keeps Bottom.
                if (SystemParameters.WorkArea.Left == 0 && SystemParameters.WorkArea.Width < SystemParameters.PrimaryScreenWidth)
                {
                    pos = TaskbarPosition.Right;
                }

                switch (pos)
                {
                    // x is the space the taskbar takes on the left; for example, screen 1920 minus
                    // work width 1860 gives 60.
                    case TaskbarPosition.Left: desktopArea = new Rect(SystemParameters.PrimaryScreenWidth - SystemParameters.WorkArea.Width, 0, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height); break;
                    case TaskbarPosition.Right:
                    // With the work area at the origin, its own size already excludes a right or
                    // bottom bar.
                    case TaskbarPosition.Bottom: desktopArea = new Rect(0, 0, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height); break;
                    // y is the space the taskbar takes at the top: screen height minus work-area
                    // height.
                    case TaskbarPosition.Top: desktopArea = new Rect(0, SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height, SystemParameters.WorkArea.Width, SystemParameters.WorkArea.Height); break;
                }
            }

            return pos;
        }

        /// <summary>
        /// 用于通知Button程序显示/隐藏菜单
        /// </summary>
        /// <param name="startMenuVisible">起始菜单是否是显示的</param>
        internal static void SendHookerMenuStatus(bool startMenuVisible)
        {
            // Does nothing when the hooker window cannot be found.
            IntPtr hWnd = FindButtonHookerWindow();

            if (IntPtr.Zero != hWnd)
            {
                // Posting does not wait for the hooker to handle the message.
                PostMessage(hWnd, StartW8Msg, (startMenuVisible ? StartW8Messages.MSG_MENUVISIBLE : StartW8Messages.MSG_MENUCLOSED), IntPtr.Zero);
            }
        }

        /// <summary>
        /// 模拟鼠标单击动作
        /// </summary>
        internal static void SimulateMouseClick(Point absolutePos)
        {
            // The cursor position is saved so it can be put back after the synthetic click.
            POINT pos = new POINT();
            GetCursorPos(ref pos);

            // If the user is holding the logical left button, it is released first so the
            // synthetic press is new. It is then left pressed so the state again matches the held
            // button. Otherwise a full down/up click is sent.
            bool hiddenLeftBtn = (GetAsyncKeyState(GetLeftMouseButton()) & KeyStates.Down) != KeyStates.None;
            if (hiddenLeftBtn)
            {
                mouse_event(MouseEventFlags.LeftUp, 0, 0, 0, IntPtr.Zero);
            }

            // Coordinates are truncated to whole screen pixels.
            SetCursorPos((int)absolutePos.X, (int)absolutePos.Y);
            mouse_event(MouseEventFlags.LeftDown, 0, 0, 0, IntPtr.Zero);

            if (!hiddenLeftBtn)
            {
                mouse_event(MouseEventFlags.LeftUp, 0, 0, 0, IntPtr.Zero);
            }

            SetCursorPos(pos.x, pos.y);
        }

        private static VirtualKeyCodes GetLeftMouseButton()
        {
            // GetAsyncKeyState reports physical buttons, so when the buttons are swapped the one
            // acting as left is VK_RBUTTON.
            if (!GetSystemMetrics(SystemMetrics.SM_SWAPBUTTON))
                return VirtualKeyCodes.VK_LBUTTON;
            else
                return VirtualKeyCodes.VK_RBUTTON;
        }

        /// <summary>
        /// 检查win表示的窗口是否在这个点上
        /// </summary>
        internal static bool IsWindowOnPoint(Window win, Point absolutePos)
        {
            // Converts the screen point to window coordinates, hit-tests it, and walks up to the
            // owning Window. A miss, or a hit on an element that is not a FrameworkElement, yields
            // null and so false.
            var p = win.PointFromScreen(absolutePos);
            return FindParentWindow(win.InputHitTest(p) as FrameworkElement) == win;
        }

        /// <summary>
        /// 使用ShellExecute执行一次Run命令
        /// </summary>
        /// <param name="path">将被Run的动作</param>
        internal static bool Run(string path)
        {
            // Splits one command line into program and arguments. For example, "\"C:\\Program
            // Files\\a.exe\" -x" gives path C:\Program Files\a.exe and args "-x", and "notepad
            // a.txt" gives path notepad and args "a.txt". An empty or all-space string is passed
            // on unchanged with null args. path must not be null.
            string args = null;

            if (!string.IsNullOrEmpty(path.TrimStart(' ')))
            {
                path = path.TrimStart(' ');
                // The search for the closing quote starts at index 1; an unclosed quote falls
                // through to the space split with the quote kept in the path. A quoted path with
                // nothing after it gives args "", not null.
                if ('"' == path[0] && path.IndexOf('"', 1) > 0) //略过双引号引起来的部分作为路径
                {
                    args = path.Substring(path.IndexOf('"', 1) + 1).TrimStart(' ');
                    path = path.Substring(1, path.IndexOf('"', 1) - 1);
                }
                else if (path.IndexOf(' ', 1) > 0) //以空格为间隔的最后部分作为参数
                {
                    args = path.Substring(path.IndexOf(' ', 1) + 1).TrimStart(' ');
                    path = path.Substring(0, path.IndexOf(' ', 1));
                }
            }

            return Run(path, args);
        }

        /// <summary>
        /// 使用ShellExecute执行一次Run命令
        /// </summary>
        /// <param name="path">将被Run的动作</param>
        /// <param name="args">将被执行的动作的命令行参数</param>
        internal static bool Run(string path, string args)
        {
            // Not elevated by default.
            return Run(path, args, false);
        }

        /// <summary>
        /// 使用ShellExecute执行一次Run命令
        /// </summary>
        /// <param name="path">将被Run的动作</param>
        /// <param name="args">将被执行的动作的命令行参数</param>
        /// <param name="elevated">使用提升的权限执行</param>
        internal static bool Run(string path, string args, bool elevated)
        {
            // Not minimized by default.
            return Run(path, args, elevated, false);
        }

        /// <summary>
        /// 使用ShellExecute执行一次Run命令
        /// </summary>
        /// <param name="path">将被Run的动作</param>
        /// <param name="args">将被执行的动作的命令行参数</param>
        /// <param name="elevated">使用提升的权限执行</param>
        /// <param name="minimized">最小化窗口运行</param>
        internal static bool Run(string path, string args, bool elevated, bool minimized)
        {
            MainWindow.Log(string.Format("Begin Run: Path={0}, Args={1}, Elevated={2}", path, args, elevated));            
            // Variables such as %windir% are expanded in the path, and in the arguments when
            // present.
            string expandedPath = Environment.ExpandEnvironmentVariables(path);
            string expandedArgs = null;
            if (args != null)
            {
                expandedArgs = Environment.ExpandEnvironmentVariables(args);
            }
            // Stays -1 if ShellExecute throws, which makes the method return false.
            int result = -1;

            try
            {
                // A null verb runs the file's default action; "runas" asks for elevation.
                // Minimized runs do not take activation.
                result = ShellExecute(IntPtr.Zero, elevated ? "runas" : null, expandedPath, expandedArgs, null, minimized ? SW_SHOWMINNOACTIVE : SW_SHOWNORMAL);
                // The elevated retry only happens when the first, non-elevated attempt returned
                // access denied (5).
                if (SE_ERR_ACCESSDENIED == result && !elevated)
                {
                    result = ShellExecute(IntPtr.Zero, "runas", expandedPath, expandedArgs, null, minimized ? SW_SHOWMINNOACTIVE : SW_SHOWNORMAL);
                }
            }
            catch (Exception ex)
            {
                MainWindow.Log("Exception: " + ex.ToString());
            }
            MainWindow.Log(string.Format("End Run: Path={0}, Args={1}, Elevated={2}, result={3}", path, args, elevated, result));

            // ShellExecute returns a value above 32 on success and 32 or below for errors.
            return result > 32;
        }

        /// <summary>
        /// 使用ShellExecute显示属性
        /// </summary>
        /// <param name="path">路径</param>
        internal static bool ShowProperties(string path)
        {
            MainWindow.Log(string.Format("Begin ShowProperties: Path={0}", path));          
            string expandedPath = Environment.ExpandEnvironmentVariables(path);
            int result = -1;

            try
            {
                // The "properties" verb opens the shell's property sheet for the path.
                result = ShellExecute(IntPtr.Zero, "properties", expandedPath, null, null, SW_SHOWNORMAL);
            }
            catch (Exception ex)
            {
                MainWindow.Log("Exception: " + ex.ToString());
            }
            MainWindow.Log(string.Format("End ShowProperties: Path={0}, result={1}", path, result));
            
            return result > 32;
        }

        /// <summary>
        /// 获取当前用户名
        /// </summary>
        public static string GetUserName()
        {
            // The capacity of 256 characters is passed as the buffer size.
            StringBuilder ret = new StringBuilder(256);
            long writes = ret.Capacity;
            // The display-name format is tried first; if the call fails, the account name from the
            // Windows identity is used instead.
            if (GetUserNameEx(EXTENDED_NAME_FORMAT.NameDisplay, ret, ref writes))
            {
                return ret.ToString();
            }

            using (WindowsIdentity id = WindowsIdentity.GetCurrent())
            {
                // Strips a "DOMAIN\" prefix; with no backslash IndexOf gives -1, so +1 is 0 and
                // the whole name is returned.
                return id.Name.Substring(id.Name.IndexOf('\\') + 1);
            }
        }

        /// <summary>
        /// 打开Windows搜索窗口
        /// </summary>
        /// <param name="pattern">Windows Search查询字符串</param>
        public static void OpenSearchWindow(string pattern)
        {
            // The pattern is escaped into the search-ms URI, followed by a trailing &.
            Run(string.Format("search-ms:query={0}&", Uri.EscapeDataString(pattern)), null);
        }

        /// <summary>
        /// 一次性取出鼠标位置
        /// </summary>
        public static System.Drawing.Point GetMousePosition()
        {
            // The cursor position is in screen pixels.
            POINT pt = new POINT();
            GetCursorPos(ref pt);
            return new System.Drawing.Point(pt.x, pt.y);
        }

        /// <summary>
        /// 使能关机权限
        /// </summary>
        private static void EnableShutdownPrivilege()
        {
            // GetCurrentProcess returns a pseudo-handle that needs no closing; only the opened
            // token handle is closed below.
            IntPtr tokenHandle = GetCurrentProcess();
            IntPtr tkh = IntPtr.Zero;

            OpenProcessToken(tokenHandle, TOKEN_QUERY | TOKEN_ADJUST_PRIVILEGES, ref tkh);
            TokPriv1Luid tokPriv1Luid = new TokPriv1Luid();
            // One privilege entry, marked to be enabled; its LUID is filled in below.
            tokPriv1Luid.Count = 1;
            tokPriv1Luid.Luid = 0;
            tokPriv1Luid.Attr = SE_PRIVILEGE_ENABLED;

            // Writes the shutdown privilege LUID straight into the struct field.
            LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tokPriv1Luid.Luid);
            // disall false means only the listed privilege is changed.
            AdjustTokenPrivileges(tkh, false, ref tokPriv1Luid, 0, IntPtr.Zero, IntPtr.Zero);
            CloseHandle(tkh);
        }

        /// <summary>
        /// 睡眠
        /// </summary>
        public static bool Sleep()
        {
            // Suspending needs the shutdown privilege enabled on the process token first.
            EnableShutdownPrivilege();
            return SetSuspendState(false, false, false);
        }

        /// <summary>
        /// 休眠
        /// </summary>
        public static bool Hibernate()
        {
            EnableShutdownPrivilege();
            return SetSuspendState(true, false, false);
        }

        /// <summary>
        /// 切换用户
        /// </summary>
        public static bool SwitchUser()
        {
            // Disconnects the current session and returns without waiting for the disconnect to
            // finish.
            return WTSDisconnectSession(WTS_CURRENT_SERVER_HANDLE, WTS_CURRENT_SESSION, false);
        }

        /// <summary>
        /// 电源动作
        /// </summary>
        public static bool PowerFunction(SettingDialog.EPowerState PowerButton)
        {
            MainWindow.Log(string.Format("Begin PowerFunction: PowerButton={0}", PowerButton));
            bool result = false;
            // Values with no ManualActionFlags bits go straight to ExitWindowsEx. Values that have
            // them are dispatched by the switch, and a value it does not list leaves result false.
            if (0 == (PowerButton & SettingDialog.EPowerState.ManualActionFlags))
            {
                EnableShutdownPrivilege();                
                result = ExitWindowsEx(PowerButton, 0);
            }
            else
            {
                switch (PowerButton)
                {
                    case SettingDialog.EPowerState.Sleep: result = Sleep(); break;
                    case SettingDialog.EPowerState.SwitchUser: result = SwitchUser(); break;
                    case SettingDialog.EPowerState.Lock: result = LockWorkStation(); break;
                    case SettingDialog.EPowerState.Hibernate: result = Hibernate(); break;
                }
            }
            MainWindow.Log(string.Format("End PowerFunction: PowerButton={0}, Result={1}", PowerButton, result));

            return result;
        }

        /// <summary>
        /// wndProc中使用的快捷查找父窗口的方法
        /// </summary>
        /// <param name="obj">可视对象</param>
        /// <returns>寻到的父窗口</returns>
        internal static Window FindParentWindow(DependencyObject obj)
        {
            // Returns the nearest Window among obj and its visual ancestors, or null when there is
            // none. GetParent accepts only Visual or Visual3D objects, so the chain must consist
            // of visuals.
            while (obj != null)
            {
                if (obj is Window)
                {
                    break;
                }

                obj = VisualTreeHelper.GetParent(obj);
            }

            return obj as Window;
        }

        /// <summary>
        /// 获取本地化的目录名称
        /// </summary>
        /// <param name="path">目录路径</param>
        /// <param name="defaultName">默认名称</param>
        internal static string GetLocalizedName(string path, string defaultName)
        {
            // defaultName is returned when any step of the lookup fails.
            string ret = defaultName;

            StringBuilder sbSource = new StringBuilder(1024);
            IntPtr hSource = IntPtr.Zero;
            int id;

            // A result of 0 means success; the module path it returns may contain environment
            // variables, so they are expanded before loading.
            if (0 == SHGetLocalizedName(path, sbSource, sbSource.Capacity, out id))
            {
                hSource = LoadLibraryEx(Environment.ExpandEnvironmentVariables(sbSource.ToString()),
                    IntPtr.Zero, LoadLibraryFlags.LOAD_LIBRARY_AS_DATAFILE);
            }
            
            if (hSource != IntPtr.Zero)
            {
                // The same buffer is reused for the string; LoadString returns the number of
                // characters copied, and 0 on failure.
                if (LoadString(hSource, id, sbSource, sbSource.Capacity) > 0)
                {
                    ret = sbSource.ToString();
                }
                // The module is freed once the text has been copied into the buffer.
                FreeLibrary(hSource);
            }

            return ret;
        }

        /// <summary>
        /// 用于向StartW8进程请求禁用开始按钮的方法
        /// </summary>
        internal static void DisableStartButton()
        {
            IntPtr hButtonHookerWin = FindButtonHookerWindow();
            // Closing the hooker's window is how the start button hook is turned off.
            PostMessage(hButtonHookerWin, Win32Api.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// 用于重新加载设置
        /// </summary>
        internal static void SendReloadSettings()
        {
            IntPtr hButtonHookerWin = FindButtonHookerWindow();
            // Asks the hooker process to re-read its settings, through the shared registered
            // message.
            PostMessage(hButtonHookerWin, StartW8Msg, StartW8Messages.MSG_RELOADSETTINGS, IntPtr.Zero);
        }

        public static bool IsWindows81OrGreater()
        {
            // True for version 6.3 or any major version above 6; for example, 6.2 gives false and
            // 10.0 gives true.
            return Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && (Environment.OSVersion.Version.Minor >= 3));
        }

        #region 结构与枚举

        /// <summary>
        /// Field order matches the Win32 RECT, which the default sequential struct layout keeps.
        /// </summary>
        internal struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public RECT(int all)
            {
                left = all;
                top = all;
                right = all;
                bottom = all;
            }
        }

        /// <summary>
        /// Mirrors the shell's app-bar data block. cbSize must hold the struct size before each
        /// SHAppBarMessage call, and uEdge is typed so the returned edge maps straight to
        /// TaskbarPosition.
        /// </summary>
        internal struct APPBARDATA
        {
            public int cbSize;
            public IntPtr hWnd;
            public int uCallbackMessage;
            public TaskbarPosition uEdge;
            public RECT rc;
            public IntPtr lParam;

            public APPBARDATA(IntPtr hw)
            {
                cbSize = Marshal.SizeOf(typeof(APPBARDATA));
                hWnd = hw;
                uCallbackMessage = 0;
                uEdge = TaskbarPosition.Left;
                rc = new RECT(0);
                lParam = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 任务栏信息
        /// </summary>
        public sealed class Taskbar
        {
            private const string ClassName = "Shell_TrayWnd";

            public Rect Bounds
            {
                get;
                private set;
            }

            public TaskbarPosition Position
            {
                get;
                private set;
            }

            public Point Location
            {
                get { return Bounds.Location; }
            }

            public Size Size
            {
                get { return Bounds.Size; }
            }

            public bool AlwaysOnTop
            {
                get;
                private set;
            }

            public bool AutoHide
            {
                get;
                private set;
            }

            public Taskbar()
            {
                // Sets the taskbar's bounds in WPF units, its edge, and its auto-hide and
                // always-on-top flags. It throws InvalidOperationException when the shell cannot
                // report the position.
                IntPtr taskbarHandle = FindWindow(ClassName, null);
                double scaleX = 1;
                double scaleY = 1;
                RECT workArea = new RECT(0);

                // The work area from Win32 is in physical pixels while SystemParameters.WorkArea
                // is in WPF units. Their ratio scales the shell's pixel rectangle; for example,
                // 1280 over 1920 gives 0.667 at 150% scaling.
                if (SystemParametersInfo(SystemParametersInfoAction.GetWorkArea, 0, ref workArea, 0))
                {
                    try
                    {
                        scaleX = SystemParameters.WorkArea.Width / (workArea.right - workArea.left);
                        scaleY = SystemParameters.WorkArea.Height / (workArea.bottom - workArea.top);
                    }
                    catch
                    {
                        scaleX = 1;
                        scaleY = 1;
                    }
                }

                APPBARDATA data = new APPBARDATA();
                data.cbSize = Marshal.SizeOf(typeof(APPBARDATA));
                data.hWnd = taskbarHandle;
                // GetTaskbarPos fills uEdge and rc in screen pixels; a zero result means the call
                // failed.
                IntPtr result = SHAppBarMessage(ABM.GetTaskbarPos, ref data);
                if (result == IntPtr.Zero)
                {
                    throw new InvalidOperationException();
                }

                Position = data.uEdge;
                // For example, rc 0,1040,1920,1080 with scale 0.667 gives Rect(0, 693.3, 1280,
                // 26.7).
                Bounds = new Rect(scaleX * data.rc.left, scaleY * data.rc.top, scaleX * (data.rc.right - data.rc.left), scaleY * (data.rc.bottom - data.rc.top));

                // The same struct is reused for GetState, whose return value is a bitmask of the
                // ABS flags.
                data.cbSize = Marshal.SizeOf(typeof(APPBARDATA));
                result = SHAppBarMessage(ABM.GetState, ref data);
                int state = result.ToInt32();
                AlwaysOnTop = (state & ABS.AlwaysOnTop) == ABS.AlwaysOnTop;
                AutoHide = (state & ABS.Autohide) == ABS.Autohide;
            }
        }

        /// <summary>
        /// Message codes for SHAppBarMessage.
        /// </summary>
        internal enum ABM : uint
        {
            New = 0,
            Remove = 1,
            QueryPos = 2,
            SetPos = 3,
            GetState = 4,
            GetTaskbarPos = 5,
            Activate = 6,
            GetAutoHideBar = 7,
            SetAutoHideBar = 8,
            WindowPosChanged = 9,
            SetState = 10,
        }

        /// <summary>
        /// Bits of the GetState result.
        /// </summary>
        internal static class ABS
        {
            public const int Autohide = 1;
            public const int AlwaysOnTop = 2;
        }

        private enum EXTENDED_NAME_FORMAT : int
        {
            NameDisplay = 3,
        }

        [Flags]
        private enum KeyStates : ushort
        {
            None = 0,
            /// <summary>
            /// High bit of GetAsyncKeyState, set while the button is down.
            /// </summary>
            Down = 0x8000,
        }

        private enum LoadLibraryFlags : int
        {
            LOAD_LIBRARY_AS_DATAFILE = 2,
        }

        private enum MessageFilterAction : int
        {
            MSGFLT_RESET = 0,
            MSGFLT_ALLOW = 1,
            MSGFLT_DISALLOW = 2,
        }

        [Flags]
        private enum MouseEventFlags : int
        {
            Move = 1,
            LeftDown = 2,
            LeftUp = 4,
            Absolute = 0x8000,
        }

        private struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// These values travel as wParam of StartW8Msg, so the receiving process reads them by
        /// number.
        /// </summary>
        public enum StartW8Messages : int
        {
            MSG_SHOWHIDEMENU = 1,
            MSG_EXITSW8 = 2,
            MSG_SETTING = 3,
            MSG_MENUVISIBLE = 4,
            MSG_MENUCLOSED = 5,
            MSG_RELOADSETTINGS = 15,
        }

        private enum SystemMetrics : int
        {
            SM_SWAPBUTTON = 23,
        }

        internal enum SystemParametersInfoAction : int
        {
            GetWorkArea = 48,
        }

        /// <summary>
        /// Left to Bottom are 0 to 3, the order of the edge value the shell writes into
        /// APPBARDATA.uEdge.
        /// </summary>
        internal enum TaskbarPosition : int
        {
            Unknown = -1,
            Left = 0,
            Top = 1,
            Right = 2,
            Bottom = 3,
        }

        /// <summary>
        /// Pack 1 gives a 16-byte block (count, 8-byte LUID, attributes), the layout of a token
        /// privileges list with one entry.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        private enum VirtualKeyCodes : int
        {
            VK_LBUTTON = 1,
            VK_RBUTTON = 2,
        }

        #endregion
    }
}
