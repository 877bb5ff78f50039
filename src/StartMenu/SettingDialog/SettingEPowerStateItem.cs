/*
 * Maps the power-button setting between EPowerState values and fixed text names in the key passed
 * to Load and Save. Reading and writing use the same table of names, with EPowerState.None stored
 * as "LogOut", so each of the seven listed values comes back unchanged after a write and a read.
 * Unknown names or enum values throw InvalidOperationException instead of falling back to the
 * default.
 */
using System;
using Microsoft.Win32;

namespace StartMenu.SettingDialog
{
    /// <summary>
    /// 電源按鈕設置
    /// </summary>
    public class SettingEPowerStateItem
                : AbstractSettingStructItem<EPowerState>
    {
        public SettingEPowerStateItem(string registryValueName, EPowerState defaultValue)
            : base(registryValueName, defaultValue)
        {
        }

        protected override EPowerState? GetValue(RegistryKey regKey, string valueName)
        {
            // A missing or non-string value gives null, which keeps the current value.
            var v = regKey.GetValue(valueName) as string;
            EPowerState? r = null;
            if (v != null){
                switch (v)
                {
                    case "SwitchUser":
                        r = EPowerState.SwitchUser;
                        break;
                    // "LogOut" maps to None, and SaveValue writes None back as "LogOut".
                    case "LogOut":
                        r = EPowerState.None;
                        break;
                    case "Lock":
                        r = EPowerState.Lock;
                        break;
                    case "Reset":
                        r = EPowerState.Reset;
                        break;
                    case "Sleep":
                        r = EPowerState.Sleep;
                        break;
                    case "Hibernate":
                        r = EPowerState.Hibernate;
                        break;
                    case "TurnOff":
                        r = EPowerState.TurnOff;
                        break;
                    // An unrecognised name throws, and neither Setting.Load nor
                    // SettingManager.Load catches it.
                    default:
                        throw new InvalidOperationException();
                }
            }
            return r;
        }

        protected override void SaveValue(RegistryKey regKey, string valueName, EPowerState value)
        {
            string v;
            switch (value)
            {
                case EPowerState.None:
                    v = "LogOut";
                    break;
                case EPowerState.SwitchUser:
                    v = "SwitchUser";
                    break;
                case EPowerState.Lock:
                    v = "Lock";
                    break;
                case EPowerState.Reset:
                    v = "Reset";
                    break;
                case EPowerState.Sleep:
                    v = "Sleep";
                    break;
                case EPowerState.Hibernate:
                    v = "Hibernate";
                    break;
                case EPowerState.TurnOff:
                    v = "TurnOff";
                    break;
                // Reached for a value outside the listed members, e.g. an integer cast to
                // EPowerState; nothing is written then.
                default:
                    throw new InvalidOperationException();
            }
            regKey.SetValue(valueName, v, RegistryValueKind.String);
        }
    }
}
