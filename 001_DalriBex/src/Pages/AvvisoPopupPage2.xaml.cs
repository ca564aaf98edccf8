/*
 * Shows a popup with a given title and message that stays open when the background is tapped, and
 * pops itself off the popup stack when the exit button is clicked. Callers can await
 * PopupClosedTask to learn when the popup has disappeared.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalriBex.Pages
{
    public partial class AvvisoPopupPage2 : PopupPage
    {
        /// <summary>
        /// A new source is created on each appearance and completed on disappearance, so
        /// PopupClosedTask has a value only after the page has appeared.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;

        public Task PopupClosedTask
        {
            get { return taskCompletionSource.Task; }
        }
        public AvvisoPopupPage2(string Titolo, string Messaggio)
        {

            InitializeComponent();

            CloseWhenBackgroundIsClicked = false;

            TitoloLabel.Text = Titolo;
            MessaggioLabel.Text = Messaggio;

            FrameContainer.BackgroundColor = App.BackgroundColorGet();

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            taskCompletionSource.SetResult(true);
        }

       
        /// <summary>
        /// The exit handler starts this without awaiting it.
        /// </summary>
        private async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }


    }
}
