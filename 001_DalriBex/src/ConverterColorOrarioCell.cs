/*
 * Binding converter that gives a schedule cell a two-color pair: one pair when the CmpPrenotazioni
 * passed as the converter parameter has NonPrenotabile set to true, another pair in every other
 * case.
 */
using System;
using Xamarin.Forms;

namespace DalriBex
{
    public class ConverterColorOrarioCell : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value gives null instead of a color pair.
                if (value == null)
                    return null;
                if (((CmpPrenotazioni)parameter).NonPrenotabile == true)
                    return new Xamarin.Forms.Color[2] {Xamarin.Forms.Color.FromHex("#177dba"),
                                                       Xamarin.Forms.Color.FromHex("#00609a")};
            }
            catch (Exception ex)
            {
            }
            // Also reached when the parameter is null or not a CmpPrenotazioni, because the cast
            // throws into the empty catch.
            return new Xamarin.Forms.Color[2] {Xamarin.Forms.Color.FromHex("#1e9be7"),
                                               Xamarin.Forms.Color.FromHex("#007fcc")};
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
