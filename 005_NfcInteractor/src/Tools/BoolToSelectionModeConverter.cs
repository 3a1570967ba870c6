/*
 * Converts a boolean binding value to a SelectionMode: true gives Multiple and false gives Single.
 * Any other value or target type yields null. ConvertBack always throws NotSupportedException, so
 * the converter works in one direction only.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace NfcInteractor.Tools
{
    public class BoolToSelectionModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && targetType == typeof(SelectionMode))
            {
                var isEnabled = (bool)value;
                return isEnabled ? SelectionMode.Multiple : SelectionMode.Single;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
