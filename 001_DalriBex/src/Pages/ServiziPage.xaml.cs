/*
 * Shows a popup list of services with photos, lets the user pick one or view its details, and
 * marks which services would earn a loyalty reward. The constructor stores the service data.
 * OnAppearing copies the given photos, keeps those with a non-blank name, builds each image URL,
 * sorts by Pos and binds the list. When the loyalty programme is enabled and active, it also
 * computes the reward flags. Tapping a service saves its ID under "UltimoServizio" and closes
 * every popup, first showing a detail popup if its description starts with an asterisk.
 */
using DalriBex.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiziPage : PopupPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Created anew in OnAppearing and completed in OnDisappearing, so PopupClosedTask exists
        /// only once the page has appeared.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;

        private List<CmpServiziFoto> _elencoServiziFoto = new List<CmpServiziFoto>();
        /// <summary>
        /// Unfiltered copy of the incoming list in its original order, from which the bound list is
        /// built.
        /// </summary>
        private List<CmpServiziFoto> _elencoServiziFotoOriginale = new List<CmpServiziFoto>();

        private CmpServiziMobile CmpServizi;
        private List<CmpServiziFoto> ElencoServiziFoto;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public Task PopupClosedTask => taskCompletionSource.Task;

        public List<CmpServiziFoto> ElencoServiziFotoOrdina
        {
            get => _elencoServiziFoto;
            set
            {
                _elencoServiziFoto = value;
                RaisePropertyChanged("ElencoServiziFotoOrdina");
            }
        }

        public List<CmpServiziFoto> ElencoServiziFotoOrdinaPosOriginale
        {
            get => _elencoServiziFotoOriginale;
            set
            {
                _elencoServiziFotoOriginale = value;
                RaisePropertyChanged("ElencoServiziFotoOrdinaPosOriginale");
            }
        }
        #region costruttori
        public ServiziPage(CmpServiziMobile cmpServizi, List<CmpServiziFoto> elencoServiziFoto)
        {
            InitializeComponent();

            try
            {

                // Background taps do not close the popup on their own; OnBackgroundClicked handles
                // them. Binding to itself lets the XAML reach the list properties.
                this.CloseWhenBackgroundIsClicked = false;
                this.BindingContext = this;

                CmpServizi = cmpServizi;
                ElencoServiziFoto = elencoServiziFoto;
            }
            catch (Exception ex) { }
        }
        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();

            try
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    this.FrameContainer.BackgroundColor = App.BackgroundColorGet();

                    foreach (CmpServiziFoto entry in ElencoServiziFoto)
                        ElencoServiziFotoOrdinaPosOriginale.Add(entry);

                    // Entries whose Nome is null, empty or only whitespace are left out of the
                    // displayed list.
                    foreach (CmpServiziFoto entry in ElencoServiziFotoOrdinaPosOriginale)
                        if(entry.Nome != null)
                            if(entry.Nome.Trim().Length>0)
                                ElencoServiziFotoOrdina.Add(entry);


                    // The file number is ID plus one, so an entry with ID 0 maps to Servizio_1.jpg
                    // in the servizi folder for the current prefix.
                    foreach (CmpServiziFoto entry in ElencoServiziFotoOrdina)
                        entry.ImgPath = App.ServerFoto + "/servizi/" + App.Prefisso + "/Servizio_" + (entry.ID + 1) + ".jpg";

                    // OrderBy builds a new list, and the setter raises the change notification
                    // before the list is bound.
                    ElencoServiziFotoOrdina = ElencoServiziFotoOrdina.OrderBy(x => x.Pos).ToList();

                    this.ServizilstView.ItemsSource = ElencoServiziFotoOrdina;

                    if (App.cmpImpFidelity.Abilitata && App.cmpImpFidelity.Attivata)
                    {
                        VerificaPremioFidelity();
                    }
                });
            }
            catch (Exception ex) { }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completing the task resumes any caller awaiting PopupClosedTask, as Servizio_Clicked
            // does for the detail popup.
            taskCompletionSource.SetResult(true);
        }

        private async void Servizio_Clicked(object sender, EventArgs e)
        {
            try
            {

                var servizio = (StackLayout)sender;
                servizio.BackgroundColor = Color.Gray;
                await Task.Delay(100);
                servizio.BackgroundColor = Color.Transparent;

                var eventArgs = (TappedEventArgs)e;
                var ser = (CmpServiziFoto)eventArgs.Parameter;

                // Only descriptions marked with a leading asterisk open the detail popup. The
                // method waits for that popup to close before it saves and closes.
                if (ser.Descrizione.StartsWith("*"))
                {
                    string Descrizione = MyConvert.ConvertiDescirizineServizio(CmpServizi, ser.Nome);
                    var richiesta = new ServiziDettagliPage(ser.Nome, Descrizione, ser.ImgPath);
                    await PopupNavigation.Instance.PushAsync(richiesta);
                    await richiesta.PopupClosedTask;
                }

                // Saves the ID of the last chosen service. Any exception above is swallowed, and
                // the popup still closes below.
                DataStore.ValoreSet("UltimoServizio", ser.ID.ToString());
            }
            catch (Exception ex) { }

            ClosePopup();
        }

        private void UpdateElencoServizi()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing ItemsSource first makes the list view rebuild its rows, because a plain
                // List raises no change notifications.
                this.ServizilstView.ItemsSource = null;
                this.ServizilstView.ItemsSource = ElencoServiziFotoOrdina;
            });
        }

        private void OnCloseButtonTapped(object sender, EventArgs e)
        {

            ClosePopup();
        }
        
        protected override bool OnBackgroundClicked()
        {
            ClosePopup();
            // Returning false leaves the closing to ClosePopup rather than to the base handling.
            return false;
        }

        private async void ClosePopup()
        {
            // Pops every popup on the stack, not just this one.
            await PopupNavigation.Instance.PopAllAsync();
        }

        private async void DettagliButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var imageSender = (Image)sender;
                var eventArgs = (TappedEventArgs)e;
                var ser = (CmpServiziFoto)eventArgs.Parameter;

                await imageSender.FadeTo(0.5, 30);
                await imageSender.FadeTo(1, 30);

                // Unlike a service tap, this opens the details for any service and neither waits
                // for them nor closes the list.
                string Descrizione = MyConvert.ConvertiDescirizineServizio(CmpServizi, ser.Nome);

                await PopupNavigation.Instance.PushAsync(new ServiziDettagliPage(ser.Nome, Descrizione, ser.ImgPath));
            }
            catch (Exception ex) { }
        }

        private void VerificaPremioFidelity()
        {
            try
            {
                // Becomes true if any booking made has a non-null Pd, which turns off the
                // double-points bonus below.
                bool presente = false;

                if (App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null)
                    foreach (var prenotazione in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                    {
                        if (prenotazione.Pd != null)
                        {
                            presente = true;
                            break;
                        }
                    }

                foreach (CmpServiziFoto entry in ElencoServiziFotoOrdina)
                {
                    entry.Premio = false;

                    // Points are based on the price after the global discount in App.Sconto.
                    double _importoPerPremio = entry.Prezzo;

                    if (App.Sconto.Length > 0)
                    {
                        if (App.Sconto.Contains("%"))
                        {
                            // The last two characters are dropped before parsing. For example, "10
                            // %" gives 10, so a price of 20 becomes 18.
                            double val = Convert.ToInt16(App.Sconto.Substring(0, App.Sconto.Length - 2));
                            _importoPerPremio = _importoPerPremio - ((_importoPerPremio * val) / 100.0);
                        }
                        else
                        {
                            // A fixed amount is parsed with Italian culture after dots are turned
                            // into commas, then subtracted from the price.
                            double val = Convert.ToDouble(App.Sconto.Substring(0, App.Sconto.Length - 2).Replace(".", ","), System.Globalization.CultureInfo.GetCultureInfo("it-IT"));
                            _importoPerPremio = _importoPerPremio - val;
                        }
                    }

                    // Rewards are evaluated only once DataPremio has passed; otherwise the entry
                    // keeps Premio false.
                    if (App.cmpImpFidelity.DataPremio < DateTime.Now)
                    {
                        foreach (CmpGiorno giorno in App.update.ElencoGiorni)
                        {
                            // The day's points are the weekday's multiplier times the discounted
                            // price, truncated to an int. For example, 0.5 times 18 gives 9.
                            int punt = (int)(App.cmpImpFidelity.FidelityValGiorno[(int)giorno.Giorno.DayOfWeek] * _importoPerPremio);

                            // Points double on flagged weekdays only when no booking carries Pd
                            // and the day is on or before DataBuster.
                            if (!presente && App.cmpImpFidelity.DataBuster >= giorno.Giorno)
                            {
                                if (App.cmpImpFidelity.FidelityX2Giorno[(int)giorno.Giorno.DayOfWeek] == true)
                                {
                                    punt = punt * 2;
                                }
                            }

                            // The first day on which these points plus the base and future points
                            // reach the threshold marks the service as a reward and stops checking
                            // further days.
                            if ((punt + App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi) >= App.cmpImpFidelity.FidelitySogliaBase)
                            {
                                entry.Premio = true;
                                break;
                            }
                        }

                    }
                }
            }
            catch (Exception ex) { }
        }
    }
}
