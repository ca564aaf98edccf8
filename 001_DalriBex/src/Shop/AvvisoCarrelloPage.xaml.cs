/*
 * Shows a product in a popup that can only be closed by one of its two buttons, and lets the
 * caller wait for it to close and see which button was used. Each time the popup appears it gets a
 * new completion source, which is completed when it disappears. Callers should read
 * PopupClosedTask after the popup appears, await it, then check Risultato.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Shop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvvisoCarrelloPage : PopupPage
    {
        TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Reading this before OnAppearing has run fails, because the completion source does not
        /// exist yet.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        CmpProdotto prodottoSelezionato = new CmpProdotto();
        public CmpProdotto ProdottoSelezionato
        {
            get { return prodottoSelezionato; }
            set { prodottoSelezionato = value; OnPropertyChanged("ProdottoSelezionato"); }
        }


        public string Risultato = "";
        public AvvisoCarrelloPage(CmpProdotto Prodotto)
        {
            InitializeComponent();
            // Only the two buttons can close the popup.
            CloseWhenBackgroundIsClicked = false;

            BindingContext = this;

            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            ProdottoSelezionato = Prodotto;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Both buttons reach this point through PopAsync, so the awaited task completes
            // whichever button was used.
            taskCompletionSource.SetResult(true);
        }
        private async void ClosePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        private void VaiAlCarrelloButton_Clicked(object sender, EventArgs e)
        {
            // Esci leaves Risultato empty, so an empty value means the popup was closed without
            // going to the cart.
            Risultato = "CARRELLO";
            ClosePopup();
        }
    }
}
