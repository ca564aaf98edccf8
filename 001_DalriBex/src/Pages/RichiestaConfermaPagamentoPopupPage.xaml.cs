/*
 * Shows a modal confirmation popup with a title, a description and up to two buttons, and reports
 * through Result which button closed it. A background loop checks App._stopAll about once a second
 * and pops the popup when it is set. OnAppearing creates the completion source behind
 * PopupClosedTask and broadcasts that the payment box should be hidden. OnDisappearing stops the
 * loop and completes that task, so a caller can await PopupClosedTask and then read Result.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RichiestaConfermaPagamentoPopupPage : PopupPage
    {
        public enum _RES_CONFERMA_CONFERMA_PAGAMENTO_
        {
            USCITAAPP,
            SI,
            NO,
            ANNULLA,
        }

        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }

        public string CampoEntryResult = "";
        /// <summary>
        /// Starts as USCITAAPP, the enum's first value, so a popup popped by the stop loop reports
        /// that unless something else sets it.
        /// </summary>
        public _RES_CONFERMA_CONFERMA_PAGAMENTO_ Result;
        private bool CloseAll = true;
        bool Uscita = false;
        public bool CampoInserisciEntry = false;
        public bool NonAvvisarmi = false;

        public RichiestaConfermaPagamentoPopupPage(string titolo, string descrizione, string siButton, string annullaButton)
        {
            InitializeComponent();

            //False, if true the popup closed when you press beckground
            CloseWhenBackgroundIsClicked = false;

            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            TitoloLabel.Text = titolo;
            DescrizioneLabel.Text = descrizione;
            // An empty label hides its button; for example, passing "" for annullaButton leaves
            // only the confirm button.
            SiButton.IsVisible = siButton != "";
            AnnullaButton.IsVisible = annullaButton != "";
            SiButton.Text = siButton;
            AnnullaButton.Text = annullaButton;

            //Se il programma viene chiuso chiudo questa popup
            Task.Run(() =>
            {
                // Ends once Uscita is set by a button, by OnDisappearing or by the stop check
                // itself; while CampoInserisciEntry is false it waits a second between checks.
                while (!Uscita)
                {
                    if(App._stopAll)
                    {
                        Uscita = true;
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    }
                    if (!CampoInserisciEntry)
                    {
                        Task.Delay(1000).Wait();
                    }
                }
            });
        }   

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // PopupClosedTask reads this field, so it is made as soon as the popup appears, before
            // anything here awaits.
            taskCompletionSource = new TaskCompletionSource<bool>();

            await Task.Run(async () =>
            {
                //in inserimento pagamento sono nascosti i pulsanti che appaiono solo se utente è fuori del pagamento
                MessagingCenter.Send(Xamarin.Forms.Application.Current, "RichiestaPagamentoBoxVisibile", false);
            });
            await Task.Delay(100);
        }

        protected override void OnDisappearing()
        {
            Uscita = true;

            base.OnDisappearing();
            // SetResult throws if the same source is completed twice, which is why OnAppearing
            // builds a fresh source each time.
            taskCompletionSource.SetResult(true);
        }

        private void SiButton_Clicked(object sender, EventArgs e)
        {
            Uscita = true;
            Result = _RES_CONFERMA_CONFERMA_PAGAMENTO_.SI;
            ClosePopup();
        }

        private void AnnullaButton_Clicked(object sender, EventArgs e)
        {
            // Cancel restores the payment box hidden in OnAppearing; the confirm path leaves it
            // hidden.
            MessagingCenter.Send(Xamarin.Forms.Application.Current, "RichiestaPagamentoBoxVisibile", true);
            Uscita = true;
            Result = _RES_CONFERMA_CONFERMA_PAGAMENTO_.ANNULLA;
            ClosePopup();
        }

        async void ClosePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
