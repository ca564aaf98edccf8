using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace DalriBex.Render
{
    /// <summary>
    /// Slot column of the Android schedule: its rows are built from Items, each an OrarioViewCell
    /// showing the slot's time (or Libero for a single-service day, or morning/afternoon under the
    /// ExpiredTime licence). A slot too short for the selected service (Nascosto) gets no row;
    /// one that is only not bookable is drawn greyed. ServizioUnico must be set before Items.
    /// </summary>
    public class NativeListView : ListView
    {
        public int ServizioUnico { get; set; }

        List<CmpPrenotazioni> items;
        public List<CmpPrenotazioni> Items
        {
            get { return items; }
            set
            {
                items = value;
                if (items != null)
                {
                    foreach (CmpPrenotazioni item in items)
                    {
                        try
                        {
                            if (ServizioUnico != 0)
                            {
                                item.OrarioStr = CmpLingua.Libero;
                            }
                            else if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                            {
                                if (DateTime.ParseExact(item.Or.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture).Hour < 12)
                                    item.OrarioStr = CmpLingua.Mattin;
                                else
                                    item.OrarioStr = CmpLingua.Pomerig;
                            }
                            else
                            {
                                item.OrarioStr = DateTime.ParseExact(item.Or.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture).ToString("HH:mm");
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                int servizioUnico = ServizioUnico;
                ItemsSource = null;
                ItemTemplate = new DataTemplate(() =>
                {
                    return new OrarioViewCell(0, servizioUnico);
                });
                ItemsSource = items?.FindAll(x => !x.Nascosto);
            }
        }
    }
}
