using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Day of a waiting-list request (Or as ddMMyy) to its text, e.g. LUNEDÌ 05-MARZO.
    /// </summary>
    public class ConverterGiornoOr : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return DateTime.ParseExact(value.ToString(), "ddMMyy", CultureInfo.CurrentCulture).ToString("dddd dd-MMMM").ToUpper();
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
