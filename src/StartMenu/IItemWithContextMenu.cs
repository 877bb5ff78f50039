/*
 * Exposes only a read-only WPF context menu, so code can reach an item's menu without referencing
 * the item's concrete type.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

using Microsoft.Win32;
using System.Windows.Automation.Peers;
using BusinessLib;

namespace StartMenu
{
  namespace Start
  {
    public interface IItemWithContextMenu // To avoid circular dependancy
    {
      ContextMenu ContextMenu { get; }
    }
  }
}
