/*
 * Adapts selection collections between a list control and collections of NfcRecordItemSelectModel
 * in data bindings. Convert returns null for null input and has two branches, each chosen by an
 * exact runtime-type match of the value plus a specific target type; both branches return a new
 * List. Every other value passes through unchanged. ConvertBack builds a new
 * ObservableCollection<NfcRecordItemSelectModel> from an ObservableCollection<object> and drops
 * elements of other types. Because the checks use exact GetType equality rather than
 * assignability, derived collection types fall through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using NfcInteractor.Composer;

namespace NfcInteractor.Tools
{
    public class SelectedItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value.GetType() == typeof(IList<object>) && targetType == typeof(ObservableCollection<NfcRecordItemSelectModel>))
            {
                var objects = value as IList<object>;
                if (objects != null)
                {
                    // Each element is cast directly, so an element that is not an
                    // NfcRecordItemSelectModel throws InvalidCastException here.
                    return objects.Select(o => (NfcRecordItemSelectModel) o).ToList();
                }
            }

            if (value.GetType() == typeof(ObservableCollection<NfcRecordItemSelectModel>) && targetType == typeof(System.Collections.IList))
            {
                var objects = value as ObservableCollection<NfcRecordItemSelectModel>;
                if (objects != null)
                {
                    // The items are copied into a new List, so the target does not receive the
                    // source collection instance itself.
                    return objects.Select(o => o).ToList();
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.GetType() == typeof(ObservableCollection<object>) && targetType == typeof(ObservableCollection<NfcRecordItemSelectModel>))
            {
                var objects = value as ObservableCollection<object>;
                if (objects != null)
                {
                    var selection = new ObservableCollection<NfcRecordItemSelectModel>();
                    foreach (var o in objects)
                    {
                        // Elements of any other type are skipped without an error, so the result
                        // can be shorter than the input.
                        if (o is NfcRecordItemSelectModel)
                        {
                            selection.Add(o as NfcRecordItemSelectModel);
                        }
                    }
                    return selection;
                }
            }
            return value;
        }
    }
}
