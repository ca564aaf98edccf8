/*
 * Binding converter for a cash amount. A double is shown with two decimals and zero is shown as an
 * empty field. Edited text comes back with commas turned into dots.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex
{
    public class ConverterValoreCassa : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double Valore = (double)value;
                if (value != null)
                {
                    if (Valore == 0)
                        return "";
                    // String.Format without a provider uses the current culture, so 3.5 may appear
                    // as 3,50 or as 3.50.
                    return String.Format("{0:0.00}", Valore);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string Valore = (string)value;
                // Empty or null text maps to 0. Other text is returned as a string with a comma
                // decimal normalized, so "3,50" comes back as "3.50".
                if (Valore == null || Valore == "")
                    return 0;
                else
                {
                    Valore = Valore.Replace(",", ".");
                    return Valore;
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
