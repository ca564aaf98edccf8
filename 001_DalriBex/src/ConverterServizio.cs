/*
 * Binding converter that uses the bound value as an index into App.update.CmpServizi.Nome and
 * returns the service name stored there.
 */
using System;
using Xamarin.Forms;

namespace DalriBex
{
    class ConverterServizio : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return App.update.CmpServizi.Nome[(int)value];
            }
            catch (Exception)
            {
            }
            // Used when the value is not an int, the index is out of range, or the service data is
            // missing.
            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
