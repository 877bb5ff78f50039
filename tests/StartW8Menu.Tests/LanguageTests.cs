/*
 * Checks that interface texts come from the embedded English resources, and that LanguageManager
 * finds language packs in folders beside the program assembly. Each pack is a satellite assembly
 * built on the fly with Reflection.Emit and saved to disk, holding one .resources with the name,
 * version and language entries the manager reads.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using StartMenu;
using StartMenu.SettingDialog;
using Xunit;

namespace StartW8Menu.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void TextsComeFromTheEmbeddedResx()
        {
            // Expects English texts, so the run relies on the embedded default resources rather
            // than a pack.
            Assert.Equal("Shut down", new TurnOffItem(EPowerState.TurnOff).Name);
            Assert.Equal("Documents", new AItem(ERightMenuItem.Documents, true).Text);
        }

        /// <summary>Writes a pack as a translator ships it: one .resources with _Name, _Version, _Language.</summary>
        static string WritePack(string folder, string culture, string language, int revision)
        {
            Directory.CreateDirectory(folder);
            // Each pack has its own assembly culture, as real satellites do: LoadFrom takes two
            // same-named packs of one culture for one assembly.
            var name = new AssemblyName("StartW8Menu.resources") { CultureInfo = new CultureInfo(culture) };
            // Save access is what lets assembly.Save write the DLL into the given folder.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            ModuleBuilder module = assembly.DefineDynamicModule("StartW8Menu.resources.dll", "StartW8Menu.resources.dll");
            // The resource name carries the language, as "StartMenu.Resources.de-DE.resources".
            var writer = module.DefineResource("StartMenu.Resources." + language + ".resources", "texts");
            writer.AddResource("_Name", "Pack " + language);
            writer.AddResource("_Version", "9.8." + revision);
            writer.AddResource("_Language", language);
            assembly.Save("StartW8Menu.resources.dll");
            return Path.Combine(folder, "StartW8Menu.resources.dll");
        }

        [Fact]
        public void PacksBesideTheProgramAreFoundAndUnknownCulturesSkipped()
        {
            string programFolder = Path.GetDirectoryName(typeof(LanguageManager).Assembly.Location);
            // Random folder names under the program folder keep runs apart and let the finally
            // block remove exactly these.
            string good = Path.Combine(programFolder, "sw8t-" + Guid.NewGuid().ToString("N"));
            string bad = Path.Combine(programFolder, "sw8t-" + Guid.NewGuid().ToString("N"));
            try
            {
                string goodFile = WritePack(good, "de-DE", "de-DE", 1);
                // The assembly culture is valid, but the pack's language entry names no culture,
                // and the test expects it to be left out of the list.
                string badFile = WritePack(bad, "fr-FR", "no-such-culture", 2);

                var languages = new LanguageManager().GetLanguages();

                // Matches by full file path, so other packs installed beside the program do not
                // disturb the check.
                LanguageItem item = Assert.Single(languages, x => x.FileName == goodFile);
                Assert.Equal("de-DE", item.CultureInfo.Name);
                Assert.Equal("Pack de-DE", item.Name);
                Assert.Equal("9.8.1", item.Version);
                Assert.DoesNotContain(languages, x => x.FileName == badFile);
            }
            finally
            {
                if (Directory.Exists(good)) Directory.Delete(good, true);
                if (Directory.Exists(bad)) Directory.Delete(bad, true);
            }
        }
    }
}
