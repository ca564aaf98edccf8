/*
 * Displays the user's bookings on a tab page and keeps its state in step with data supplied from
 * outside. Other code assigns ElencoPrenotazioniEffettuate and then calls VerificaLayout.
 * VerificaLayout, on the main thread, formats each booking's time, amounts, payment flags, notes
 * and loyalty markers, then syncs the results into ElencoPrenotazioniEffettuateLocal, whose count
 * drives visibility. It also toggles the empty-list message, sets the tab badge and may switch to
 * this tab through MostraPrenotazionePresente. OnAppearing separately refreshes the referral
 * reward banner and the selected additional licence from App and DataStore.
 */
using DalriBex.Data;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioniPage : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Set once the loyalty reward image has been placed on a booking during a VerificaLayout
        /// pass, so at most one booking per pass gets it; reset at the start of each pass.
        /// </summary>
        private bool PremioMostrato;
        /// <summary>
        /// Backing store for the property below, and itself public, so assigning it directly skips
        /// the change notification. It starts null, which VerificaLayout treats as no bookings.
        /// </summary>
        public ObservableCollection<CmpPrenotazioni> elencoPrenotazioniEffettuate { get; set; }
        public ObservableCollection<CmpPrenotazioni> ElencoPrenotazioniEffettuate
        {
            get
            {

                return elencoPrenotazioniEffettuate;

            }
            set
            {
                elencoPrenotazioniEffettuate = value;
                OnPropertyChanged(nameof(ElencoPrenotazioniEffettuate));
            }
        }
        /// <summary>
        /// Starts as an empty collection, so the count comparison in VerificaLayout works on the
        /// first call. VerificaLayout clears and refills it in place rather than replacing it.
        /// </summary>
        public ObservableCollection<CmpPrenotazioni> elencoPrenotazioniEffettuateLocal { get; set; } = new ObservableCollection<CmpPrenotazioni>();
        public ObservableCollection<CmpPrenotazioni> ElencoPrenotazioniEffettuateLocal
        {
            get
            {

                return elencoPrenotazioniEffettuateLocal;

            }
            set
            {
                elencoPrenotazioniEffettuateLocal = value;
                OnPropertyChanged(nameof(ElencoPrenotazioniEffettuateLocal));
            }
        }
        public PrenotazioniPage()
        {
            InitializeComponent();

            // The page is its own binding source, so XAML bindings resolve against these
            // properties and the notifications they raise.
            BindingContext = this;

            // Starts in the empty state, with the list hidden and the message shown, until
            // VerificaLayout finds bookings.
            Device.BeginInvokeOnMainThread(() =>
            {
                PrenotazioniStackLayout.IsVisible = false;
                MessaggioNessunaPrenotazione.IsVisible = true;
            });

        }
        /// <summary>
        /// Runs each time the page is shown, refreshing the referral banner and the additional
        /// licence header from App state; the licence part is queued on the main thread.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // PremioPresentaAmici

            if (App.PremioPresentaAmici > 0)
            {
                // The banner appears only for a positive reward value, shown as the plain number;
                // zero or a negative value hides it.
                PremioPresentaAmiciStack.IsVisible = true;
                PremioPresentaAmiciLabel.Text = App.PremioPresentaAmici.ToString();
            }
            else
            {
                PremioPresentaAmiciStack.IsVisible = false;
            }


            // addizionali
            Device.BeginInvokeOnMainThread(() =>
            {
                if (App.LicenzeAssociate.Count > 0)
                {
                    LicenzeAggiuntiveStackLayout.IsVisible = true;
                    // The saved selection defaults to the key of the first associated licence. The
                    // loop shows the name and address of the entry whose key matches; if none
                    // matches, the labels keep the text they already had.
                    string Key = DataStore.ValoreGet("LicenzeAggiuntivaSelezionata", App.LicenzeAssociate[0].Key);
                    for (int i = 0; i < App.LicenzeAssociate.Count; i++)
                    {
                        if (App.LicenzeAssociate[i].Key == Key)
                        {
                            LicenzeAggiuntiveNomeLabel.Text = App.LicenzeAssociate[i].NomeLicenza;
                            LicenzeAggiuntiveIndirizzoLabel.Text = App.LicenzeAssociate[i].Indirizzo;
                            break;
                        }
                    }
                }
                else
                {
                    LicenzeAggiuntiveStackLayout.IsVisible = false;
                }
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        /// <summary>
        /// Hides only the empty-list message; the next VerificaLayout sets it again from the list
        /// count. Exceptions are swallowed.
        /// </summary>
        public void NascondiMessaggioPrenotazioni()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MessaggioNessunaPrenotazione.IsVisible = false;
                });
            }
            catch (Exception)
            {

            }
        }
        public void VerificaLayout()
        {
            // All work runs on the main thread because it touches controls and the bound
            // collections. Any exception, such as a booking time that does not match ddMMyyHHmm,
            // ends the pass for the remaining bookings and skips the visibility and badge updates
            // below, without surfacing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    PremioMostrato = false;
                    if (ElencoPrenotazioniEffettuate != null)
                    {
                        foreach (CmpPrenotazioni p in ElencoPrenotazioniEffettuate)
                        {
                            string TestoOrarioPrenotazioni = "";

                            // Or holds the booking time as day, month, two-digit year, hour and
                            // minute with no separators; parsing uses the current culture.
                            DateTime d = DateTime.ParseExact(p.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                            if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                            {
                                // In ExpiredTime mode only the weekday and day number are shown,
                                // plus a morning label for hours 0 to 11 and an afternoon label
                                // from 12 on. A booking at 11:59 therefore reads as morning, and
                                // one at 12:00 as afternoon.
                                if (d.Hour < 12)
                                    TestoOrarioPrenotazioni = d.ToString("dddd dd") + " " + CmpLingua.Mattino;
                                else
                                    TestoOrarioPrenotazioni = d.ToString("dddd dd") + " " + CmpLingua.Pomeriggio;
                            }
                            else
                            {
                                // Otherwise the time is added only when Sl is 0; any other Sl
                                // value shows the date with the month name but no time.
                                if (p.Sl == 0)
                                {
                                    DateTime d2 = DateTime.ParseExact(p.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                                    TestoOrarioPrenotazioni = d2.ToString("dddd dd MMMM HH:mm");
                                }
                                else
                                {
                                    DateTime d2 = DateTime.ParseExact(p.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                                    TestoOrarioPrenotazioni = d2.ToString("dddd dd MMMM");
                                }
                            }
                            // The weekday and month names come from the current culture and are
                            // then upper-cased.
                            p.OrarioStr = TestoOrarioPrenotazioni.ToUpper();

                            // Amounts are stored in hundredths, so a Pgt of 2500 becomes the
                            // currency prefix followed by 25.00, with the decimal separator of the
                            // current culture.
                            if (p.Pgt != null)
                                p.PgtLocal = App.Valuta + string.Format("{0:0.00}", (double)p.Pgt / 100);

                            if (p.Pgs == (int)PagamentoStato_.AccontoAttesaSaldo24OrePrima || p.Pgs == (int)PagamentoStato_.AttesaSaldo24OrePrima)
                            {
                                p.InAttesaSaldo24OrePrima = true;
                            }
                            else
                            {
                                p.InAttesaSaldo24OrePrima = false;
                            }
                            // DayOfWeek gives 0 for Sunday through 6 for Saturday, so
                            // App.MetodoPag is indexed by the booking's weekday and needs seven
                            // entries.
                            int i = ((int)DateTime.ParseExact(p.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture).DayOfWeek);
                            p.SaldaPagamentoVisibile = false;
                            // When less than the total has been paid, the paid and outstanding
                            // amounts are shown. The pay button stays hidden only if that
                            // weekday's method is ObbligaParziale. Example: Pgt 5000 and Pge 2000
                            // give a paid label of 20.00 and a completion label of 30.00.
                            if (p.Pge < p.Pgt)
                            {
                                if (App.MetodoPag[i] != MetodoPagamento_.ObbligaParziale)
                                {
                                    p.SaldaPagamentoVisibile = true;
                                }
                                p.PgeLocal = App.Valuta + string.Format("{0:0.00}", (double)p.Pge / 100);
                                p.SaldoLabel = CmpLingua.COMPLETA_PAGAMENTO + " " + App.Valuta + string.Format("{0:0.00}", (double)(p.Pgt - p.Pge) / 100);
                            }
                            if (p.Prm != null)
                            {
                                p.PrmVal = App.Valuta + string.Format("{0:0.00}", (p.Prm / (double)100));
                                p.PrmVisibile = true;

                            }

                            p.PagamentoRifiutato = false;
                            // A Pgs of 6 overrides the flags above: the booking is marked refused
                            // and the pay button is hidden. If the total was recorded as fully
                            // paid, Pge is zeroed on the item so the whole total shows as
                            // outstanding; Pgt 2000 and Pge 2000 give a completion label of 20.00
                            // and the button shown again.
                            if (p.Pgs == 6)
                            {
                                p.SaldaPagamentoVisibile = false;
                                p.PagamentoRifiutato = true;
                                if (p.Pgt == p.Pge)
                                {
                                    p.SaldaPagamentoVisibile = true;
                                    p.Pge = 0;
                                    p.PgeLocal = App.Valuta + string.Format("{0:0.00}", (double)p.Pge / 100);
                                    p.SaldoLabel = CmpLingua.COMPLETA_PAGAMENTO + " " + App.Valuta + string.Format("{0:0.00}", (double)(p.Pgt - p.Pge) / 100);
                                }
                            }

                            // ExpiredTime bookings keep structured details as JSON in Nt. They are
                            // unpacked into the item's editable fields, the structured panel is
                            // shown and the plain note is hidden.
                            if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                            {
                                // With no notes, or empty ones, the fields stay at the defaults of
                                // an empty CmpExpiredTime rather than null from the deserializer.
                                CmpExpiredTime expiredTime = new CmpExpiredTime();
                                if (p.Nt != null)
                                {
                                    expiredTime = JsonConvert.DeserializeObject<CmpExpiredTime>(p.Nt) ?? expiredTime;
                                }
                                p.OraRitrovoTimePicker = expiredTime.OraRitrovo;
                                p.LuogoRitrovoEntry = expiredTime.LuogoRitrovo;
                                p.OraFunzioneTimePicker = expiredTime.OraFunzione;
                                p.NomeChiesaEntry = expiredTime.NomeChiesa;
                                p.OraCimiteroTimePicker = expiredTime.OraCimitero;
                                p.NomeCimiteroEntry = expiredTime.NomeCimitero;
                                p.NomeDefuntoEntry = expiredTime.NomeDefunto;
                                p.DataNasciaDatePicker = expiredTime.DataNascita;
                                p.DataMorteDatePicker = expiredTime.DataMorte;
                                p.NotaExpiredEntry = expiredTime.Nota;
                                p.SalvaNotaSolaLettura = false;
                                p.NotaExpiredTimeVisibile = true;
                                p.NotaVisibile = false;
                            }
                            else
                            {
                                p.NotaExpiredTimeVisibile = false;
                                p.NotaVisibile = true;
                            }

                            // Only the first booking whose parsed time equals DataPremio exactly,
                            // to the minute, gets the reward image. Later matches and all other
                            // bookings fall through to the double-points image when Pd is set; an
                            // item that matches neither keeps the image state it already had.
                            if (!PremioMostrato && d == App.cmpImpFidelity.DataPremio)
                            {
                                PremioMostrato = true;
                                p.FidelityImageVisibile = true;
                                p.FidelityImageSource = "fidelityriscuotipremio.png";
                            }
                            else
                            {
                                if (p.Pd != null)
                                {
                                    p.FidelityImageVisibile = true;
                                    p.FidelityImageSource = "fidelitypuntidoppi.png";
                                }
                            }

                            // Points are shown only for a positive Pn.
                            if (p.Pn > 0)
                                p.FidelityPuntiVisibili = true;
                            else
                                p.FidelityPuntiVisibili = false;
                        }


                        // A change in count rebuilds the displayed collection from the freshly
                        // formatted items themselves and clears their one-time scroll flag. When
                        // the loyalty scheme is both enabled and active, it also asks the hours
                        // page to recheck double points and rewards.
                        if (ElencoPrenotazioniEffettuateLocal.Count != ElencoPrenotazioniEffettuate.Count)
                        {


                            ElencoPrenotazioniEffettuateLocal.Clear();
                            foreach (CmpPrenotazioni p in ElencoPrenotazioniEffettuate)
                            {
                                p.EffettuaScrollunaVolta = false;
                                ElencoPrenotazioniEffettuateLocal.Add(p);
                            }

                            if (App.cmpImpFidelity.Abilitata && App.cmpImpFidelity.Attivata)
                            {
                                App.mainTabbedPage.orariPage.VerificaPuntiDoppiePremio();
                            }

                        }
                        else
                        {
                            // With equal counts the displayed items are kept and matched by
                            // position. Only their chat notes are refreshed, and only when the
                            // note count differs, which also clears the draft note text and the
                            // scroll flag; the formatting done above on the fresh items is not
                            // copied to the kept items in this branch.
                            for (int i = 0; i < ElencoPrenotazioniEffettuate.Count; i++)
                            {
                                if (ElencoPrenotazioniEffettuateLocal[i].NoteChatInterno.Count != ElencoPrenotazioniEffettuate[i].NoteChatInterno.Count)
                                {
                                    ElencoPrenotazioniEffettuateLocal[i].NoteChatInterno.Clear();
                                    ElencoPrenotazioniEffettuateLocal[i].NotaEditorAdd = "";
                                    ElencoPrenotazioniEffettuateLocal[i].EffettuaScrollunaVolta = false;

                                    for (int k = 0; k < ElencoPrenotazioniEffettuate[i].NoteChatInterno.Count; k++)
                                    {
                                        ElencoPrenotazioniEffettuateLocal[i].NoteChatInterno.Add(ElencoPrenotazioniEffettuate[i].NoteChatInterno[k]);
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // A null source list empties the displayed one.
                        ElencoPrenotazioniEffettuateLocal?.Clear();
                    }



                    int PrenotazioniCount = 0;
                    if (ElencoPrenotazioniEffettuateLocal?.Count > 0)
                    {
                        this.PrenotazioniStackLayout.IsVisible = true;

                        PrenotazioniCount = ElencoPrenotazioniEffettuateLocal.Count;
                    }
                    else
                    {
                        this.PrenotazioniStackLayout.IsVisible = false;
                    }


                    // The badge shows the count with a plus sign, so 3 bookings give 3+, and it is
                    // cleared when there are none.
                    if (!this.PrenotazioniStackLayout.IsVisible)
                    {
                        this.MessaggioNessunaPrenotazione.IsVisible = true;
                        Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.prenotazioniPage, "");
                    }
                    else
                    {
                        this.MessaggioNessunaPrenotazione.IsVisible = false;

                        Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.prenotazioniPage, PrenotazioniCount.ToString() + "+");
                    }

                    if (ElencoPrenotazioniEffettuateLocal != null && ElencoPrenotazioniEffettuateLocal.Count > 0)
                    {
                        // The tab switch is queued back onto the main thread after a 250 ms delay,
                        // so it happens after this pass has set the layout. It repeats on every
                        // pass that finds bookings.
                        await Task.Run(async () =>
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(250);
                                MostraPrenotazionePresente();
                            });
                        });
                    }


                    await Task.Delay(1000);
                }
                catch (Exception)
                {

                }
            });

        }

        /// <summary>
        /// Switches to the bookings tab unless the AvvioMostraPrenotazioni setting holds something
        /// other than the exact string True; a missing setting counts as True. Exceptions are
        /// swallowed.
        /// </summary>
        private void MostraPrenotazionePresente()
        {
            try
            {
                if (DataStore.ValoreGet("AvvioMostraPrenotazioni", "True") == "True")
                {
                    App.mainTabbedPage.SwitchToTabElencoPrenotazioni();
                }
            }
            catch (Exception)
            {


            }
        }
    }
}
