using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioneRifiutataPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;
        private bool Uscita;
        private bool CloseAll;
        public Task PopupClosedTask => taskCompletionSource.Task;
        public PrenotazioneRifiutataPage(string messaggio, bool closeAll)
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
            TitoloLabel.Text = CmpLingua.Attenzione;
            Titolo2Label.Text = CmpLingua.Prenotazione_rifiutata;
            DescrizioneLabel.Text = messaggio;
            CloseAll = closeAll;
            Task.Run(() =>
            {
                // Polls App._stopAll with no delay until this page leaves; Uscita is set by
                // OnDisappearing, the OK button or this loop, so any of them ends it.
                while(!Uscita)
                {
                    if(App._stopAll)
                    {
                        Uscita = true;
                        // Runs off the UI thread and pops whichever popup is on top, not
                        // necessarily this one.
                        PopupNavigation.Instance.PopAsync(true);
                    }
                }
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Created on each appearance, so PopupClosedTask is null until the page first appears.
            taskCompletionSource = new TaskCompletionSource<bool>();
            Task.Run(() =>
            {
                // The three-second delay runs on the main thread so AnnullaButton can be shown
                // there afterwards.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(3000);
                    AnnullaButton.IsVisible = true;
                });
            });
        }
        protected override void OnDisappearing()
        {
            Uscita = true;
            base.OnDisappearing();
            // SetResult throws if this page disappears twice within one appearance.
            taskCompletionSource.SetResult(true);
        }
        void AnnullaButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Uscita = true;
            CloseAllPopup();
        }
        private async void CloseAllPopup()
        {
            // With closeAll true, every open popup is removed, not just this one.
            if(CloseAll)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}
