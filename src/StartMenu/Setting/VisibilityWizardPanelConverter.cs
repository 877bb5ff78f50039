/*
 * Picks a Visibility for each wizard panel by comparing the wizard's current step with the step
 * name passed as the binding's converter parameter, so that only the matching panel is visible.
 * ConvertBack throws, so bindings using this converter work in one direction only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace StartMenu.Setting
{
    /// <summary>
    /// Convert to Visibility for wizard panel.
    /// </summary>
    [ValueConversion(typeof(EComponentTarget), typeof(Visibility))]
    public class VisibilityWizardPanelConverter : IValueConverter
    {
        /// <summary>
        /// Value conversion.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives Hidden instead of failing on the unboxing cast below.
            if (value == null) return Visibility.Hidden;

            EComponentTarget target = (EComponentTarget)value;
            // A non-string parameter becomes null here, which matches no step name, so the panel
            // stays hidden.
            String param = parameter as String;

            switch (target)
            {
                case EComponentTarget.FirstStep:
                    return param == "First" ? Visibility.Visible : Visibility.Hidden;

                case EComponentTarget.SecondStep:
                    return param == "Second" ? Visibility.Visible : Visibility.Hidden;

                case EComponentTarget.ThirdStep:
                    return param == "Third" ? Visibility.Visible : Visibility.Hidden;

                case EComponentTarget.ColorStep:
                    // ColorStep pairs with the name "Fourth": for example, ColorStep with
                    // parameter "Fourth" gives Visible, while "Color" gives Hidden.
                    return param == "Fourth" ? Visibility.Visible : Visibility.Hidden;

                default:
                    // Enum values not listed above throw rather than fall back to Hidden.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
