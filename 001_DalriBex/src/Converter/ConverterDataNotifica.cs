using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Date of a notification to its text, e.g. LUNEDÌ 05 MARZO 14:30.
    /// </summary>
    public class ConverterDataNotifica : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return ((DateTime)value).ToString("dddd dd MMMM HH:mm").ToUpper();
            }
            catch (Exception)
            {
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
