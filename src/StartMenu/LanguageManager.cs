/*
 * Discovers installed translations and applies one as the UI culture. The constructor searches the
 * assembly's directory and its subdirectories for satellite assemblies of a fixed file name,
 * recording each one's name, version, file and culture. LoadCulture needs MainWindow's settings
 * and language manager already set. It picks the configured language when a translation exists,
 * else keeps the current UI culture if translated, else falls back to en-US. LocTextExtension then
 * resolves XAML keys through the Resources ResourceManager, which follows that UI culture.
 */
namespace StartMenu
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Diagnostics;
    using StartMenu.SettingDialog;

    public class LanguageManager
    {
        private List<LanguageItem> _languages;

        public LanguageManager()
        {
            _languages = new List<LanguageItem>();
            try
            {
                string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(LanguageManager)).Location);
                string[] files = Directory.GetFiles(path, "StartW8Menu.resources.dll", SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    // A file that fails to load or lacks the expected strings is skipped; an
                    // unreadable directory leaves the list empty.
                    try
                    {
                        LoadSateliteAssembly(file);
                    }
                    catch {}
                }
            }
            catch {}
            
        }

        public List<LanguageItem> GetLanguages()
        {
            // Returns the internal list itself, so changes made by a caller change this manager's
            // languages.
            return _languages;
        }
        
        public bool ExistLocalization(CultureInfo language)
        {
            // Compares only two-letter language codes, so a fr-CA request matches an fr-FR
            // translation; a null culture throws.
            return _languages.Exists(x => x.CultureInfo.TwoLetterISOLanguageName == language.TwoLetterISOLanguageName);
        }

        public static void LoadCulture()
        {
            CultureInfo language = MainWindow.SettingManager.Setting.Language.CurrentValue;
            if (language != null && IsLanguageExist(language))
            {
                Thread.CurrentThread.CurrentUICulture = language;
            }
            else
            {
                if (!IsLanguageExist(Thread.CurrentThread.CurrentUICulture)) Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            }
        }

        private static bool IsLanguageExist(CultureInfo language)
        {
            return MainWindow.LanguageManager.ExistLocalization(language);
        }

        private void LoadSateliteAssembly(string fileName)
        {
            Assembly assembly = Assembly.LoadFrom(fileName);
            string[] resources = assembly.GetManifestResourceNames();
            // Only assemblies with exactly one manifest resource are used; that resource's name
            // without .resources is the base name for the ResourceManager.
            if (resources.Length == 1)
            {
                string resourceName = resources[0].Replace(".resources", string.Empty);
                ResourceManager resourceManager = new ResourceManager(resourceName, assembly);
                string name = resourceManager.GetString("_Name");
                string version = resourceManager.GetString("_Version");
                string sLanguage = resourceManager.GetString("_Language");
                // new CultureInfo throws on a null or unknown _Language value, and the
                // constructor's loop then skips the file.
                LanguageItem item = new LanguageItem(name, version, fileName, new CultureInfo(sLanguage));
                _languages.Add(item);
            }
        }
    }

    /// <summary>
    /// MarkupExtension class to get localized strings in XAML
    /// </summary>
    [ContentProperty("Path")]
    [MarkupExtensionReturnType(typeof(string))]
    public class LocTextExtension : MarkupExtension
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ConstructorArgument("key")]
        public string Path { get; set; }

        public LocTextExtension()
        {}

        public LocTextExtension(string key)
        {
            Path = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null) return this;

            var service = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (service == null) return this;

            // Only plain property targets are supported; use inside a Binding is rejected.
            if (service.TargetObject is Binding) throw new InvalidOperationException("Use as binding is not supported!");

            string message = Resources.ResourceManager.GetString(Path);
            if (message == null)
            {
                // A missing key shows a single question mark and is traced instead of failing the
                // XAML load.
                message = "?";
                Trace.WriteLine(string.Format("Error: LocText: Not found value for key='{0}'", Path));
            }

            return message;
        }
    }
}
