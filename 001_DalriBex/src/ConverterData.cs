/*
 * Binding converter that parses the bound text as ddMMyyHHmm into a DateTime using the current
 * culture; null or badly formed text throws, since nothing catches it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex
{
    public class ConverterData : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DateTime.ParseExact(value.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
