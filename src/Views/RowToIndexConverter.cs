using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZoneController.Views
{
    /// <summary>
    /// Converts any row in Data Grid to a row index value
    /// </summary>
    public class RowToIndexConverter : MarkupExtension, IValueConverter
    {    
        /// <summary>
        /// One shared instance serves every XAML use; the converter keeps no per-use state.
        /// </summary>
        private static RowToIndexConverter converter;

        /// <summary>
        /// Converts the specified object to another object using the specified converter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {    
            // Only a DataGridRow yields an index; GetIndex is zero-based, so the first row shows
            // 0.
            if(value is DataGridRow row)
            {
                return row.GetIndex();
            }    
            // Non-row values give an empty string rather than null.
            return "";
        }

        /// <summary>
        /// Converts the specified object from another object using the specified converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {   
            // One-way only; binding back to the source is unsupported.
            throw new NotSupportedException();    
        }

        /// <summary>
        /// Provides a converter.
        /// </summary>   
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Created on first markup use, then reused.
            if (converter == null)
            {
                converter = new RowToIndexConverter();
            }
            return converter;
        }
    }
}
