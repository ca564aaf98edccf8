/*
 * A confirmation popup showing a title, a description, up to three buttons, an optional text entry
 * and an optional "don't warn me" switch. The constructor sets up the view and starts a background
 * loop that closes the popup once App._stopAll becomes true. Each button records Result and the
 * switch state, and Si also records the entry text, before closing either this popup or every open
 * popup. Callers await PopupClosedTask, which is created in OnAppearing and completed in
 * OnDisappearing, and then read the public fields.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RichiestaConfermaPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private bool Uscita = false;
        private TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Read this only after OnAppearing has created the source, because taskCompletionSource is
        /// null until then.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        /// <summary>
        /// Defaults to ANNULLA, so a popup closed without any button press reports cancel.
        /// </summary>
        public _RES_CONFERMA_ Result = _RES_CONFERMA_.ANNULLA;
        public string CampoEntryResult = "";
        public bool CampoInserisciEntry = false;
        private bool CloseAll = true;
        public bool NonAvvisarmi = false;
        public RichiestaConfermaPopupPage(string titolo, string descrizione, string siButton, string noButton, string annullaButton = "",
            bool campoEntry = false, bool closeAll = false, bool nonAvvisarmiSwitch = false, Keyboard keyboard = null)
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;

            //set colore
            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            CampoInserisciEntry = campoEntry;

            TitoloLabel.Text = titolo;
            DescrizioneLabel.Text = descrizione;
            // An empty label hides that button. For example, leaving annullaButton at its default
            // "" gives a two-button popup.
            SiButton.IsVisible = siButton != "";
            NoButton.IsVisible = noButton != "";
            AnnullaButton.IsVisible = annullaButton != "";
            if(nonAvvisarmiSwitch)
            {
                NonAvvisarmiStackLayout.IsVisible = true;
            }
            else
            {
                NonAvvisarmiStackLayout.IsVisible = false;
            }


            SiButton.Text = siButton;
            NoButton.Text = noButton;
            AnnullaButton.Text = annullaButton;
            CampoEntry.Keyboard = keyboard;

            CloseAll = closeAll;

            // Polls App._stopAll about once a second and pops the popup when it is set. The loop
            // ends once Uscita is set by a button or by disappearing.
            Task.Run(() =>
            {
                while (!Uscita)
                {
                    if(App._stopAll == true)
                    {
                        Uscita = true;
                        PopupNavigation.Instance.PopAsync(true);
                    }
                    if (!CampoInserisciEntry)
                        Task.Delay(1000).Wait();
                }
            });
        }


        #region Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Recreated on every appearance, so PopupClosedTask always refers to the latest
            // showing.
            taskCompletionSource = new TaskCompletionSource<bool>();
            if (CampoInserisciEntry)
            {
                CampoEntry.IsVisible = true;
                CampoEntry.Focus();
            }
            else
            {
                CampoEntry.IsVisible = false;
            }
        }

        protected override void OnDisappearing()
        {
            Uscita = true;
            base.OnDisappearing();
            // Result and the other fields are already set by the button handler, so awaiting
            // callers see final values.
            taskCompletionSource.SetResult(true);
        }
        #endregion

        private void SiButton_Clicked(object sender, EventArgs e)
        {
            Uscita = true;
            // Only the Si button copies the entry text; No and Annulla leave CampoEntryResult as
            // "".
            CampoEntryResult = CampoEntry.Text;
            Result = _RES_CONFERMA_.SI;
            NonAvvisarmi = NonAvvisarmiSwitch.IsToggled;
            CloseAllPopup();
        }

        private void NoButton_Clicked(object sender, EventArgs e)
        {
            Uscita = true;
            Result = _RES_CONFERMA_.NO;
            NonAvvisarmi = NonAvvisarmiSwitch.IsToggled;
            CloseAllPopup();
        }

        private void AnnullaButton_Clicked(object sender, EventArgs e)
        {
            Uscita = true;
            Result = _RES_CONFERMA_.ANNULLA;
            NonAvvisarmi = NonAvvisarmiSwitch.IsToggled;
            CloseAllPopup();
        }
        /// <summary>
        /// When CloseAll is true, every open popup is removed, not only this one.
        /// </summary>
        private async void CloseAllPopup()
        {
            if (CloseAll)
                await PopupNavigation.Instance.PopAllAsync(true);
            else
                await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
