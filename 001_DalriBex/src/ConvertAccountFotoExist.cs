/*
 * Binding converter that reports whether the bound value, read as a file path, names an existing
 * file; ConvertBack is not supported.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace DalriBex
{
    class ConvertAccountFotoExist : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value throws on ToString and lands in the empty catch, so it yields false
                // just like a missing file.
                if(File.Exists(value.ToString()))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
