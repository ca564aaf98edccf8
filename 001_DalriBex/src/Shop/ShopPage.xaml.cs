/*
 * Drives a shop tab: it loads the product catalog, categories and suppliers through DataReader,
 * restores the saved cart and lets the user move between a category grid and a product grid.
 * OnAppearing compares a stored warehouse update marker with the current one and reloads the
 * catalog through MagazzinoGet only when the marker changed or no products are loaded. Tapping a
 * category fills ElencoProdottiSelezionati and switches the view. Tapping a product opens a
 * ProdottoPage popup, after which the cart badges are refreshed. Cart, orders and notices all open
 * as popups through PopupNavigation, and every handler swallows its own exceptions.
 */
using System;
using System.Collections.ObjectModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.ComponentModel;
using DalriBex.Data;
using DalriBex.Pages;

namespace DalriBex.Shop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShopPage : ContentPage, INotifyPropertyChanged
    {
        #region Variabili

        #region RaisePropertyChanged

        /// <summary>
        /// Hides the event inherited from BindableObject. It is raised only by RaisePropertyChanged.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        //-----------------------------------------------
        protected virtual void RaisePropertyChanged(string propertyName)
        //-----------------------------------------------
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Single reader used for every data call on this page: update marker, catalog, categories,
        /// suppliers, cart and orders.
        /// </summary>
        private DataReader dataReader = new DataReader();

        private ObservableCollection<CmpProdotto> elencoProdotti = new ObservableCollection<CmpProdotto>();
        //-----------------------------------------------
        public ObservableCollection<CmpProdotto> ElencoProdotti
        //-----------------------------------------------
        {
            get { return elencoProdotti; }
            set
            {
                elencoProdotti = value;
                // The inherited OnPropertyChanged is what XAML bindings listen to. It lets the
                // lists refresh when the collection reference is replaced.
                this.OnPropertyChanged("ElencoProdotti");
            }
        }

        private ObservableCollection<CmpCategoria> elencoCategorieTutte = new ObservableCollection<CmpCategoria>();
        //-----------------------------------------------
        public ObservableCollection<CmpCategoria> ElencoCategorieTutte
        //-----------------------------------------------
        {
            get { return elencoCategorieTutte; }
            set
            {
                elencoCategorieTutte = value;
                this.OnPropertyChanged("ElencoCategorieTutte");
            }
        }

        private ObservableCollection<CmpCategoria> elencoCategorie = new ObservableCollection<CmpCategoria>();
        //-----------------------------------------------
        public ObservableCollection<CmpCategoria> ElencoCategorie
        //-----------------------------------------------
        {
            get { return elencoCategorie; }
            set
            {
                elencoCategorie = value;
                this.OnPropertyChanged("ElencoCategorie");
            }
        }

        private ObservableCollection<CmpFornitori> elencoFornitori = new ObservableCollection<CmpFornitori>();
        //-----------------------------------------------
        public ObservableCollection<CmpFornitori> ElencoFornitori
        //-----------------------------------------------
        {
            get { return elencoFornitori; }
            set
            {
                elencoFornitori = value;
                this.OnPropertyChanged("ElencoFornitori");
            }
        }

        private ObservableCollection<CmpFornitori> elencoFornitoriBase = new ObservableCollection<CmpFornitori>();
        //-----------------------------------------------
        public ObservableCollection<CmpFornitori> ElencoFornitoriBase
        //-----------------------------------------------
        {
            get { return elencoFornitoriBase; }
            set
            {
                elencoFornitoriBase = value;
                this.OnPropertyChanged("ElencoFornitoriBase");
            }
        }

        private ObservableCollection<CmpProdotto> elencoProdottiSelezionati = new ObservableCollection<CmpProdotto>();
        //-----------------------------------------------
        public ObservableCollection<CmpProdotto> ElencoProdottiSelezionati
        //-----------------------------------------------
        {
            get { return elencoProdottiSelezionati; }
            set
            {
                elencoProdottiSelezionati = value;
                this.OnPropertyChanged("ElencoProdottiSelezionati");
            }
        }

        /// <summary>
        /// Public so other code can read it. OnAppearing builds it, and BadgeUpdate, SalvaCarrello
        /// and ApriCarrello all assume it is not null by the time they run.
        /// </summary>
        public CmpCarrello Carrello;

        /// <summary>
        /// Mirrors the value kept in DataStore under the same key. It is compared with the server
        /// marker to decide whether the catalog must be reloaded.
        /// </summary>
        public int LastUpdateMagazzinoOld = -1;
        #endregion

        #region Avvio iniziale
        //-----------------------------------------------
        public ShopPage()
        //-----------------------------------------------
        {
            InitializeComponent();

            // BindingContext
            BindingContext = this;
        }
        //-----------------------------------------------
        protected override async void OnAppearing()
        //-----------------------------------------------
        {
            try
            {
                // A stored value that is not numeric makes Convert throw. The outer catch then
                // skips the rest of this method, including loading the cart.
                LastUpdateMagazzinoOld = Convert.ToInt32(DataStore.ValoreGet("LastUpdateMagazzinoOld", "-1"));
                // Kept at -2 while App.InitEseguito is false, so it can never equal the default
                // -1. On a first run the catalog loads and -2 is stored. On the next appearance -2
                // matches, and the catalog reloads only if it is empty.
                int LastUpdateMagazzino = -2;

                if (App.InitEseguito)
                {
                    LastUpdateMagazzino = Convert.ToInt32(dataReader.LastUpdateMagazzinoGet());
                }
                // The Count check forces a load when the page has no catalog in memory, even if
                // the marker has not changed.
                if (LastUpdateMagazzino != LastUpdateMagazzinoOld || ElencoProdotti.Count == 0)
                {
                    LastUpdateMagazzinoOld = LastUpdateMagazzino;
                    DataStore.ValoreSet("LastUpdateMagazzinoOld", LastUpdateMagazzinoOld.ToString());
                    // MagazzinoGet is async void and is not awaited. Its only await sits in the
                    // empty-catalog branch, so in every other case the catalog, categories and
                    // suppliers are already filled when control returns here.
                    MagazzinoGet();
                }

                //----------------------
                // Carica carrello
                //----------------------
                string Valore = dataReader.CarrelloGet();
                try
                {
                    // If deserialization throws, Carrello keeps whatever it held before. If it
                    // yields null, the check below replaces it with a new empty cart.
                    Carrello = JsonConvert.DeserializeObject<CmpCarrello>(Valore);
                }
                catch (Exception)
                { }
                if (Carrello == null)
                {
                    Carrello = new CmpCarrello();
                }
                if (Carrello.ElencoCarrello.Count > 0)
                {
                    #region Carrello
                    // The notice is awaited until it closes, so the badge is set only after the
                    // user dismisses it.
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Hai_un_carrello_non_confermato, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;

                    CarrelloBadgeFrame.IsVisible = true;
                    int totale = 0;
                    foreach (CmpCarrelloProdotto item in App.mainTabbedPage.shopPage.Carrello.ElencoCarrello)
                    {
                        // The badge counts units, not cart lines. For example, lines with
                        // quantities 3 and 1 show "4+".
                        totale += item.Quantità;
                    }
                    // Badge
                    CarrelloBadgeLabel.Text = totale.ToString() + "+";
                    #endregion
                }
                else
                {
                    CarrelloBadgeFrame.IsVisible = false;
                }

                foreach (CmpCarrelloProdotto item in Carrello.ElencoCarrello)
                {
                    // A cart ProdottoId no longer in ElencoProdotti gets no photo.
                    item.UrlFoto = ElencoProdotti.Where(x => x.Id == item.ProdottoId).FirstOrDefault()?.UrlFoto[0];
                }
                // Each appearance ends on the category view, whatever view was open before.
                SelezionaPaginaProdotti(false);
            }
            catch (Exception)
            { }
        }

        //-----------------------------------------------
        async private void MagazzinoGet()
        //-----------------------------------------------
        {
            try
            {
                #region Catalogo Prodotti
                // Assigning through the property raises the change notification, so bound lists
                // pick up the new collection.
                ElencoProdotti = JsonConvert.DeserializeObject<ObservableCollection<CmpProdotto>>(
                   dataReader.ProdottiShopGet());
                // An empty catalog shows a notice, switches to the hours tab and returns early.
                // Categories and suppliers then keep whatever they held before.
                if (ElencoProdotti.Count == 0)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Il_negozio_non_ha_ancora_articoli_in_vendita, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    App.mainTabbedPage.SwitchToTabOrari();
                    return;
                }
                foreach (CmpProdotto prodotto in ElencoProdotti)
                {
                    // Four fixed photo slots are read, so IdFoto and UrlFoto must each have at
                    // least four entries. A slot with an empty id keeps its UrlFoto from the JSON.
                    // Example: product 12 with IdFoto[0] "ab" gets ServerFoto +
                    // "/Magazzino/Prodotti/" + Prefisso + "/12_1_ab.jpg".
                    if (prodotto.IdFoto[0].Length > 0)
                    {
                        prodotto.UrlFoto[0] = App.ServerFoto + "/Magazzino/Prodotti/" + App.Prefisso + "/" + prodotto.Id.ToString() + "_1_" + prodotto.IdFoto[0] + ".jpg";
                    }
                    if (prodotto.IdFoto[1].Length > 0)
                    {
                        prodotto.UrlFoto[1] = App.ServerFoto + "/Magazzino/Prodotti/" + App.Prefisso + "/" + prodotto.Id.ToString() + "_2_" + prodotto.IdFoto[1] + ".jpg";
                    }
                    if (prodotto.IdFoto[2].Length > 0)
                    {
                        prodotto.UrlFoto[2] = App.ServerFoto + "/Magazzino/Prodotti/" + App.Prefisso + "/" + prodotto.Id.ToString() + "_3_" + prodotto.IdFoto[2] + ".jpg";
                    }
                    if (prodotto.IdFoto[3].Length > 0)
                    {
                        prodotto.UrlFoto[3] = App.ServerFoto + "/Magazzino/Prodotti/" + App.Prefisso + "/" + prodotto.Id.ToString() + "_4_" + prodotto.IdFoto[3] + ".jpg";
                    }
                    // A stock of zero or below marks the product unavailable. Nothing here clears
                    // the flag, so a product in stock keeps the value it had in the JSON.
                    if (prodotto.QtMagazzino < 1)
                    {
                        prodotto.NonDisponibile = true;
                    }
                }

                #endregion

                ElencoCategorieTutte = JsonConvert.DeserializeObject<ObservableCollection<CmpCategoria>>(
                   dataReader.CategorieGet());

                // ElencoCategorie is cleared in place, so the bound instance stays the same.
                // ElencoCategorieTutte, by contrast, is replaced with a copy sorted by Index.
                ElencoCategorie.Clear();
                ElencoCategorieTutte = new ObservableCollection<CmpCategoria>(ElencoCategorieTutte.OrderBy(x => x.Index).ToList());

                // When any product is on offer, a synthetic OFFERTA category is added first. It
                // has no Id, and SelezionaCategoria recognises it by its Nome instead. Its picture
                // is the first offer product's first photo.
                CmpProdotto primaOfferta = ElencoProdotti.Where(x => x.Offerta == true).FirstOrDefault();
                if (primaOfferta != null)
                {
                    CmpCategoria categoriaOfferte = new CmpCategoria { Nome = CmpLingua.OFFERTA, UrlFoto = primaOfferta.UrlFoto[0] };
                    ElencoCategorie.Add(categoriaOfferte);
                }

                foreach (CmpCategoria categoria in ElencoCategorieTutte)
                {
                    // Only categories that contain at least one product are shown. Each takes the
                    // first photo of the first product in it with a non-empty IdFoto[0]. If no
                    // product qualifies, the category keeps the UrlFoto from its JSON.
                    if (ElencoProdotti.Where(x => x.Categoria == categoria.Id).FirstOrDefault() != null)
                    {
                        foreach (CmpProdotto prodotto in ElencoProdotti)
                        {
                            if (categoria.Id == prodotto.Categoria)
                            {
                                if (prodotto.IdFoto[0] != "")
                                {
                                    categoria.UrlFoto = prodotto.UrlFoto[0];
                                    break;
                                }
                            }
                        }

                        ElencoCategorie.Add(categoria);
                    }
                }

                // ElencoFornitoriBase holds the full supplier list. ElencoFornitori is refilled
                // item by item so its bound instance is kept.
                ElencoFornitori.Clear();
                ElencoFornitoriBase = JsonConvert.DeserializeObject<ObservableCollection<CmpFornitori>>(
                    dataReader.FornitoriGet());
                foreach (CmpFornitori f in ElencoFornitoriBase)
                {
                    ElencoFornitori.Add(f);
                }
            }
            catch (Exception)
            {
                // The stored marker goes back to its default, so the next appearance loads again.
                DataStore.ValoreSet("LastUpdateMagazzinoOld", "-1");
            }
        }

        //-----------------------------
        private void SelezionaCategoria(CmpCategoria categoria)
        //-----------------------------
        {
            try
            {
                // The old selection is cleared before refilling, so products from the previous
                // category never remain.
                ElencoProdottiSelezionati.Clear();
                int Index = 1;
                // The offers entry is matched by display name. Any category whose Nome equals
                // CmpLingua.OFFERTA would also show offer products instead of its own.
                if (categoria.Nome == CmpLingua.OFFERTA)
                {
                    foreach (CmpProdotto prodotto in ElencoProdotti)
                    {
                        if (prodotto.Offerta)
                        {
                            ElencoProdottiSelezionati.Add(prodotto);
                            // Only products still at 0 get a position. The first time a list is
                            // opened, they are numbered 1, 2, … in catalog order, and later
                            // openings keep those numbers. Index2 is used for offers and Index1
                            // for categories, so one product can hold different places in each
                            // list.
                            if (prodotto.Index2 == 0)
                            {
                                prodotto.Index2 = Index;
                                Index++;
                            }
                        }
                    }
                    // OrderBy is stable. For example, positions A=1, C=2 and B=5 give A, C, B, and
                    // products with equal positions keep their catalog order.
                    ElencoProdottiSelezionati = new ObservableCollection<CmpProdotto>
                        (ElencoProdottiSelezionati.OrderBy(x => x.Index2).ToList());
                }
                else
                {
                    foreach (CmpProdotto prodotto in ElencoProdotti)
                    {
                        if (prodotto.Categoria == categoria.Id)
                        {
                            ElencoProdottiSelezionati.Add(prodotto);
                            if (prodotto.Index1 == 0)
                            {
                                prodotto.Index1 = Index;
                                Index++;
                            }
                        }
                    }
                    ElencoProdottiSelezionati = new ObservableCollection<CmpProdotto>
                        (ElencoProdottiSelezionati.OrderBy(x => x.Index1).ToList());
                }
                // Setting the source to null first forces the flow list to rebuild, even when the
                // new collection would otherwise look unchanged to it.
                ElencoProdottiFlow.FlowItemsSource = null;
                ElencoProdottiFlow.FlowItemsSource = ElencoProdottiSelezionati;
                SelezionaPaginaProdotti(true);
            }
            catch (Exception)
            { }
        }

        //--------
        async private void ApriCarrello()
        //--------
        {
            try
            {
                // With an empty cart only a notice is pushed. It is not awaited, so the method
                // returns while the notice is still open.
                if (Carrello.ElencoCarrello.Count == 0)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_ci_sono_prodotti_in_cassa, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    return;
                }
                CarrelloPage carrelloPage = new CarrelloPage();
                await PopupNavigation.Instance.PushAsync(carrelloPage);
            }
            catch (Exception)
            { }
        }
        #endregion

        #region Funzioni
        private void Categoria_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped category comes from the gesture's CommandParameter. A wrong type
                // makes the cast throw, and the catch ignores the tap.
                var tappedEventArgs = (TappedEventArgs)e;
                CmpCategoria categoria = (CmpCategoria)tappedEventArgs.Parameter;
                if (categoria == null)
                {
                    return;
                }
                SelezionaCategoria(categoria);
            }
            catch (Exception)
            { }
        }

        //--------
        private void SelezionaPaginaProdotti(bool valore)
        //--------
        {
            try
            {
                // true shows the product grid with its exit button and the PRODUCTS title. false
                // returns to the category grid.
                if (valore)
                {
                    TitoloLabel.Text = CmpLingua.PRODOTTI;
                    ElencoCategorieFlow.IsVisible = false;
                    ElencoProdottiFlow.IsVisible = true;
                    EsciProdottiButton.IsVisible = true;
                }
                else
                {
                    TitoloLabel.Text = CmpLingua.CATEGORIE;
                    ElencoCategorieFlow.IsVisible = true;
                    ElencoProdottiFlow.IsVisible = false;
                    EsciProdottiButton.IsVisible = false;
                }
            }
            catch (Exception)
            { }
        }

        private void EsciProdottiButton_Clicked(object sender, EventArgs e)
        {
            SelezionaPaginaProdotti(false);
        }

        //-----------------------
        public void BadgeUpdate()
        //-----------------------
        {
            // UI changes are marshalled to the main thread, so this method can be called from any
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (Carrello.ElencoCarrello.Count == 0)
                    {
                        CarrelloBadgeFrame.IsVisible = false;
                        // The tab badge is set to an empty string when the cart is empty.
                        // Otherwise the tab badge and the in-page badge both show the same total
                        // of units.
                        Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.shopPage, "");
                    }
                    else
                    {
                        int totale = 0;
                        foreach (CmpCarrelloProdotto item in Carrello.ElencoCarrello)
                        {
                            totale += item.Quantità;
                        }
                        CarrelloBadgeFrame.IsVisible = true;
                        CarrelloBadgeLabel.Text = totale.ToString() + "+";
                        Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.shopPage, totale.ToString() + "+");
                    }
                }
                catch (Exception)
                { }
            });
        }

        // ---------------------------
        public async Task<string> SalvaCarrello()
        // ---------------------------
        {
            // The method returns the reply from CarrelloSet, where "OK" means success. If
            // CarrelloSet throws, the method returns an empty string.
            string res = "";
            try
            {
                string Valore = "";
                // An empty cart is saved as an empty string rather than as serialized JSON.
                if (Carrello.ElencoCarrello.Count > 0)
                {
                    Valore = JsonConvert.SerializeObject(Carrello);
                }
                res = dataReader.CarrelloSet(Valore);
                if (res != "OK")
                {
                    // The error notice is pushed but not awaited, so the result is returned while
                    // the notice is still showing.
                    AvvisoPopupPage2 page = new AvvisoPopupPage2(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare);
                    await PopupNavigation.Instance.PushAsync(page);
                }
            }
            catch (Exception)
            { }
            return res;
        }

        private void CarrelloButton_Clicked(object sender, EventArgs e)
        {
            // The handler leaves the UI thread and comes back to it. The touch frame is shown for
            // 50 ms as tap feedback before the cart opens.
            Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    CarrelloTouchFrame.IsVisible = true;
                    await Task.Delay(50);
                    CarrelloTouchFrame.IsVisible = false;
                    ApriCarrello();
                });
            });
        }
        private void OrdiniButton_Clicked(object sender, EventArgs e)
        {
            // Same 50 ms tap feedback as the cart button, followed by the orders popup.
            Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    OrdiniTouchFrame.IsVisible = true;
                    await Task.Delay(50);
                    OrdiniTouchFrame.IsVisible = false;
                    ApriOrdini();
                });
            });
        }
        public async void ApriOrdini()
        {
            try
            {
                DateTime DataDa = DateTime.Now;
                // Orders are requested from the start of the current calendar year up to now.
                DataDa = new DateTime(DataDa.Year, 1, 1);

                CmpOrdini elencoOrdini = JsonConvert.DeserializeObject<CmpOrdini>(dataReader.OrdiniGet(DataDa.Date, DateTime.Now));
                // A deserialized null would make this line throw. The catch then ends the method
                // without showing anything.
                if (elencoOrdini.ElencoOrdini.Count == 0)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Nessun_ordine_in_corso, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    return;
                }
                OrdiniPage ordiniPage = new OrdiniPage(elencoOrdini);
                await PopupNavigation.Instance.PushAsync(ordiniPage);
            }
            catch (Exception)
            { }
        }

        private void Prodotto_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The product grid's image button carries the product in CommandParameter.
                // PreordinaButton_Clicked does the same through a plain Button, and both lead to
                // CarrelloAdd.
                ImageButton button = (ImageButton)sender;
                CmpProdotto prodotto = (CmpProdotto)button.CommandParameter;
                if (prodotto == null)
                {
                    return;
                }
                CarrelloAdd(prodotto);
            }
            catch (Exception)
            { }
        }

        async private void CarrelloAdd(CmpProdotto prodotto)
        {
            try
            {
                // An unavailable product first shows a pre-order notice. Preordine is then set on
                // the shared catalog object, so it stays set for later openings of the same
                // product.
                if (prodotto.NonDisponibile)
                {
                    AvvisoPopupPage2 page = new AvvisoPopupPage2(CmpLingua.Al_momento_non_disponibile,
                        CmpLingua.Preordina_e_verrai_avvisato_appena_sarà_disponibile);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    prodotto.Preordine = true;
                }
                ProdottoPage prodottoPage = new ProdottoPage(prodotto);
                await PopupNavigation.Instance.PushAsync(prodottoPage);
                await prodottoPage.PopupClosedTask;

                // The badge is refreshed after every close of the product popup, since that popup
                // may have changed the cart.
                BadgeUpdate();
                // A "CARRELLO" result returns to the category view and then opens the cart popup.
                if (prodottoPage.Risultato == "CARRELLO")
                {
                    SelezionaPaginaProdotti(false);

                    // Apri Carrello
                    ApriCarrello();
                }
            }
            catch (Exception)
            { }
        }

        private void PreordinaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The cast expects a Button. Any other sender throws and the tap is ignored.
                Button button = (Button)sender;
                CmpProdotto prodotto = (CmpProdotto)button.CommandParameter;
                if (prodotto == null)
                {
                    return;
                }
                CarrelloAdd(prodotto);
            }
            catch (Exception)
            { }
        }

        //-----------------
        #endregion
    }
}
