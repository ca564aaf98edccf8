/*
 * Binding converter that turns a ddMMyyHHmm string into uppercase display text. Under the
 * ExpiredTime license it shows only the weekday and day plus a morning or afternoon label.
 * Otherwise it shows weekday, day, month and time.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex
{
    class ConverterDataOr : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string Tmp = "";
                if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                {
                        DateTime dt = DateTime.ParseExact(value.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture);
                        // Hours 0 to 11 count as morning, and 12 onward as afternoon, so 14:30
                        // gets the CmpLingua.Pomeriggio label.
                        if (dt.Hour < 12)
                            Tmp = dt.ToString("dddd dd") + " " + CmpLingua.Mattino;
                        else
                            Tmp = dt.ToString("dddd dd") + " " + CmpLingua.Pomeriggio;
                }
                else
                    Tmp = DateTime.ParseExact(value.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture).ToString("dddd dd MMMM HH:mm");
                return Tmp.ToUpper();
            }
            catch (Exception ex)
            {
            }
            // Returned when the value is null or does not parse.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
