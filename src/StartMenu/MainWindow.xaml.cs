using StartMenu.Start;
using StartMenu.Start.LruPrograms;
using StartMenu.Start.Search;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using Microsoft.Win32;

namespace StartMenu
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Volatile because Window_Closed clears it while the handle may be read elsewhere; null means
    /// no hook is attached.
    /// </summary>
    private volatile HwndSource _hwndSrc;

    public static LruProgramsManager LruProgramsManager;
    /// <summary>
    /// Each read builds a new LanguageManager, so callers never share one instance.
    /// </summary>
    public static LanguageManager LanguageManager
    {
      get { return new LanguageManager(); }
    }
    /// <summary>
    /// Each read builds a new SettingManager; hold the returned value if the same instance is
    /// needed twice.
    /// </summary>
    public static StartMenu.SettingDialog.SettingManager SettingManager
    {
      get { return new SettingDialog.SettingManager(); }
    }

    public MainWindow()
    {
      InitializeComponent();

      // Runs before the window is shown, so any update or notice dialog opens modally during
      // construction.
      CheckNewVersionFileOnDisk();
    }

    #region LOG
    /// = = = = = = = = = = = = = = = = = = = = = =
    /// <summary>
    /// Log activated by setting registry
    /// HKEY_LOCAL_MACHINE/Software/TALDERIA/StartW8/
    ///                     Logging = 1 : log activated
    /// </summary>
    private static bool _logging = false;

    /// <summary>
    /// Le fichier .log aura le même chemin et le même nom que l'exécutable mais avec l'extension .log
    /// </summary>
    private static string _logFileName;

    static MainWindow()
    {
      try
      {
        using (var subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\TALDERIA\StartW8"))
        {
          // The value must be a DWORD; any other kind throws and logging stays off. A missing key
          // gives a null subkey, which also lands in the catch.
          int plogging = (int)subkey.GetValue("Logging", 0);
          _logging = (0 != plogging);
        }

        if (_logging)
        {
          string processPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
          // Example: C:\App\StartW8Menu.exe becomes C:\App\StartW8Menu, then .log is appended.
          processPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(processPath), System.IO.Path.GetFileNameWithoutExtension(processPath));
          _logFileName = processPath + ".log";
        }
      }
      catch
      {
        // Ignore exception (the registry is in a OS security zone that should always be accessible)
      }
    }

    /// <summary>
    /// Does nothing unless the static constructor turned logging on; write failures are swallowed
    /// so logging never breaks the caller.
    /// </summary>
    public static void Log(string text)
    {
      // Log activated by setting registry
      if (!_logging)
        return;

      try
      {
        System.IO.File.AppendAllText(_logFileName, text + Environment.NewLine);
      }
      catch
      { }
    }
    /// - - - - - - - - - - - - - - - - - - - - - =
    #endregion

    #region Events
    /// = = = = = = = = = = = = = = = = = = = = = =
    private void Button_ShowStartMenu_Click(object sender, RoutedEventArgs e)
    {
      // Posted to this window's own handle, so the click goes through the same WndProc path as a
      // message from the hook.
      Win32Api.PostMessage(new WindowInteropHelper(this).Handle,
                           Win32Api.StartW8Msg,
                           Win32Api.StartW8Messages.MSG_SHOWHIDEMENU,
                           IntPtr.Zero);
    }
    private void Button_ShowSetting_Click(object sender, RoutedEventArgs e)
    {
      Win32Api.PostMessage(new WindowInteropHelper(this).Handle,
                           Win32Api.StartW8Msg,
                           Win32Api.StartW8Messages.MSG_SETTING,
                           IntPtr.Zero);
    }
    private void Button_Exit_Click(object sender, RoutedEventArgs e)
    {
      SafeClose();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Moves the window off screen to the left so the hidden host never shows.
      this.Left = -this.Width;

      // Activate the Hook
      _hwndSrc = Win32Api.EnableFilterStartW8Msg(this, WndProc);

      // Let the hooker knows this process is running
      Win32Api.SendHookerMenuStatus(false);

      // Load LRU Programs
      LruProgramsManager = new LruProgramsManager();
      // Loaded on the UI thread before the database work starts, so the list is ready when the
      // first message arrives.
      LruProgramsManager.Load();

      // initialize database in another thread
      ThreadPool.QueueUserWorkItem(_ =>
        {
          // The instance is published only after Init has finished, so readers never see a
          // half-initialized database.
          var newInstance = new BusinessLib.Database();
          newInstance.Init();
          BusinessLib.Database._newInstance = newInstance;
          BusinessLib.Database.Instance = newInstance;
        });
    }
    private void Window_Closed(object sender, EventArgs e)
    {
      if (_hwndSrc != null)
      {
        // Unhooking the window message listening
        _hwndSrc.RemoveHook(WndProc);
        // The hook is removed before Dispose so WndProc is not called on a torn-down source.
        _hwndSrc.Dispose();
        _hwndSrc = null;
      }
    }

    /// <summary>
    /// Used to simulated focus out so that the menu is closed
    /// </summary>
    private void Window_Activated(object sender, EventArgs e)
    {
      Hide();
    }

    bool _closeRequired = false;
    private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // While the start menu is open, closing is put off and flagged; the next show/hide message
      // finishes it.
      if (StartMenuWindow.InstanceVisible)
      {
        e.Cancel = true;
        _closeRequired = true;
      }
    }

    private void SafeClose()
    {
      try
      {
        // The call may hit an InvalidOperationException while a ShowDialog is running; it is
        // dropped.
        Close();
      }
      catch (InvalidOperationException)
      {
        // Due to the use of ShowDialog(), it is possible to have an InvalidOperationException
        // Simply disable WPF exception : Visual Studio --> Debug --> Exceptions --> [CLR Exceptions] --> System.InvalidOperationException
      }
    }

    /// = = = = = = = = = = = = = = = = = = = = = =
    /// <summary>
    /// Traite les messages envoyés par StartW8.Hooker
    /// </summary>
    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      if (msg == Win32Api.StartW8Msg)
      {
        // wParam holds the command and lParam is passed on unchanged to the menu.
        var commandMsg = (Win32Api.StartW8Messages)wParam.ToInt32();
        switch (commandMsg)
        {
          case Win32Api.StartW8Messages.MSG_SHOWHIDEMENU:
            StartMenuWindow.ShowHideStartMenu(lParam);

            // A close that was put off while the menu was visible runs once the toggle is done.
            if (_closeRequired)
              SafeClose();

            break;

          case Win32Api.StartW8Messages.MSG_EXITSW8:
            // Exit is put off while the menu is visible, the same as a normal close.
            if (StartMenuWindow.InstanceVisible)
              _closeRequired = true;
            else
              SafeClose();
            break;

          case Win32Api.StartW8Messages.MSG_SETTING:
            Setting.SettingWindow.ShowSettingDialog();
            break;
        }
        // Every StartW8Msg is marked handled, including unknown commands.
        handled = true;
      }
      else
      {
        handled = false;
      }
      return IntPtr.Zero;
    }
    /// - - - - - - - - - - - - - - - - - - - - - =
    #endregion

    #region check new version
    private void CheckNewVersionFileOnDisk()
    {
      try
      {
        // Gives null when the registry value is missing; the checks below then throw on null and
        // are silently skipped.
        XmlDocument xmlDocument = LoadVersionXmlFile();
        
        CheckNewVersion(xmlDocument);
        // Not reached if CheckNewVersion throws, so a bad version entry also hides the notice.
        CheckNewAdvertisement(xmlDocument);
      }
      catch
      {
        // ignore exceptions
      }
    }

    /// <summary>
    /// Reads the version file named in HKLM; null when no file is configured. Also used by the
    /// settings window's update check.
    /// </summary>
    internal static XmlDocument LoadVersionXmlFile()
    {
      string fileName = null;

      // Chargement du nom de fichier contenu dans la base de registre de la machine locale 32bits (on force "Registry32" puisque MS fourni du code avec une valeur écrite en dur (soit 0), c'est à dire "Registry64")
      using (var hklm = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
      {
        using (var subkey = hklm.OpenSubKey(@"SOFTWARE\TALDERIA\StartW8"))
        {
          if (subkey != null)
          {
            object objValue = subkey.GetValue(@"XmlFileName");
            fileName = objValue as string;
          }
        }
      }

      if (fileName == null)
      {
        return null;
      }

      // load version file
      string xml = System.IO.File.ReadAllText(fileName);

      // read file to get last version
      var xmlDocument = new XmlDocument();
      // No resolver, so the document loads no external entities or DTDs.
      xmlDocument.XmlResolver = null;
      xmlDocument.LoadXml(xml);

      return xmlDocument;
    }

    /// <summary>
    /// Shows the update window when the file names a newer version. Returns whether it did.
    /// </summary>
    internal static bool CheckNewVersion(XmlDocument xmlDocument)
    {
      // read version in the file version
      XmlNode versionNode = xmlDocument.SelectSingleNode(@"/data/version");
      string versionInXml = versionNode.InnerText;
      // Needs two to four numeric parts, e.g. "1.2.3"; anything else throws and the update check
      // is skipped.
      var newVersion = new Version(versionInXml);

      // read the current version of StartW8Menu.exe
      var currentVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;

      if (currentVersion < newVersion)
      {
        // display update window
        var updateWin = new NewVersionDialog.NewVersionWindow();
        updateWin.CurrentVersion = currentVersion;
        updateWin.NewVersion = newVersion;
        updateWin.ShowDialog();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Lecture du fichier s'il y a une avertissement spécifique 
    /// </summary>
    private void CheckNewAdvertisement(XmlDocument xmlDocument)
    {
      // read the advertisement
      XmlNode advertisementNode = xmlDocument.SelectSingleNode(@"/data/advertisement");
      
      // recuperation du compteur de l'avertissement
      string advertisementCounter_txt = advertisementNode.Attributes["counter"].Value; // compter in text format 
      // A missing counter attribute or a non-number throws, and no notice is shown.
      int advertisementCounter = int.Parse(advertisementCounter_txt);

      var advertisementText = advertisementNode.InnerText;
      
      using (var hkcu = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
      {
        using (RegistryKey subkey = SettingDialog.SettingManager.GetOrCreatRegisterKey(hkcu, @"Software\TALDERIA\StartW8"))
        {
          if (subkey != null)
          {
            // -1 when the value was never stored, so any counter of 0 or more is shown once.
            int lastDisplayedAdvertisementCounter = (int)subkey.GetValue("LastDisplayedAdvertisementCounter", -1);
            if (lastDisplayedAdvertisementCounter < advertisementCounter)
            {
              // The counter is stored before the dialog opens, so a notice is shown at most once
              // per counter even if the dialog fails.
              subkey.SetValue("LastDisplayedAdvertisementCounter", advertisementCounter, RegistryValueKind.DWord);
              AdvertisementDialog.AdvertisementDialog advWin = new AdvertisementDialog.AdvertisementDialog();
              advWin.NavigateToString(advertisementText);
              advWin.ShowDialog();
            }
          }
        }
      }
    }
    #endregion
  }
}
