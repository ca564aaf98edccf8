/*
 * Binding converter that maps a favorite flag to an image file name: true gives stellina3.png,
 * while false, null or a value that is not a bool gives stellina4.png.
 */
using System;
using Xamarin.Forms;

namespace DalriBex
{
    class ConverterPreferitoImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                    return "stellina4.png";
                if((bool)value == true)
                    return "stellina3.png";
            }
            catch (Exception)
            {
            }
            return "stellina4.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the same name whatever the input is.
            return "stellina4.png";
        }
    }
}
