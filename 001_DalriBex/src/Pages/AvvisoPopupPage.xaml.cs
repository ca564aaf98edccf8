/*
 * Shows a modal popup with a title and message that closes through its button, not through a
 * background tap. Each time the page appears it creates a new task, which completes when the page
 * disappears, so a caller can push the popup and then await PopupClosedTask until it is dismissed.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvvisoPopupPage : PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Read this only after the page has appeared, since OnAppearing creates the source behind
        /// it.
        /// </summary>
        public Task PopupClosedTask => this.taskCompletionSource.Task;
        bool CloseAll;
        public AvvisoPopupPage(string Titolo, string Messaggio, bool closeAll = false)
        {
            InitializeComponent();
            this.CloseWhenBackgroundIsClicked = false;

            TitoloLabel.Text = Titolo;
            MessaggioLabel.Text = Messaggio;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            CloseAll = closeAll;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            this.taskCompletionSource.SetResult(true);
        }

        private async void ClosePopup()
        {
            // When true, every popup on the popup stack is removed, not just this one, and both
            // paths animate.
            if (CloseAll == true)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();

        }
    }
}
