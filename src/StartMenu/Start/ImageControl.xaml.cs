/*
 * Shows the user's account picture and lets the user change it. A static constructor builds the
 * picture once per process from a file path stored under the current user's registry key. If no
 * path is stored, or building the image throws, it uses a bitmap embedded in the assembly instead.
 * Each instance shows that shared image. A left click opens the user accounts page of Control
 * Panel. A right click opens a file picker; a picked image replaces the shared picture, and its
 * path is written back to the registry for later loads.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

#endregion

namespace StartMenu.Start
{
	public partial class ImageControl : UserControl
	{
	    private const string REG_ACCOUNT_PICTURE_FILE_NAME = "AccountPictureFileName";
		/// <summary>
		/// Shared by every instance. It is set by the static constructor and replaced by a
		/// successful right-click pick, so controls created after a pick show the new picture.
		/// </summary>
		private static BitmapImage _accountPicture;

		public ImageControl()
		{
			this.InitializeComponent();
			// The static constructor has already run before the first instance is built, so the
			// field is filled here.
			this.UserAccountImage.Source = _accountPicture;
		    this.DataContext = this;
		}

        static ImageControl()
        {
            var fileName = LoadAccountPictureFileName();

            // A null path (nothing stored) or an unusable one makes the Uri or bitmap step throw.
            // The empty catch then falls through to the embedded image.
            try
            {
                var picture = new BitmapImage();
                picture.BeginInit();
                picture.UriSource = new Uri(fileName);
                picture.EndInit();
                _accountPicture = picture;
                // Returning here skips the fallback, so the embedded image is used only when the
                // stored picture could not be built.
                return;
            }
            catch
            {
            }

            var current = new BitmapImage();
            current.BeginInit();
            // The pack URI is built from the executing assembly's name, so the resource path
            // res/img is resolved inside this assembly.
            current.UriSource = new Uri("pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/res/img/ikona.bmp");
            current.EndInit();
            _accountPicture = current;


        }

	    private void Image_MouseUp_1(object sender, MouseButtonEventArgs e)
		{
		    switch (e.ChangedButton)
		    {
                case MouseButton.Left:
                    Win32Api.Run(@"%WINDIR%\System32\control.exe", @"UserPasswords");
                    break;
                case MouseButton.Right:
                    e.Handled = true;
                    var dialog = new OpenFileDialog {Filter = "Image files|*.jpg;*.jpeg;*.jpe;*.png;*.bmp;*.gif"};
                    var result = dialog.ShowDialog(Application.Current.MainWindow);
                    // ShowDialog returns a nullable bool; only an explicit true, meaning the user
                    // confirmed a file, goes on.
                    if (result == true && result.HasValue)
                    {
                        var fileName = dialog.FileName;
                        try
                        {
                            var picture = new BitmapImage();
                            picture.BeginInit();
                            picture.UriSource = new Uri(fileName);
                            picture.EndInit();
                            // The display and the shared field are updated before the path is
                            // saved. If building the image throws, nothing is shown and nothing is
                            // saved.
                            this.UserAccountImage.Source = picture;
                            _accountPicture = picture;
                            SaveAccountPictureFileName(fileName);
                        }
                        catch
                        {
                        }
                    }

                    break;
                default:
                    // Other buttons return without marking the event handled, so it keeps routing.
                    return;
		    }
			e.Handled = true;
		}

        private static string LoadAccountPictureFileName()
        {
            string fileName = null;
            try
            {
                using (var rootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                {
                    // The subkey is opened writable; when it does not exist the result is null and
                    // the method returns null.
                    using (var regKey = rootKey.OpenSubKey(@"Software\TALDERIA\StartW8", true))
                    {
                        if (regKey != null)
                        {
                            fileName = (string)regKey.GetValue(REG_ACCOUNT_PICTURE_FILE_NAME);
                        }
                    }
                }
            }
            catch
            {
            }
            // Null when the key or value is absent or reading threw; the static constructor then
            // uses the embedded image.
            return fileName;
        }

        private static void SaveAccountPictureFileName(string fileName)
        {
            try
            {
                using (var rootKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default))
                {
                    // The key comes from the settings helper; the null check and the empty catch
                    // mean a failed save is ignored and only the in-memory picture changes.
                    using (var regKey = SettingDialog.SettingManager.GetOrCreatRegisterKey(rootKey, @"Software\TALDERIA\StartW8"))
                    {
                        if (regKey != null)
                        {
                            regKey.SetValue(REG_ACCOUNT_PICTURE_FILE_NAME, fileName, RegistryValueKind.String);
                        }
                    }
                }
            }
            catch
            {
            }
        }
	}
}
