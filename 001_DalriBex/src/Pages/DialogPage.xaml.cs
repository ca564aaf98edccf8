/*
 * Builds a popup dialog that shows a given title and a logo chosen from the running app's package
 * identifier, and lets callers await its dismissal. The constructor loads the layout, turns off
 * closing by background tap, sets the title, then asks a platform service for the package name and
 * compares it with a fixed list of identifiers. If no identifier matches, the logo keeps whatever
 * the layout defines. ClosePopup pops the top popup from the shared popup stack and discards any
 * exception.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogPage
    {
        public DialogPage(string titolo)
        {
            // This must run first, because it creates TitoloLabel and LogoImage; using them before
            // it would find them unset.
            InitializeComponent();

            // Tapping the dimmed background does nothing, so the dialog closes only from code such
            // as ClosePopup.
            CloseWhenBackgroundIsClicked = false;

            TitoloLabel.Text = titolo;

            // Personalizzo in base alla app in esecuzione
            string packageName = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
            // Each comparison is exact and case-sensitive, and the first match wins.
            if (packageName == "com.zenrevio.dalribex")
            {
                LogoImage.Source = "dalribex_dialog.gif";
            }
            else if (packageName == "com.zenrevio.barbier")
            {
                // This variant reuses the same logo as com.zenrevio.dalribex.
                LogoImage.Source = "dalribex_dialog.gif";
            }
            else if (packageName == "com.zenrevio.carwashapp")
            {
                LogoImage.Source = "icona_carwashapp_512.png";
            }
            else if (packageName == "com.zenrevio.fisioapp")
            {
                LogoImage.Source = "icona_fisioapp_512.png";
            }
            else if (packageName == "com.zenrevio.beautyapp")
            {
                LogoImage.Source = "icona_timebeauty_notifica.png";
            }
            else if (packageName == "com.zenrevio.fitnesstime")
            {
                LogoImage.Source = "icona_fitnesstime_notifica.png";
            }
            else if (packageName == "com.zenrevio.servicetime")
            {
                LogoImage.Source = "icona_servicetime_notifica.png";
            }
            else if (packageName == "com.velmetorfields.paddle")
            {
                LogoImage.Source = "icona_velmetorfields_notifica.png";
            }
            else if (packageName == "com.zenrolin.barbers")
            {
                LogoImage.Source = "icona_zenrolinbarbers_notifica.png";
            }
            else if (packageName == "com.barberia.tellerex")
            {
                LogoImage.Source = "icona_barberiatellerex_notifica.png";
            }
        }

        /// <summary>
        /// Both lifecycle overrides only call the base class.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async Task ClosePopup()
        {
            try
            {
                // This removes the topmost popup, which is this dialog only if no other popup was
                // pushed after it.
                await PopupNavigation.Instance.PopAsync();
            }
            catch(Exception)
            {
                // Any failure is ignored, so callers awaiting ClosePopup never receive an
                // exception.
                return;
            }
        }

    }
}
