using System;

namespace StartMenu.SettingDialog
{
    /// <summary>
    /// Item of Turn Off button.
    /// </summary>
    public class TurnOffItem
    {
        /// <summary>
        /// Name of this item shown on UI.
        /// </summary>
        public string Name
        {
            get
            {
                // The label is looked up on every read, so it follows the resource culture in
                // effect at that moment rather than the one at construction.
                switch (Value)
                {
                    // None is the state shown as log off.
                    case EPowerState.None:
                        return Resources.Setting_PowerButton_LogOff;

                    case EPowerState.Reset:
                        return Resources.Setting_PowerButton_Reset;

                    case EPowerState.Sleep:
                        return Resources.Setting_PowerButton_Sleep;

                    case EPowerState.Hibernate:
                        return Resources.Setting_PowerButton_Hibernate;

                    case EPowerState.TurnOff:
                        return Resources.Setting_PowerButton_TurnOff;

                    case EPowerState.SwitchUser:
                        return Resources.Setting_PowerButton_SwitchUser;

                    case EPowerState.Lock:
                        return Resources.Setting_PowerButton_Lock;

                    // Any state not listed here, including an undefined cast value, throws when
                    // the label is read, not when the item is created.
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Value of this item shown on UI.
        /// </summary>
        public EPowerState Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the TurnOffItem class.
        /// </summary>
        /// <param name="state">Value of this item.</param>
        public TurnOffItem(EPowerState state)
        {
            Value = state;
        }
    }
}
