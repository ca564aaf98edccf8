/*
 * Binding converter that maps a count to a zero-based picker index and back, so a stored 3 selects
 * index 2 and picking index 2 stores 3.
 */
using System;
using Xamarin.Forms;


namespace DalriBex
{
    public class ConvertQuantitàPicker : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int val = (int)value;
                // Zero is kept at zero so the index never becomes -1.
                if (val == 0)
                    return 0;
                return val - 1;
            }
            catch (Exception)
            {
            }
            // Reached when the value is null or not a boxed int.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return (int)value + 1;
            }
            catch (Exception)
            {
            }
            return 0;
        }
    }
}
