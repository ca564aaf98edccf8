using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Globalization;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using DalriBex.Pages;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace DalriBex.View {
    public partial class PrenotazioniPage : Xamarin.Forms.ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// The method is async void, so callers cannot await it. A failure of the payment flow shows
        /// the retry message; the outer catch swallows the rest silently.
        /// </summary>
        public async void SaldaPendenza(CmpPrenotazioni prenotazione)
        {
            var res = "";

            await Task.Run(async () =>
            {
                await Task.Delay(100);
                // The dialogs, the popups and the collection bound to the list must be touched on
                // the UI thread, so the whole flow is marshalled back to it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        IUserDialogs dialog = UserDialogs.Instance;
                        dialog.ShowLoading("Attendere", MaskType.Black);

                        IProgressDialog busy = dialog.Loading("Attendere...", show: true);

                        try
                        {
                            await Task.Delay(100);

                            // Or holds the booking's date and time as "ddMMyyHHmm", for example
                            // "0503241430" for 14:30 on 5 March 2024. A value in any other shape
                            // makes ParseExact throw, and the catch below shows the retry message.
                            DateTime dt = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);

                            // FindLast returns null when no service matches Ti. Reading Nome then
                            // throws, so no payment is attempted and the retry message shows.
                            string NomeAttivita = (App.update.ElencoServiziFoto.FindLast(x => x.ID == prenotazione.Ti)).Nome;
                            NomeAttivita = NomeAttivita.Replace("/", "-");

                            DalriBex.DataReader Dati = new DalriBex.DataReader();

                            res = Dati.SaldaPagamento(App.StripeClienteId, App.StripeAccountId, App.Currency, prenotazione.Or, prenotazione.Pa, prenotazione.Pgt.ToString(), prenotazione.Pge.ToString(), App.Fee, NomeAttivita, prenotazione.Pgm);
                            dialog.HideLoading();
                            if (res == "OK")
                            {
                                var NuovoPageAlert = new AvvisoPopupPage(CmpLingua.Confermato, CmpLingua.Pagamento_effettuato);
                                await PopupNavigation.Instance.PushAsync(NuovoPageAlert);

                                prenotazione.PgeLocal = "";
                                prenotazione.SaldaPagamentoVisibile = false;
                                prenotazione.InAttesaSaldo24OrePrima = false;
                                prenotazione.Pge = prenotazione.Pgt;

                                // Removing the booking and inserting it again at the same index
                                // makes the list raise change notifications, so the row redraws
                                // with the updated fields. IndexOf must run before Remove, or the
                                // position is lost.
                                int Index = ElencoPrenotazioniEffettuateLocal.IndexOf(prenotazione);
                                ElencoPrenotazioniEffettuateLocal.Remove(prenotazione);
                                ElencoPrenotazioniEffettuateLocal.Insert(Index, prenotazione);
                            }
                            else
                            {
                                // An empty result still gets a readable error message, so the
                                // customer is never shown a blank alert.
                                if (res.Length == 0)
                                    res = CmpLingua.Errore_prego_riprovare;

                                var NuovoPageAlert = new AvvisoPopupPage(CmpLingua.Attenzione, res);
                                await PopupNavigation.Instance.PushAsync(NuovoPageAlert);
                            }

                        }
                        catch (Exception)
                        {
                            await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare));
                        }
                        finally
                        {
                            busy?.Dispose();
                            busy = null;
                            dialog.HideLoading();
                        }

                        await Task.Run(() => { dialog.HideLoading(); });
                    }
                    catch (Exception) { }
                });
            });
        }

    }
}
