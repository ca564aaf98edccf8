/*
 * Shows a popup where the user picks the gallery or the camera as the photo source. A caller
 * awaits PopupClosedTask and then reads Result. The task source is created each time the page
 * appears and is completed when it disappears. Every way of closing (either choice button, the
 * close icon or a background tap) goes through ClosePopup.
 */
using Plugin.Media;
using Rg.Plugins.Popup.Pages;

using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotoCameraGalleryPopupPage : PopupPage
    {
        /// <summary>
        /// The underlying source is replaced on every appearance, so read this only after the page
        /// has appeared, or an earlier or null task is returned.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        /// <summary>
        /// Stays Nessuno when the popup is closed by the icon or a background tap; only the two
        /// choice buttons change it.
        /// </summary>
        public _TIPO_FOTO Result = _TIPO_FOTO.Nessuno;

        private TaskCompletionSource<bool> taskCompletionSource;

        public FotoCameraGalleryPopupPage()
        {
            InitializeComponent();

            this.CloseWhenBackgroundIsClicked = false;

            // The close icon is chosen by the running app's package name; an unmatched name keeps
            // the image's existing source.
            string packageName = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();

            if (packageName == "com.zenrevio.servicetime")
                this.CloseImage.Source = "close_circle_button_bookapp.png";
            else if (packageName == "com.zenrevio.beautyapp")
                this.CloseImage.Source = "close_circle_button_timebeauty.png";
            else if (packageName == "com.zenrevio.fitnesstime")
                this.CloseImage.Source = "close_circle_button_fitnesstime.png";
            else if (packageName == "com.jalritra.paddle")
                this.CloseImage.Source = "close_circle_button_jalritra.png";
            else if (packageName == "com.zenrolin.barbers")
                this.CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
            else if (packageName == "com.barberia.tellerex")
                this.CloseImage.Source = "close_circle_button_barberiatellerex.png";
            else if (packageName == "com.lorratro.barbers")
                this.CloseImage.Source = "close_circle_button_lorratro.png";
            else if (packageName == "com.dormevia.services")
                this.CloseImage.Source = "close_circle_button_dormevia.png";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Releases whoever awaits PopupClosedTask; Result has already been set by this point.
            taskCompletionSource.SetResult(true);
        }

        async void GalleryButton_Clicked(object sender, EventArgs e)
        {
            // Two 30 ms fades dim the button and restore it before the choice is recorded.
            await this.GalleryButton.FadeTo(0.5, 30);
            await this.GalleryButton.FadeTo(1, 30);
            this.Result = _TIPO_FOTO.Galleria;
            ClosePopup();
        }

        async void CameraButton_Clicked(object sender, EventArgs e)
        {
            await this.CameraButton.FadeTo(0.5, 30);
            await this.CameraButton.FadeTo(1, 30);
            this.Result = _TIPO_FOTO.Camera;
            ClosePopup();
        }

        void OnCloseButtonTapped(object sender, System.EventArgs e)
        {
            ClosePopup();
        }

        protected override bool OnBackgroundClicked()
        {
            ClosePopup();
            return false;
        }

        async void ClosePopup()
        {
            // Pops whichever popup is topmost on the library's shared stack, with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
