using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Service index (CmpPrenotazioni.Ti) to the font size of its name, as ConverterFontSizeServizioNome.
    /// </summary>
    public class ConverterFontSizeServizio : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return ConverterFontSizeServizioNome.FontSizeGet(App.update.CmpServizi.Nome[(int)value]);
            }
            catch (Exception)
            {
            }
            return ConverterFontSizeServizioNome.FontSizeGet("");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
