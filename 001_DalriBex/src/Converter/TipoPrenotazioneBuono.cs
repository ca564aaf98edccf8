using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Voucher to the heading of what it gives: its list of services, or its value.
    /// </summary>
    public class TipoPrenotazioneBuono : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CmpBuoniSconto buono = value as CmpBuoniSconto;
            if (buono == null)
                return "";
            if (buono.ElencoServizi != null && buono.ElencoServizi != "")
                return CmpLingua.Elenco_servizi;
            return CmpLingua.Valore;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
