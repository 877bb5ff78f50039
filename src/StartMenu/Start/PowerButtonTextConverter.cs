/*
 * Turns the configured power button action into its localized label from the resource strings, for
 * use in a one-way WPF binding.
 */
using System;
using System.Windows.Data;
using StartMenu.SettingDialog;

namespace StartMenu.Start
{
    [ValueConversion(typeof(EPowerState), typeof(string))]
    public class PowerButtonTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-EPowerState value makes this cast throw before the switch is reached.
            var powerButton = (EPowerState) value;
            switch (powerButton)
            {
                // None stands for logging off, matching the log-out menu handler, which calls
                // PowerFunction with None.
                case EPowerState.None:
                    return Resources.Start_PowerButton_LogOff;

                case EPowerState.Reset:
                    return Resources.Start_PowerButton_Restart;

                case EPowerState.Sleep:
                    return Resources.Start_PowerButton_Sleep;

                case EPowerState.Hibernate:
                    return Resources.Start_PowerButton_Hibernate;

                case EPowerState.TurnOff:
                    return Resources.Start_PowerButton_TurnOff;

                case EPowerState.SwitchUser:
                    return Resources.Start_PowerButton_SwitchUser;

                case EPowerState.Lock:
                    return Resources.Start_PowerButton_Lock;
            }

            // Any enum value without a case above ends up here.
            throw new InvalidOperationException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
