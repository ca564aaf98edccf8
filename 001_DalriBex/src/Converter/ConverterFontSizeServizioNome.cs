using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Name of a service to its font size: the longer the name, the smaller the text.
    /// </summary>
    public class ConverterFontSizeServizioNome : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FontSizeGet(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static double FontSizeGet(string nome)
        {
            int lunghezza = nome == null ? 0 : nome.Length;
            if (lunghezza > 30)
                return 13;
            if (lunghezza > 20)
                return 15;
            return 18;
        }
    }
}
