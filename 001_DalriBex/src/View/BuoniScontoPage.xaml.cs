/*
 * Shows the discount vouchers of the selected profile and lets the user activate a new one by
 * code. Each time the page appears, BuoniGet asks DataReader for the profile's vouchers as JSON,
 * turns each voucher's ElencoServizi JSON into readable lines, binds the list and scrolls to the
 * last entry. With no vouchers it goes straight to RichiestaInserimentoBuono, a yes/no popup that
 * leads to InserisciBuono, where the user types a numeric code that DataReader tries to activate.
 * A successful activation reloads the list through BuoniGet. When the list is still empty and the
 * user declines, cancels or activation fails, the page pops itself through Esci.
 */
using DalriBex.Data;
using DalriBex.Pages;
using Newtonsoft.Json;
using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuoniScontoPage : ContentPage, INotifyPropertyChanged
    {

        /// <summary>
        /// Declare the PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Helper function used internaly to trigger the event handling
        /// </summary>
        /// <param name="propertyName">The name of the property to trigger the event for</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The null check means the event is only raised when a handler is subscribed, so a
            // page with no listeners does not throw.
            if (PropertyChanged != null)
                PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts as an empty list, so ElencoBuoni is non-null before the first load; BuoniGet
        /// replaces it with whatever deserialization returns and treats null as no vouchers.
        /// </summary>
        List<CmpBuoniSconto> _elencoBuoni = new List<CmpBuoniSconto>();
        /// <summary>
        /// Elenco dei buoni sconto del profilo
        /// </summary>
        public List<CmpBuoniSconto> ElencoBuoni
        {
            get
            {
                return _elencoBuoni;
            }
            set
            {
                _elencoBuoni = value;
                RaisePropertyChanged(nameof(_elencoBuoni));
            }
        }


        List<CmpServiziBuono> cmpElencoServiziBuono = new List<CmpServiziBuono>();
        /// <summary>
        /// Elenco dei servizi e prodotti del buono
        /// </summary>
        public List<CmpServiziBuono> CmpElencoServiziBuono
        {
            get
            {
                return cmpElencoServiziBuono;
            }
            set
            {
                cmpElencoServiziBuono = value;
                RaisePropertyChanged(nameof(cmpElencoServiziBuono));
            }
        }

        /// <summary>
        /// Classe x serializzazione e deserializzazione elenco servizi e prodotti
        /// </summary>
        public class CmpServiziBuono
        {
            /// <summary>
            /// Descrizione del servizio o prodotto
            /// </summary>
            public string Servizio;

            /// <summary>
            /// Qt servizio/prodotto x generare il buono
            /// </summary>
            public int Qt;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public BuoniScontoPage()
        {
            InitializeComponent();

            // The page is its own binding context, so XAML bindings resolve against the properties
            // declared here.
            BindingContext = this;
        }

        /// <summary>
        /// main entry
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loading on every appearance means the list is refetched whenever the user comes back
            // to this page.
            BuoniGet();
        }

        /// <summary>
        /// main out
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// lettura dati buoni dal DB
        /// </summary>
        void BuoniGet()
        {
            try
            {
                // The list is detached first, so if any later step throws into the empty catch,
                // the view stays empty instead of showing the previous vouchers.
                BuonilstView.ItemsSource = null;

                DataReader data = new DataReader();

                // The selected profile's username is the key sent to the service, and the reply is
                // expected to be a JSON array of CmpBuoniSconto.
                ElencoBuoni = JsonConvert.DeserializeObject<List<CmpBuoniSconto>>(data.BuoniScontoGet(App.dataStore.ProfiloSelezionato.Username));
                if (ElencoBuoni != null && ElencoBuoni.Count > 0)
                {
                    foreach (CmpBuoniSconto item in ElencoBuoni)
                    {
                        // ElencoServizi arrives as JSON and is overwritten in place with display
                        // text. A null or empty value is left as an empty string, and each later
                        // reload deserializes fresh data, so the text is never parsed twice.
                        List<CmpServiziBuono> elencoServizi = string.IsNullOrEmpty(item.ElencoServizi) ? null : JsonConvert.DeserializeObject<List<CmpServiziBuono>>(item.ElencoServizi);
                        if (elencoServizi != null && elencoServizi.Count > 0)
                        {
                            string testoServizi = "";
                            foreach (CmpServiziBuono servizioBuono in elencoServizi)
                            {
                                // The CRLF goes only between entries, so the text has no leading
                                // or trailing line break.
                                if (testoServizi.Length > 0)
                                {
                                    testoServizi += "\r\n";
                                }
                                // The quantity is padded to two digits: Qt 3 with Servizio
                                // "Taglio" gives "N. 03 Taglio", while Qt 12 gives "N. 12" and Qt
                                // 100 stays "N. 100".
                                testoServizi += "N. " + servizioBuono.Qt.ToString().PadLeft(2, '0') + " " + servizioBuono.Servizio;
                            }
                            item.ElencoServizi = testoServizi;
                        }
                        else
                        {
                            item.ElencoServizi = "";
                        }
                    }
                    BuonilstView.ItemsSource = ElencoBuoni;
                    // Last() cannot throw here because the enclosing check guarantees at least one
                    // voucher.
                    BuonilstView.ScrollTo(ElencoBuoni.Last(), ScrollToPosition.MakeVisible, true);
                    // Once vouchers are listed, the badge text on the menuAltroPage tab of the
                    // main tabbed page is set to empty.
                    TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, "");
                }
                else
                {
                    // With no vouchers, the user is asked about a received voucher instead of
                    // being shown an empty list.
                    RichiestaInserimentoBuono();
                }

            }
            catch (Exception) { }
        }

        /// <summary>
        /// torna ad altro page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EsciTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Esci();
        }

        /// <summary>
        /// Esce senza chiedere nulla
        /// </summary>
        async void Esci()
        {
            try
            {
                // The pop uses the application's main page navigation stack, not this page's own
                // Navigation property.
                await Application.Current.MainPage.Navigation.PopAsync();

            }
            catch (Exception) { }
        }

        /// <summary>
        /// inserisce manualmente il codice del buono
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InserisciButton_Clicked(object sender, EventArgs e)
        {
            RichiestaInserimentoBuono();
        }

        /// <summary>
        /// chiede se inserisco il buono
        /// </summary>
        async void RichiestaInserimentoBuono()
        {
            try
            {
                RichiestaConfermaPopupPage richiesta;

                richiesta = new RichiestaConfermaPopupPage(CmpLingua.HAI_RICEVUTO_UN_BUONO, "", CmpLingua.SI, CmpLingua.NO, "", false, true, false, Keyboard.Default);
                await PopupNavigation.Instance.PushAsync(richiesta);

                // PushAsync completes once the popup is shown; awaiting PopupClosedTask waits for
                // the user's answer before Result is read.
                await richiesta.PopupClosedTask;

                if (richiesta.Result == _RES_CONFERMA_.SI)
                {
                    InserisciBuono();
                }
                else
                {
                    // Declining closes the page only when there are no vouchers to show; with
                    // vouchers the user stays on the list.
                    if (ElencoBuoni == null || ElencoBuoni.Count == 0)
                    {
                        Esci();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// x attivazione buono manualmente
        /// </summary>
        async void InserisciBuono()
        {
            try
            {
                RichiestaConfermaPopupPage richiesta;

                // The popup asks for the voucher code with a numeric keyboard, and the typed text
                // is later read from CampoEntryResult.
                richiesta = new RichiestaConfermaPopupPage(CmpLingua.ATTIVAZIONE_BUONO, CmpLingua.Inserisci_il_codice_del_buono_ricevuto, CmpLingua.OK, CmpLingua.ANNULLA, "", true, true, false, Keyboard.Numeric);
                await PopupNavigation.Instance.PushAsync(richiesta);

                await richiesta.PopupClosedTask;

                if (richiesta.Result == _RES_CONFERMA_.SI)
                {

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string risposta = richiesta.CampoEntryResult;

                        DataReader data = new DataReader();
                        // The service reply is compared with the literal "OK"; any other string is
                        // shown to the user as the warning text.
                        string risultato = data.BuonoScontoAttiva(App.dataStore.ProfiloSelezionato.Username, risposta);
                        if (risultato == "OK")
                        {
                            // The notice popup is pushed without awaiting, and BuoniGet then
                            // reloads the list so the activated voucher appears.
                            PopupNavigation.Instance.PushAsync(new DalriBex.Pages.AvvisoPopupPage(CmpLingua.Avviso, CmpLingua.Il_tuo_buono_è_stato_attivato));
                            BuoniGet();
                        }
                        else
                        {
                            PopupNavigation.Instance.PushAsync(new DalriBex.Pages.AvvisoPopupPage(CmpLingua.Attenzione, risultato));
                            // A failed activation closes the page only when there are still no
                            // vouchers to display.
                            if (ElencoBuoni == null || ElencoBuoni.Count == 0)
                            {
                                Esci();
                            }
                        }
                    }
                    );
                }
                else
                {
                    // Cancelling the code entry follows the same rule as declining the first
                    // prompt: with an empty list the page closes.
                    if (ElencoBuoni == null || ElencoBuoni.Count == 0)
                    {
                        Esci();
                    }
                }
            }
            catch (Exception) { }
        }

    }
}
