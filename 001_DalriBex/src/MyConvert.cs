/*
 * Static helpers that turn stored codes into display values and image URLs, returning a fallback
 * instead of throwing. A date string becomes a DateTime, and a service index becomes a name or a
 * description. An account, operator or service identifier becomes a path under App.ServerFoto and
 * App.Prefisso.
 */
using DalriBex.Data;
using System;
using System.Globalization;

namespace DalriBex
{
    public class MyConvert
    {
        public static DateTime ConvertiData(object dataString)
        {
            DateTime Data = DateTime.MinValue;
            try
            {
                if (dataString != null)
                {
                    // The length selects the format: 10 characters are read as ddMMyyHHmm and any
                    // other length as ddMMyy. Null input or a failed parse leaves
                    // DateTime.MinValue.
                    if (dataString.ToString().Length == 10)
                        Data = DateTime.ParseExact(dataString.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture);
                    else
                        Data = DateTime.ParseExact(dataString.ToString(), "ddMMyy", CultureInfo.CurrentCulture);
                }
            }
            catch (Exception)
            {
            }
            return Data;
        }

        public static string ConvertiServizio(int servizio)
        {
            try
            {
                return App.update.CmpServizi.Nome[servizio];
            }
            catch (Exception)
            {
            }
            // Returned for an out-of-range index or missing service data.
            return DalriBex.CmpLingua.Servizio_non_selezionato;
        }
        public static string ConvertiNomeAccountToFotoPath(string NomeAccount)
        {
            try
            {
                // An account's photo is its name with _1.jpg appended, in the account folder for
                // the current prefix.
                return App.ServerFoto + "/account/" + App.Prefisso + "/" + NomeAccount + "_1.jpg";
            }
            catch (Exception)
            {
            }
            return "";
        }
        public static string ConvertiNomeOperatoreToFotoPath(string NomeOperatore)
        {
            try
            {
                return App.ServerFoto + "/operatori/" + App.Prefisso + "/" + NomeOperatore + ".jpg";
            }
            catch (Exception)
            {
            }
            return "";
        }
        public static string ConvertiIdServizioToFotoPath(int Servizio)
        {
            try
            {
                // Service ids start at zero but file numbers start at one, so id 0 maps to
                // Servizio_1.jpg.
                return App.ServerFoto + "/servizi/" + App.Prefisso + "/Servizio_" + (Servizio + 1).ToString() + ".jpg";
            }
            catch (Exception)
            {
            }
            return "";
        }
        public static string ConvertiDescirizineServizio(CmpServiziMobile cmpServizi, string NomeServizio)
        {
            try
            {
                // Scans at most the first 50 names and returns the description at the first exact
                // match. A shorter array throws at its end, and the method then returns the
                // fallback text.
                for (int i = 0; i < 50; i++)
                {
                    if (cmpServizi.Nome[i] == NomeServizio)
                        return cmpServizi.Descrizione[i];
                }
            }
            catch (Exception)
            {
            }
            return DalriBex.CmpLingua.Descrizione_non_disponibile;
        }
    }
}
