using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Selected flag of an account to the thickness of its border.
    /// </summary>
    public class ConvertBorderThickness : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if ((bool)value)
                    return 3.0;
            }
            catch (Exception)
            {
            }
            return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
