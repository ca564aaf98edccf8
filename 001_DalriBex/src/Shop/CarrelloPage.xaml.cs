/*
 * Shows the shop's cart in a popup, where the user can change quantities, remove single items,
 * empty the cart or confirm it as an order. The cart object comes from the shop page
 * (App.mainTabbedPage.shopPage), and each change is persisted through that page's SalvaCarrello,
 * whose string result counts as success only when it equals "OK". Callers can await
 * PopupClosedTask to learn when the popup has gone. That task is created in OnAppearing, so it can
 * only be read after the page has appeared.
 */
using Xamarin.Forms;

namespace DalriBex.Shop
{
    public partial class CarrelloPage : Rg.Plugins.Popup.Pages.PopupPage, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private CmpCarrello carrelloLocale;
        public CmpCarrello CarrelloLocale
        {
            get
            {
                return carrelloLocale;
            }
            set
            {
                carrelloLocale = value;
                // Raised through the base page's OnPropertyChanged; since the page is its own
                // BindingContext, bindings to CarrelloLocale refresh.
                OnPropertyChanged("CarrelloLocale");
            }
        }

        /// <summary>
        /// Used only when confirming the order, to send the cart and to clear the stored cart
        /// afterwards.
        /// </summary>
        private DataReader dataReader = new DataReader();


        //----chiusura popup
        private System.Threading.Tasks.TaskCompletionSource<bool> taskCompletionSource = null;

        public System.Threading.Tasks.Task PopupClosedTask
        {
            get
            {
                return taskCompletionSource.Task;
            }
        }
        //----chiusura popup

        private bool PrimoCaricamento = true;
        /// <summary>
        /// Set by a quantity change after the first load; EsciButton_Clicked saves the cart only
        /// when it is true, because removals already save on their own.
        /// </summary>
        private bool CarrelloVariato = false;

        /// <summary>
        /// Background taps are disabled, so the popup closes through the exit button, the path that
        /// saves pending quantity changes.
        /// </summary>
        public CarrelloPage()
        {
            InitializeComponent();
            BindingContext = this;

            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            CloseWhenBackgroundIsClicked = false;

            // CaricaCarrello is async void and not awaited, but everything before its first await
            // runs synchronously. A non-empty cart is therefore bound before CalcolaTotale runs.
            // An empty cart shows a notice and returns early, and the total then reads 0.00.
            CaricaCarrello();
            CalcolaTotale();

        }

        /// <summary>
        /// Takes the shop page's cart and fills each row's name and first photo URL from the shop's
        /// product list by matching ProdottoId to Id. Any exception stops the fill and is ignored,
        /// and the list stays unbound.
        /// </summary>
        private async void CaricaCarrello()
        {
            try
            {

                CarrelloLocale = App.mainTabbedPage.shopPage.Carrello;

                if (CarrelloLocale.ElencoCarrello.Count == 0)
                {
                    Pages.AvvisoPopupPage avvisoPage = new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Nessun_prodotto_nel_carrello, true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(avvisoPage, true);
                    return;
                }

                foreach (CmpCarrelloProdotto carrelloProdotto in CarrelloLocale.ElencoCarrello)
                {
                    foreach (CmpProdotto prodotto in App.mainTabbedPage.shopPage.ElencoProdotti)
                    {
                        if (prodotto.Id == carrelloProdotto.ProdottoId)
                        {
                            carrelloProdotto.NomeProdotto = prodotto.nome;
                            carrelloProdotto.UrlFoto = prodotto.UrlFoto[0];
                            // The break ends only the inner search, and the outer loop moves on to
                            // the next cart row.
                            break; //esco dal primo foreach
                        }
                    }
                }


                ElencoProdottiSelezionatiListView.ItemsSource = CarrelloLocale.ElencoCarrello;


            }
            catch (System.Exception ex)
            {
            }

        }

        /// <summary>
        /// A fresh completion source is created on each appearance, so PopupClosedTask reflects the
        /// current showing.
        /// </summary>
        protected override void OnAppearing()
        {

            base.OnAppearing();

            taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();

            //Dopo n secondi non carica più le piker, lascio
            System.Threading.Tasks.Task.Run(() =>
            {
                // After one second PrimoCaricamento goes false. SelectedIndexChanged events raised
                // while the pickers take their initial values in that first second are ignored and
                // do not mark the cart as changed.
                System.Threading.Tasks.Task.Delay(1000).Wait();
                PrimoCaricamento = false;
            });
            //Dopo n secondi non carica più le piker, lascio


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completes PopupClosedTask, so code awaiting the popup resumes once it has
            // disappeared.
            taskCompletionSource.SetResult(true);
        }

        private async void ClosePopup()
        {

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

        }

        private async void EsciButton_Clicked(object sender, System.EventArgs e)
        {
            if (CarrelloVariato)
            {
                await App.mainTabbedPage.shopPage.SalvaCarrello();
            }

            ClosePopup();
        }

        /// <summary>
        /// The tapped button's CommandParameter carries the cart row to delete. After a YES, the
        /// row is removed from the shop cart and from the local list, the badge is refreshed, the
        /// list is rebound, and the cart is saved. An error notice appears when the save does not
        /// return "OK".
        /// </summary>
        private async void EliminaButton_Clicked(object sender, System.EventArgs e)
        {

            try
            {

                ImageButton imagenButton = (ImageButton)sender;


                CmpCarrelloProdotto CarrelloProdotto = (CmpCarrelloProdotto)imagenButton.CommandParameter;
                if (CarrelloProdotto == null)
                {
                    return;
                }

                Pages.RichiestaConfermaPopupPage richiesta = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione,
                    CmpLingua.Elimina_il_prodotto_dal_carrello,
                    CmpLingua.SI,
                    CmpLingua.NO,
                    "", false, false, false, Keyboard.Default);

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;

                if (richiesta.Result == Pages._RES_CONFERMA_.SI)
                {

                    App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.Remove(CarrelloProdotto);
                    CarrelloLocale.ElencoCarrello.Remove(CarrelloProdotto);
                    App.mainTabbedPage.shopPage.BadgeUpdate();

                    //aggiorno i totali
                    ElencoProdottiSelezionatiListView.ItemsSource = null;
                    // Setting ItemsSource to null first makes the ListView re-read the same
                    // collection instance, which shows the removal.
                    ElencoProdottiSelezionatiListView.ItemsSource = CarrelloLocale.ElencoCarrello;
                    if (CarrelloLocale.ElencoCarrello.Count == 0)
                    {
                        // When the last item is removed, the popup closes after a 100 ms delay.
                        // ClosePopup is sent back to the main thread because popup navigation runs
                        // on the UI thread.
                        await System.Threading.Tasks.Task.Run(() =>
                        {
                            System.Threading.Tasks.Task.Delay(100).Wait();

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ClosePopup();
                            });
                        });
                    }
                    else
                    {
                        CalcolaTotale();
                    }

                    if (await App.mainTabbedPage.shopPage.SalvaCarrello() != "OK")
                    {
                        Pages.AvvisoPopupPage2 page = new Pages.AvvisoPopupPage2(CmpLingua.Attenzione, CmpLingua.ERRORE_ELIMINAZIONE);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                    }

                }

            }
            catch (System.Exception ex)
            {
            }

        }

        /// <summary>
        /// Sums price × quantity over the local cart. Example: one row at 3.50 with quantity 2 and
        /// one at 1.25 with quantity 1 give 8.25. The label then shows the localized "total" word,
        /// a space, App.Valuta and 8.25. The "0.00" format rounds to two decimals and follows the
        /// current culture's decimal separator.
        /// </summary>
        private void CalcolaTotale()
        {
            try
            {
                //Aggiorna il totale
                double Totale = 0;
                foreach (CmpCarrelloProdotto prodotto in CarrelloLocale.ElencoCarrello)
                {
                    Totale = Totale + (prodotto.Prezzo * prodotto.Quantità);

                }

                TotaleLabel.Text = CmpLingua.Totale + " " + App.Valuta + string.Format("{0:0.00}", Totale);
            }
            catch (System.Exception ex)
            {
            }
        }


        /// <summary>
        /// Reacts to a quantity picker change by marking the cart as changed and refreshing the
        /// badge and the total. The cart is saved only later, on exit.
        /// </summary>
        private void QuantitàCarrello_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                //Al primo caricamento passa di qui
                if (PrimoCaricamento)
                {
                    return;
                }

                // The flag is set before the row check, so a picker with no bound row still causes
                // a save on exit.
                CarrelloVariato = true;

                Picker picker = (Picker)sender;
                CmpCarrelloProdotto elemento = (CmpCarrelloProdotto)picker.BindingContext;
                if (elemento == null)
                {
                    return;
                }

                App.mainTabbedPage.shopPage.BadgeUpdate();
                CalcolaTotale();

            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// After a YES, the shop cart is cleared in memory and then saved. The badge is refreshed
        /// and a confirmation shown only when the save returns "OK"; otherwise a retry notice
        /// appears.
        /// </summary>
        private async void SvuotaCarrelloButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {

                Pages.RichiestaConfermaPopupPage richiesta = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione,
                   CmpLingua.Eliminare_i_prodotti_dal_carrello,
                   CmpLingua.SI,
                   CmpLingua.NO,
                   "", false, false, false, Keyboard.Default);

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;

                if (richiesta.Result == Pages._RES_CONFERMA_.SI)
                {
                    App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.Clear();

                    Pages.AvvisoPopupPage page;

                    if (await App.mainTabbedPage.shopPage.SalvaCarrello() == "OK")
                    {

                        App.mainTabbedPage.shopPage.BadgeUpdate();

                        page = new Pages.AvvisoPopupPage(CmpLingua.CONFERMA, CmpLingua.Il_carrello_è_stato_svuotato, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                    }
                    else
                    {
                        page = new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                    }

                }

            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// After a YES, the shop cart rows are serialized to JSON with Newtonsoft.Json and sent
        /// through dataReader.ConfermaCarrello, whose result is compared directly with "OK".
        /// </summary>
        private async void ConfermaCarrelloButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {

                Pages.RichiestaConfermaPopupPage richiesta = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione,
                   CmpLingua.Confermare_il_carrello,
                   CmpLingua.SI,
                   CmpLingua.NO,
                   "", false, false, false, Keyboard.Default);

                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;

                if (richiesta.Result == Pages._RES_CONFERMA_.SI)
                {

                    //Passa il carrello al VPS
                    string CarrelloStr = Newtonsoft.Json.JsonConvert.SerializeObject(App.mainTabbedPage.shopPage.Carrello.ElencoCarrello);

                    // On success, the stored cart is reset to an empty string and the in-memory
                    // cart is cleared before the user sees the confirmation. On failure, the cart
                    // stays as it was and a retry notice is shown.
                    if (dataReader.ConfermaCarrello(CarrelloStr) == "OK")
                    {
                        //Svuoto il carrello su shoppage
                        dataReader.CarrelloSet("");
                        App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.Clear();
                        App.mainTabbedPage.shopPage.BadgeUpdate();

                        Pages.AvvisoPopupPage page = new Pages.AvvisoPopupPage(CmpLingua.Confermato,
                            CmpLingua.Il_tuo_ordine_è_stato_ricevuto_potrai_ritirarlo_presso_il_negozio, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                        // Waiting for the confirmation popup to close means the orders view opens
                        // only after the user dismisses it.
                        await page.PopupClosedTask;


                        App.mainTabbedPage.shopPage.ApriOrdini();

                    }
                    else
                    {
                        Pages.AvvisoPopupPage page = new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                    }


                }

            }
            catch (System.Exception ex)
            {
            }

        }
    }
}
