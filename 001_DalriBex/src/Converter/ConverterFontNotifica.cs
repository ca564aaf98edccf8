using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Date of a notification to the font of its date: bold for the notifications of today.
    /// </summary>
    public class ConverterFontNotifica : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (((DateTime)value).Date == DateTime.Now.Date)
                    return "Poppins-Bold";
            }
            catch (Exception)
            {
            }
            return "Poppins-Regular";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
