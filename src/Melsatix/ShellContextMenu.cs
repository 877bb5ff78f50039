namespace Melsatix
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Interop;

    /// <summary>
    /// Shows the context menu of the Windows shell for a file and runs the command chosen in it
    /// </summary>
    public sealed class ShellContextMenu
    {
        private const uint FirstCommand = 1;
        private const uint LastCommand = 0x7FFF;
        private const int MaxVerbLength = 260;
        private const int S_OK = 0;

        private const int WM_DRAWITEM = 0x002B;
        private const int WM_MEASUREITEM = 0x002C;
        private const int WM_INITMENUPOPUP = 0x0117;
        private const int WM_MENUCHAR = 0x0120;

        private const uint TPM_RIGHTBUTTON = 0x0002;
        private const uint TPM_RETURNCMD = 0x0100;
        private const uint GCS_VERBW = 0x0004;
        private const uint CMIC_MASK_UNICODE = 0x00004000;
        private const uint CMIC_MASK_PTINVOKE = 0x20000000;
        private const int SW_SHOWNORMAL = 1;

        private static readonly Guid IID_IShellFolder = new Guid("000214E6-0000-0000-C000-000000000046");
        private static readonly Guid IID_IContextMenu = new Guid("000214E4-0000-0000-C000-000000000046");

        /// <summary>
        /// Prevents instances: the class has only static members
        /// </summary>
        private ShellContextMenu()
        {
        }

        /// <summary>
        /// Kinds of menu the shell is asked for; the values are the CMF_ flags of IContextMenu::QueryContextMenu
        /// </summary>
        [Flags]
        public enum ShellContextMenuFlags : uint
        {
            /// <summary>
            /// CMF_NORMAL: the shell's ordinary menu for the file
            /// </summary>
            Reduced = 0x00000000,

            /// <summary>
            /// CMF_EXTENDEDVERBS: the full menu, as with Shift held
            /// </summary>
            Extended = 0x00000100,
        }

        /// <summary>
        /// Shows the Windows shell's context menu for one file at the mouse position and runs the chosen command
        /// </summary>
        /// <param name="ownerHandle">Handle of the window that owns the menu</param>
        /// <param name="fileName">Full path of the file</param>
        /// <param name="flags">Kind of menu to show</param>
        /// <returns>
        /// The canonical verb of the chosen command (e.g. "delete", "open", "properties"), or null when nothing was
        /// chosen, the chosen item has no verb string or the command failed
        /// </returns>
        /// <exception cref="ArgumentException"><paramref name="fileName"/> is null or empty</exception>
        /// <exception cref="ShellContextMenuException">The shell item or its context menu could not be obtained</exception>
        public static string ShowContextMenu(IntPtr ownerHandle, string fileName, ShellContextMenuFlags flags)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("A file name is required.", "fileName");
            }

            IntPtr pidl = IntPtr.Zero;
            IShellFolder parentFolder = null;
            object menuObject = null;
            try
            {
                uint attributes;
                int hr = SHParseDisplayName(fileName, IntPtr.Zero, out pidl, 0, out attributes);
                if (hr < 0)
                {
                    throw Failure("The shell cannot find", fileName, hr);
                }

                // The child PIDL points into the absolute one and must not be freed on its own.
                IntPtr childPidl;
                Guid iidShellFolder = IID_IShellFolder;
                hr = SHBindToParent(pidl, ref iidShellFolder, out parentFolder, out childPidl);
                if (hr < 0 || parentFolder == null)
                {
                    throw Failure("The shell cannot open the folder of", fileName, hr);
                }

                Guid iidContextMenu = IID_IContextMenu;
                hr = parentFolder.GetUIObjectOf(ownerHandle, 1, new[] { childPidl }, ref iidContextMenu, IntPtr.Zero, out menuObject);
                if (hr < 0 || menuObject == null)
                {
                    throw Failure("The shell gives no context menu for", fileName, hr);
                }

                IContextMenu3 menu3 = menuObject as IContextMenu3;
                IContextMenu2 menu2 = menu3 == null ? menuObject as IContextMenu2 : null;
                if (menu3 == null && menu2 == null)
                {
                    throw Failure("The shell gives no IContextMenu2 or IContextMenu3 for", fileName, hr);
                }

                return ShowMenu(ownerHandle, fileName, (IContextMenu)menuObject, menu2, menu3, flags);
            }
            finally
            {
                // All the interfaces above belong to this one runtime callable wrapper.
                if (menuObject != null)
                {
                    Marshal.ReleaseComObject(menuObject);
                }

                if (parentFolder != null)
                {
                    Marshal.ReleaseComObject(parentFolder);
                }

                if (pidl != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(pidl);
                }
            }
        }

        /// <summary>
        /// Fills a popup menu from the context menu, tracks it and invokes the chosen command
        /// </summary>
        private static string ShowMenu(IntPtr ownerHandle, string fileName, IContextMenu contextMenu, IContextMenu2 menu2, IContextMenu3 menu3, ShellContextMenuFlags flags)
        {
            IntPtr hMenu = CreatePopupMenu();
            if (hMenu == IntPtr.Zero)
            {
                throw Failure("No popup menu could be created for", fileName, Marshal.GetHRForLastWin32Error());
            }

            HwndSource source = null;
            HwndSourceHook hook = null;
            try
            {
                int hr = contextMenu.QueryContextMenu(hMenu, 0, FirstCommand, LastCommand, (uint)flags);
                if (hr < 0)
                {
                    throw Failure("The shell cannot fill the context menu of", fileName, hr);
                }

                // Owner-drawn submenus ("Send to", "Open with") need the owner's menu messages.
                source = HwndSource.FromHwnd(ownerHandle);
                if (source != null)
                {
                    hook = (IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) =>
                        ForwardMenuMessage(menu2, menu3, msg, wParam, lParam, ref handled);
                    source.AddHook(hook);
                }

                System.Drawing.Point position = StartMenu.Win32Api.GetMousePosition();

                // Without this the menu stays open when the user clicks outside it.
                SetForegroundWindow(ownerHandle);
                uint command = (uint)TrackPopupMenuEx(hMenu, TPM_RETURNCMD | TPM_RIGHTBUTTON, position.X, position.Y, ownerHandle, IntPtr.Zero);
                if (command < FirstCommand)
                {
                    return null;
                }

                uint offset = command - FirstCommand;
                string verb = GetVerb(contextMenu, offset);

                CMINVOKECOMMANDINFOEX info = new CMINVOKECOMMANDINFOEX();
                info.cbSize = (uint)Marshal.SizeOf(typeof(CMINVOKECOMMANDINFOEX));
                info.fMask = CMIC_MASK_UNICODE | CMIC_MASK_PTINVOKE;
                info.hwnd = ownerHandle;
                info.lpVerb = MakeIntResource(offset);
                info.lpVerbW = MakeIntResource(offset);
                info.nShow = SW_SHOWNORMAL;
                info.ptInvokeX = position.X;
                info.ptInvokeY = position.Y;
                hr = contextMenu.InvokeCommand(ref info);
                return hr < 0 ? null : verb;
            }
            finally
            {
                if (hook != null)
                {
                    source.RemoveHook(hook);
                }

                DestroyMenu(hMenu);
            }
        }

        /// <summary>
        /// Hands a menu message of the owner window to the context menu while it is shown
        /// </summary>
        private static IntPtr ForwardMenuMessage(IContextMenu2 menu2, IContextMenu3 menu3, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_INITMENUPOPUP:
                    // A high word that is not zero means the window menu, which is not the shell's.
                    if (ShellHelper.HiWord(lParam) != 0)
                    {
                        return IntPtr.Zero;
                    }
                    break;
                case WM_DRAWITEM:
                case WM_MEASUREITEM:
                    // A wParam that is not zero means a control sent it, not a menu.
                    if (wParam != IntPtr.Zero)
                    {
                        return IntPtr.Zero;
                    }
                    break;
                case WM_MENUCHAR:
                    if (menu3 == null)
                    {
                        return IntPtr.Zero;
                    }
                    break;
                default:
                    return IntPtr.Zero;
            }

            if (menu3 != null)
            {
                IntPtr result;
                if (menu3.HandleMenuMsg2((uint)msg, wParam, lParam, out result) == S_OK)
                {
                    handled = true;
                    return result;
                }
            }
            else if (menu2.HandleMenuMsg((uint)msg, wParam, lParam) == S_OK)
            {
                handled = true;

                // WM_DRAWITEM and WM_MEASUREITEM return TRUE when processed, WM_INITMENUPOPUP returns zero.
                return msg == WM_INITMENUPOPUP ? IntPtr.Zero : new IntPtr(1);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Reads the canonical verb of a command; null when the command has none
        /// </summary>
        private static string GetVerb(IContextMenu contextMenu, uint offset)
        {
            StringBuilder buffer = new StringBuilder(MaxVerbLength);
            int hr = contextMenu.GetCommandString(new UIntPtr(offset), GCS_VERBW, IntPtr.Zero, buffer, MaxVerbLength);
            if (hr < 0 || buffer.Length == 0)
            {
                return null;
            }

            return buffer.ToString();
        }

        /// <summary>
        /// The MAKEINTRESOURCE macro: the low word of the value as a pointer
        /// </summary>
        private static IntPtr MakeIntResource(uint value)
        {
            return new IntPtr(ShellHelper.LoWord(new IntPtr(value)));
        }

        /// <summary>
        /// Builds the exception thrown when the menu cannot be obtained or built
        /// </summary>
        private static ShellContextMenuException Failure(string what, string fileName, int hr)
        {
            return new ShellContextMenuException(string.Format("{0} \"{1}\" (HRESULT 0x{2:X8}).", what, fileName, hr));
        }

        #region Interop

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHParseDisplayName(string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);

        [DllImport("shell32.dll")]
        private static extern int SHBindToParent(IntPtr pidl, [In] ref Guid riid, out IShellFolder ppv, out IntPtr ppidlLast);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr CreatePopupMenu();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DestroyMenu(IntPtr hMenu);

        [DllImport("user32.dll")]
        private static extern int TrackPopupMenuEx(IntPtr hmenu, uint fuFlags, int x, int y, IntPtr hwnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// CMINVOKECOMMANDINFOEX; ptInvokeX and ptInvokeY are its POINT ptInvoke
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CMINVOKECOMMANDINFOEX
        {
            public uint cbSize;
            public uint fMask;
            public IntPtr hwnd;
            public IntPtr lpVerb;
            public IntPtr lpParameters;
            public IntPtr lpDirectory;
            public int nShow;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr lpTitle;
            public IntPtr lpVerbW;
            public IntPtr lpParametersW;
            public IntPtr lpDirectoryW;
            public IntPtr lpTitleW;
            public int ptInvokeX;
            public int ptInvokeY;
        }

        /// <summary>
        /// IShellFolder, declared up to GetUIObjectOf, the last method called
        /// </summary>
        [ComImport, Guid("000214E6-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellFolder
        {
            [PreserveSig]
            int ParseDisplayName(IntPtr hwnd, IntPtr pbc, [MarshalAs(UnmanagedType.LPWStr)] string pszDisplayName, IntPtr pchEaten, out IntPtr ppidl, IntPtr pdwAttributes);

            [PreserveSig]
            int EnumObjects(IntPtr hwnd, uint grfFlags, out IntPtr ppenumIDList);

            [PreserveSig]
            int BindToObject(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int BindToStorage(IntPtr pidl, IntPtr pbc, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int CompareIDs(IntPtr lParam, IntPtr pidl1, IntPtr pidl2);

            [PreserveSig]
            int CreateViewObject(IntPtr hwndOwner, [In] ref Guid riid, out IntPtr ppv);

            [PreserveSig]
            int GetAttributesOf(uint cidl, [In] IntPtr[] apidl, ref uint rgfInOut);

            [PreserveSig]
            int GetUIObjectOf(IntPtr hwndOwner, uint cidl, [In] IntPtr[] apidl, [In] ref Guid riid, IntPtr rgfReserved, [MarshalAs(UnmanagedType.IUnknown)] out object ppv);
        }

        [ComImport, Guid("000214E4-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IContextMenu
        {
            [PreserveSig]
            int QueryContextMenu(IntPtr hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags);

            [PreserveSig]
            int InvokeCommand(ref CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            int GetCommandString(UIntPtr idCmd, uint uType, IntPtr pReserved, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, uint cchMax);
        }

        [ComImport, Guid("000214F4-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IContextMenu2
        {
            [PreserveSig]
            int QueryContextMenu(IntPtr hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags);

            [PreserveSig]
            int InvokeCommand(ref CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            int GetCommandString(UIntPtr idCmd, uint uType, IntPtr pReserved, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, uint cchMax);

            [PreserveSig]
            int HandleMenuMsg(uint uMsg, IntPtr wParam, IntPtr lParam);
        }

        [ComImport, Guid("BCFCE0A0-EC17-11D0-8D10-00A0C90F2719"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IContextMenu3
        {
            [PreserveSig]
            int QueryContextMenu(IntPtr hmenu, uint indexMenu, uint idCmdFirst, uint idCmdLast, uint uFlags);

            [PreserveSig]
            int InvokeCommand(ref CMINVOKECOMMANDINFOEX pici);

            [PreserveSig]
            int GetCommandString(UIntPtr idCmd, uint uType, IntPtr pReserved, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, uint cchMax);

            [PreserveSig]
            int HandleMenuMsg(uint uMsg, IntPtr wParam, IntPtr lParam);

            [PreserveSig]
            int HandleMenuMsg2(uint uMsg, IntPtr wParam, IntPtr lParam, out IntPtr plResult);
        }

        #endregion
    }
}
