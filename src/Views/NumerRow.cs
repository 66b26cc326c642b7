/*
 * Supplies one-based row numbers for DataGrid row headers as a multi-value converter; only the
 * first bound value, the row itself, is read, and converting back is refused.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.EntityFrameworkCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZoneController.Views
{
    // https://stackoverflow.com/questions/20982190/item-number-in-datagrid-row-header
    // https://stackoverflow.com/questions/36145724/wpf-4-convert-binding-is-called-twice-for-each-datagrid-columns
    public class NumerRow : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = values[0] as DataGridRow;
            // No row, or the new-item placeholder row, which carries this internal type; null
            // leaves its header blank.
            if (item == null || item.DataContext?.GetType().FullName == "MS.Internal.NamedObject")
                return null;
            // GetIndex is zero-based, so the row at index 0 shows "1" and index 4 shows "5".
            return (item.GetIndex() + 1).ToString();
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any binding that tries to push a header value back to its sources gets this
            // exception.
            throw new NotSupportedException();
        }
    }
}
