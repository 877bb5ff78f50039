using System;

// NB: Do not change values!
namespace StartMenu
{
  namespace SettingDialog
  {
    /// <summary>
    /// LogOut and None are both 0, so a LogOut test with HasFlag is always true.
    /// </summary>
    [Flags]
    public enum EPowerState : uint
    {
      None = 0x00000000,
      LogOut = 0,
      Hibernate = 0x80000000,
      Lock = 0x40000000,
      Sleep = 0x10000000, // Réservé à Windows 8
      SwitchUser = 0x20000000,
      TurnOff = 0x400008, // ATTENTION: font sleep sur Windows 8
      Reset = 0x000002, // Redémarrage
      /// <summary>
      /// Covers the top four bits: Hibernate, Lock, SwitchUser and Sleep.
      /// </summary>
      ManualActionFlags = 0xF0000000, // Not available in the combotype
    }
  }
}
