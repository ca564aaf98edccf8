/*
 * Popup page that shows the last used service, read from DataStore under "UltimoServizio" with a
 * default of 0, and lets the user change or confirm it. Callers await PopupClosedTask and then
 * read ResultCambiaServizio. The task source is created in OnAppearing, so PopupClosedTask is only
 * usable once the page has appeared.
 */
using DalriBex.Data;
using DalriBex.Interface;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DalriBex.Pages
{
    public partial class SelezionaServizioPopupPage
    {
        /// <summary>
        /// Recreated on each appearance and completed on disappearance, so every showing of the
        /// page gets its own awaitable.
        /// </summary>
        private TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => taskCompletionSource.Task;

        /// <summary>
        /// True after Cambia, false after Conferma; the close button and background tap leave it
        /// unchanged.
        /// </summary>
        public bool ResultCambiaServizio;

        public SelezionaServizioPopupPage()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;

            // Convert.ToInt16 throws if the stored value is not a number within Int16 range.
            ImpostaServizio(Convert.ToInt16(DataStore.ValoreGet("UltimoServizio", "0")));

            var packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
			// Chooses the close-button image by package name; any other package keeps the image
			// source it already has.
			if (packageName == "com.zenrevio.servicetime")
			{
				CloseImage.Source = "close_circle_button_bookapp.png";
			}
			else if (packageName == "com.zenrevio.beautyapp")
			{
				CloseImage.Source = "close_circle_button_timebeauty.png";
			}
            else if (packageName == "com.zenrevio.fitnesstime")
            {
                CloseImage.Source = "close_circle_button_fitnesstime.png";
            }
			else if (packageName == "com.jalritra.paddle")
			{
				CloseImage.Source = "close_circle_button_jalritra.png";
			}
			else if (packageName == "com.zenrolin.barbers")
			{
				CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
			}
			else if (packageName == "com.barberia.tellerex")
			{
				CloseImage.Source = "close_circle_button_barberiatellerex.png";
			}
			else if (packageName == "com.lorratro.barbers")
			{
				CloseImage.Source = "close_circle_button_lorratro.png";
			}
			else if (packageName == "com.dormevia.services")
			{
				CloseImage.Source = "close_circle_button_dormevia.png";
			}
        }

        public void ImpostaServizio(int index)
        {
            // Because the work is queued to the main thread, the label and
            // App.update.ServizioSelezionato change after the constructor has returned.
            Device.BeginInvokeOnMainThread(() =>
            {
                App.update.ServizioSelezionato = index;
                ServizioLabel.Text = MyConvert.ConvertiServizio(index);
                //con testi lunghi diminuisco leggermente il font
                if (ServizioLabel.Text.Length > 25)
                    ServizioLabel.FontSize = 14;
                else
                    ServizioLabel.FontSize = 20;
            });
        }

    
        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completes PopupClosedTask, so awaiting callers resume once the popup is gone.
            taskCompletionSource.SetResult(true);
        }

        private void CambiaButton_Clicked(object sender, EventArgs e)
        {
            ResultCambiaServizio = true;
            ClosePopup();
        }

        private void ConfermaButton_Clicked(object sender, EventArgs e)
        {
            ResultCambiaServizio = false;
            ClosePopup();
        }

        private void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// The popup is closed here through ClosePopup, and returning false leaves nothing else for
        /// the base handling to do.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            ClosePopup();
            return false;
        }

        private async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
