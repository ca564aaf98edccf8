/*
 * Shows one product in a popup page: its photos for browsing, a row of small dot frames marking
 * the current photo, a cart badge with the total item count, and buttons to add the product to the
 * cart, open the cart or close. Adding works on the cart list held by the shop page, saves it,
 * shows a confirmation popup, waits for that popup to close, copies its Risultato and then closes
 * this page. Callers can await PopupClosedTask, which OnAppearing creates and OnDisappearing
 * completes.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalriBex.Pages;
using Xamarin.Forms;

namespace DalriBex.Shop
{
    public partial class ProdottoPage : PopupPage
    {
        #region Stack Pop-Up
        /// <summary>
        /// Stays null until OnAppearing runs, so PopupClosedTask must be read only after the page
        /// has appeared.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public Task PopupClosedTask
        {
            get { return taskCompletionSource.Task; }
        }
        #endregion

        public CmpProdotto ProdottoSelezionato
        {
            get { return prodottoSelezionato; }
            set {
                prodottoSelezionato = value;
                OnPropertyChanged(nameof(ProdottoSelezionato));
            }
        }

        public ObservableCollection<string> Gallery
        {
            get { return gallery; }
            set
            {
                gallery = value;
                OnPropertyChanged(nameof(Gallery));
            }
        }

        /// <summary>
        /// Filled with the Risultato of the confirmation popup once that popup has closed, so the
        /// code that opened this page can read it.
        /// </summary>
        public string Risultato = "";

        private CmpProdotto prodottoSelezionato = new CmpProdotto();
        private ObservableCollection<string> gallery = new ObservableCollection<string>();

        private List<Frame> ElencoFrame = new List<Frame>();
        public ProdottoPage(CmpProdotto prodotto)
        {
            InitializeComponent();
            // Bindings in the markup resolve against this page, which is why both setters above
            // raise OnPropertyChanged.
            BindingContext = this;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            this.ProdottoSelezionato = prodotto;

            #region Gestisce il badge
            // The badge shows the summed quantities, not the number of cart entries: entries with
            // quantities 2 and 3 give "5+".
            if(App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.Count > 0)
            {
                CarrelloBadgeFrame.IsVisible = true;
                int TotaleProdottiNelCarrello = 0;
                foreach (CmpCarrelloProdotto el in App.mainTabbedPage.shopPage.Carrello.ElencoCarrello)
                {
                    TotaleProdottiNelCarrello += el.Quantità;
                }
                CarrelloBadgeLabel.Text = TotaleProdottiNelCarrello.ToString() + "+";
            }else
            {
                CarrelloBadgeFrame.IsVisible = false;
            }
            #endregion

            // Photos are read index by index until the first empty IdFoto; each one adds the
            // UrlFoto at the same index to Gallery and an 8 by 8 dot, so dot i matches photo i.
            int cont = 0;
            for (int i = 0; i < prodotto.IdFoto.Count(); i++)
            {
                if (prodotto.IdFoto[i].Length <= 0)
                    break;
                this.Gallery.Add(prodotto.UrlFoto[i]);
                Frame frame = new Frame
                {
                    HeightRequest = 8,
                    WidthRequest = 8,
                    CornerRadius = 5,
                    HasShadow = false,
                    Margin = new Thickness(0),
                    Padding = new Thickness(1)
                };
                // Only the first dot starts filled, matching the first photo shown; the rest are
                // outlined.
                if(cont == 0)
                {
                    frame.BorderColor = Color.Transparent;
                    frame.BackgroundColor = Color.FromHex(CmpColore.ButtonColor);
                }else
                {
                    frame.BorderColor = Color.FromHex(CmpColore.ButtonColor);
                    frame.BackgroundColor = Color.Transparent;
                }

                this.ElencoFrame.Add(frame);
                ScorriGalleryGrid.Children.Add(frame);
                cont++;
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A fresh source is made on each appearance, so SetResult in OnDisappearing runs once
            // per appearance.
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            this.taskCompletionSource.SetResult(true);
        }

        private async void ClosePopup()
        {
            // PopAsync removes whichever popup is topmost in the popup stack.
            await PopupNavigation.Instance.PopAsync();
        }

        private async void InserisciNelCarrelloButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // If the product is already in the cart its quantity goes up by one; otherwise a
                // new entry with quantity 1 is added, using the first photo as its image.
                var prodottoCarrello = App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.FindLast(x => x.ProdottoId == this.ProdottoSelezionato.Id);
                if (prodottoCarrello != null)
                {
                    prodottoCarrello.Quantità += 1;
                }
                else
                {
                    CmpCarrelloProdotto nuovo = new CmpCarrelloProdotto()
                    {
                        ProdottoId = ProdottoSelezionato.Id,
                        NomeProdotto = ProdottoSelezionato.Nome,
                        Prezzo = ProdottoSelezionato.Prezzo,
                        Quantità = 1,
                        UrlFoto = ProdottoSelezionato.UrlFoto[0],
                        Preordine = ProdottoSelezionato.Preordine
                    };
                    App.mainTabbedPage.shopPage.Carrello.ElencoCarrello.Add(nuovo);
                }

                // Only the string "OK" counts as a successful save; any other result shows the
                // error popup, while the change already made to the in-memory list is kept.
                string res = await App.mainTabbedPage.shopPage.SalvaCarrello();
                if (res == "OK")
                {
                    AvvisoCarrelloPage p = new AvvisoCarrelloPage(this.ProdottoSelezionato);

                    await PopupNavigation.Instance.PushAsync(p);

                    App.mainTabbedPage.shopPage.BadgeUpdate();

                    //Attende che completi i task della pagina del popup per prendere il risultato della modifica, se presente
                    await p.PopupClosedTask;
                    this.Risultato = p.Risultato;

                    // Waits 100 ms on a worker thread and then pops this page; because ClosePopup
                    // is async void, this await finishes before the pop is done.
                    await Task.Run(() =>
                    {
                        Task.Delay(100).Wait();
                        ClosePopup();
                    });
                }
                else
                {
                    AvvisoPopupPage avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_inserimento_prodotto_nel_carrello, true);
                    await PopupNavigation.Instance.PushAsync(avvisoPage);
                }

            }
            catch (Exception)
            {

            }
        }

        private void CarouselView_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            try
            {
                // The carousel position is used as an index into ElencoFrame: every dot is reset
                // to outlined and then the dot at that position is filled; a position with no dot
                // throws and is absorbed by the catch.
                CarouselView c = (sender as CarouselView);
                foreach(Frame f in ElencoFrame)
                {
                    f.BorderColor = Color.FromHex(CmpColore.ButtonColor);
                    f.BackgroundColor = Color.Transparent;
                }
                ElencoFrame[c.Position].BorderColor = Color.Transparent;
                ElencoFrame[c.Position].BackgroundColor = Color.FromHex(CmpColore.ButtonColor);

            }catch(Exception)
            {

            }
        }
        private void EsciProdottiButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// The cart page is pushed on top of this popup, so closing it brings the user back here.
        /// </summary>
        private async void ApriCarrelloButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                CarrelloPage carrelloDaProdotto = new CarrelloPage();
                await PopupNavigation.Instance.PushAsync(carrelloDaProdotto);
            }
            catch (Exception)
            {

            }
        }
    }
}
