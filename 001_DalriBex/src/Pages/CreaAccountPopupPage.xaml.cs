/*
 * Shows a popup that asks the user whether to create a new account or use an existing one, and
 * lets a caller await its closing through PopupClosedTask and then read Result. The constructor
 * themes the frame, picks the close icon from the package name, then starts a location permission
 * request without waiting for it. Each appearance makes a fresh completion source, and the
 * following disappearance completes it. Both choice buttons set Result before popping, while the
 * close paths pop without touching it.
 */
using System;
using System.Threading.Tasks;
using DalriBex.Interface;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreaAccountPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {

        /// <summary>
        /// Null until OnAppearing runs, so read PopupClosedTask only after the popup has appeared.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }

        /// <summary>
        /// Holds NUOVO or ESISTENTE after a choice button; closing with the close image or the
        /// background leaves whatever value it already had.
        /// </summary>
        public _RES_TIPO_ACCOUNT_DA_CREARE_ Result;


        public CreaAccountPopupPage()
        {
            InitializeComponent();
            
            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            CloseWhenBackgroundIsClicked = false;

            App.mainTabbedPage.orariPage.MessaggioAttesaSet(false);

            var package_name = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();

            // A package name matching none of these branches leaves CloseImage.Source unchanged.
            if (package_name == "com.zenrevio.servicetime")
            {
                CloseImage.Source = "close_circle_button_bookapp.png";
            }
            else if (package_name == "com.zenrevio.beautyapp")
            {
                CloseImage.Source = "close_circle_button_timebeauty.png";
            }
            else if (package_name == "com.zenrevio.fitnesstime")
            {
                CloseImage.Source = "close_circle_button_fitnesstime.png";
            }
            else if (package_name == "com.velmetorfields.paddle")
            {
                CloseImage.Source = "close_circle_button_velmetorfields.png";
            }
            else if (package_name == "com.zenrolin.barbers")
            {
                CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
            }
            else if (package_name == "com.barberia.tellerex")
            {
                CloseImage.Source = "close_circle_button_barberiatellerex.png";
            }
            else if (package_name == "com.lorratro.barbers")
            {
                CloseImage.Source = "close_circle_button_lorratro.png";
            }
            else if (package_name == "com.dormevia.services")
            {
                CloseImage.Source = "close_circle_button_dormevia.png";
            }

            // Runs as async void without being awaited, so the constructor returns before any
            // permission dialog, and errors are swallowed inside the method.
            RichiestaAutorizzazioniPosizione();
        }

        public static async void RichiestaAutorizzazioniPosizione()
        {
            try
            {
                // The request is made only when the when-in-use location status is not already
                // Granted; its outcome is not checked.
                var statoPosizione = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (statoPosizione != PermissionStatus.Granted)
                {

                    await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new source per appearance lets the popup be shown again after an earlier task has
            // completed.
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completing here releases anyone awaiting PopupClosedTask, whether the popup closed
            // by a choice, the close image or the background.
            taskCompletionSource.SetResult(true);
        }


        async void NuovoButton_Clicked(object sender, EventArgs e)
        {
            Result = _RES_TIPO_ACCOUNT_DA_CREARE_.NUOVO;
            // Result is assigned before the pop, so it is already set when PopupClosedTask
            // completes.
            await PopupNavigation.Instance.PopAsync();
        }

        async void EsistenteButton_Clicked(object sender, EventArgs e)
        {
            Result = _RES_TIPO_ACCOUNT_DA_CREARE_.ESISTENTE;
            await PopupNavigation.Instance.PopAsync();
        }

        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Handles background taps itself, since CloseWhenBackgroundIsClicked is false; returning
        /// false leaves ClosePopup as the only code that pops the page.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            ClosePopup();

            return false;
        }

        async void ClosePopup()
        {
            // Clears the wait message again, as the constructor does, then pops without setting
            // Result.
            App.mainTabbedPage.orariPage.MessaggioAttesaSet(false);
            await PopupNavigation.Instance.PopAsync();
        }

        void GestionaleLinkButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The launch runs later on the main thread, so this outer try only covers
                // scheduling it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // iOS opens the App Store page, and every other platform opens the Play Store
                    // page. A launch failure inside this callback is caught here, as the outer
                    // catch does not see it.
                    try
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/bookappserver/id1511129368"));
                        }
                        else
                        {
                            await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.zenrevio.serviceserver&hl=it&gl=US"));
                        }
                    }
                    catch (Exception)
                    {
                    }
                 });
            }
            catch (Exception)
            {

            }
        }
    }
}
