using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Converter
{
    /// <summary>
    /// Voucher to visibility: true when it lists services or has a value.
    /// </summary>
    public class TipoPrenotazioneBuonoVisibile : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CmpBuoniSconto buono = value as CmpBuoniSconto;
            if (buono == null)
                return false;
            return (buono.ElencoServizi != null && buono.ElencoServizi != "") || buono.Valore != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
