/*
 * Builds the app's main tab container and picks its starting tab. The constructor creates the
 * pages, adds five of them as tabs (Orari, Prenotazioni, Shop, Account, Altro), sets the Android
 * tab behaviour and colours, then reads stored values to choose a tab. The public page fields let
 * other code switch tabs or call into a page. The container starts hidden, and Visibile shows it
 * later.
 */
using DalriBex.Data;
using DalriBex.Pages;
using DalriBex.View;
using DLToolkit.Forms.Controls;
using Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;

namespace DalriBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class MainTabbedPage : TabbedPage
    {
        public OrariPage orariPage;
        public PrenotazioniPage prenotazioniPage;
        public RichiestePage richiestePage;
        public ElencoAccountPage elencoAccountPage;
        public Shop.ShopPage shopPage;
        public readonly MenuAltroPage menuAltroPage;
        public MainTabbedPage()
        {
            // Starts hidden; only Visibile sets it back to true.
            IsVisible = false;
            if (Device.RuntimePlatform == Device.Android)
            {
                // Disables swiping between tabs, so tabs change only by tapping or by the SwitchTo
                // methods.
                SetIsSwipePagingEnabled(this, false);
                // The five tabs fit within a limit of 5, so every tab page stays loaded instead of
                // being rebuilt when the user leaves it.
                SetOffscreenPageLimit(this, 5);
            }

            orariPage = new OrariPage() { IconImageSource = "Home.png", Title = CmpLingua.Orari };
            Children.Add(orariPage);

            prenotazioniPage = new PrenotazioniPage() { IconImageSource = "Prenotazioni.png", Title = CmpLingua.Prenotazioni };
            Children.Add(prenotazioniPage);

            // This page is created but not added as a tab; SwitchToTabRichieste is the only place
            // that shows it, by pushing it on the navigation stack.
            richiestePage = new RichiestePage() { IconImageSource = "Richieste.png", Title = CmpLingua.Richieste };

            shopPage = new Shop.ShopPage() { IconImageSource = "icon_negozio.png", Title = CmpLingua.Shop};
            Children.Add(shopPage);

            elencoAccountPage = new ElencoAccountPage() { IconImageSource = "Account.png", Title = CmpLingua.Account };
            Children.Add(elencoAccountPage);

            menuAltroPage = new MenuAltroPage() { IconImageSource = "Altro.png", Title = CmpLingua.Menu };
            Children.Add(menuAltroPage);

            // Moves the Android tab bar to the bottom of the screen.
            this.On<Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            UnselectedTabColor = Color.FromHex("#e3e3e3");
            SelectedTabColor = Color.White;

            // A stored "notifica" flag means the app was opened from a notification, and the
            // stored code chooses the tab.
            var notifica = DataStore.ValoreGet("notifica", "");
            if (notifica == "notifica")
            {
                // If no code is stored, the default is Notifica's own number, which opens the
                // Altro tab.
                var notificaCode = DataStore.ValoreGet("code", ((int)CodiceNotifica_.Notifica).ToString());
                int code = 0;
                // A code that fails to parse leaves 0, which is cast to the enum as is; any value
                // other than Notifica or Chat keeps the first tab.
                int.TryParse(notificaCode, out code);
                var codeNotifica = (CodiceNotifica_)code;

                if (codeNotifica == CodiceNotifica_.Notifica)
                {
                    SwitchToTabAltro();
                }
                else if (codeNotifica == CodiceNotifica_.Chat)
                {
                    // A Chat notification opens the bookings tab.
                    SwitchToTabElencoPrenotazioni();
                }
            }
            else
            {
                // With no notification, a profile whose Username is null or empty is sent to the
                // Account tab.
                if (App.dataStore.ProfiloSelezionato.Username == null || App.dataStore.ProfiloSelezionato.Username == "")
                {
                    SwitchToTabAccount();
                }
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                BarBackgroundColor = Color.FromHex(CmpColore.ButtonScuro);
            }
            else
            {
                BarBackgroundColor = Color.FromHex(CmpColore.ButtonScuro);
            }
        }

        public void SwitchToTabOrari()
        {
            this.CurrentPage = orariPage;
        }

        public void SwitchToTabAccount()
        {
            this.CurrentPage = elencoAccountPage;
        }

        public void SwitchToTabElencoPrenotazioni()
        {
            this.CurrentPage = prenotazioniPage;
        }

        public void SwitchToTabRichieste()
        {
            // Unlike the other SwitchTo methods, this one pushes the page on the navigation stack
            // instead of changing CurrentPage.
            this.Navigation.PushAsync(richiestePage);
        }

        public void SwitchToTabAltro()
        {
            this.CurrentPage = menuAltroPage;
        }

        public void Visibile()
        {
            // Marshals the change onto the UI thread, so callers on background threads can use
            // this method.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsVisible = true;
            });
        }
    }
}
