/*
 * Chooses a ControlTemplate for a multi-binding from a wizard step value. The first bound value is
 * the step, and the next three values are the templates for the first, second and third steps.
 * Conversion works in one direction only.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace StartMenu.Setting
{
    public class SelectWizardPanelConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ControlTemplate ret = null;

            // Null is returned when the step value is missing or is not an EComponentTarget.
            if (values == null || values.Length < 1 || values[0] == null
                || !(values[0] is EComponentTarget))
            {
                return null;
            }

            EComponentTarget tg = (EComponentTarget)values[0];
            switch (tg)
            {
                case EComponentTarget.FirstStep:
                    ret = values[1] as ControlTemplate;
                    break;
                // SecondStep reads values[2]. A bound object that is not a ControlTemplate becomes
                // null through the as cast.
                case EComponentTarget.SecondStep:
                    ret = values[2] as ControlTemplate;
                    break;
                case EComponentTarget.ThirdStep:
                    ret = values[3] as ControlTemplate;
                    break;
                // Any other step value leaves the result null.
                default:
                    break;
            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
