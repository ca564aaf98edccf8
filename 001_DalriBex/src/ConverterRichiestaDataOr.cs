/*
 * Binding converter that formats a whole CmpPrenotazioniSospese item as uppercase text. Its Or
 * value is parsed as ddMMyy and shown as weekday, day and month, followed by a localized label
 * chosen by Pe.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex
{
    class ConverterRichiestaDataOr : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                CmpPrenotazioniSospese current = (CmpPrenotazioniSospese)value;
                {
                    string tmp = DateTime.ParseExact(current.Or.ToString(), "ddMMyy", CultureInfo.CurrentCulture).ToString("dddd dd-MMMM");
                    // Pe is compared with the PeriodoSospesa values as ints, and any other number
                    // leaves the date without a label.
                    if (current.Pe == (int)PeriodoSospesa.Mattina)
                        tmp = tmp + " " + CmpLingua.Mattino;
                    else if (current.Pe == (int)PeriodoSospesa.Pomeriggio)
                        tmp = tmp + " " + CmpLingua.Pomeriggio;
                    else if (current.Pe == (int)PeriodoSospesa.TuttoIlGiorno)
                        tmp = tmp + " " + CmpLingua.Indifferente;
                    return tmp.ToUpper();
                }
            }
            catch (Exception ex)
            {
            }
            // Returned when the value is null or of another type, or when Or fails to parse.
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
