/*
 * A setting restores itself from a registry key in Load and persists itself to one in Save.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;

namespace StartMenu
{
  namespace SettingDialog
  {
    public interface ISettingItem
    {
      void Load(RegistryKey key);

      void Save(RegistryKey key);
    }
  }
}
