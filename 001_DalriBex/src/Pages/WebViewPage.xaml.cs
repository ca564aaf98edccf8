/*
 * Shows a URL in a popup web view and lets callers await its closing. OnAppearing creates a new
 * completion source and OnDisappearing completes it, so PopupClosedTask can only be read once the
 * page has appeared.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;

        // Ref: https://forums.xamarin.com/discussion/73875/awaiting-rg-popups
        public Task PopupClosedTask => taskCompletionSource.Task;

        public WebViewPage(String url)
        {
            InitializeComponent();
            // Tapping outside the popup does not dismiss it, so the button handler below is the
            // way out.
            CloseWhenBackgroundIsClicked = false;

            webView.Source = url;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completing here wakes anyone awaiting PopupClosedTask, however the popup was closed.
            taskCompletionSource.SetResult(true);
        }

        private async void ClosePopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync (true); 


        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }
    }
}
