/*
 * A content view that starts hidden and becomes a coloured, tappable card once ButtonSet gives it
 * a title, a description and a kind. The constructor stores the day and operator but hides
 * everything, so ButtonSet must run before the card can appear. A tap does something only for the
 * SonoAlCompleto kind. It flashes the card, then either opens the phone dialer when the licence
 * has expired, books a whole-day suspended request directly for one package name, or opens the
 * PrenotazioneSospesa popup.
 */
using System;
using DalriBex.Interface;
using DalriBex.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ButtonCustomView : ContentView
    {
        /// <summary>
        /// An empty Titolo keeps the whole view hidden after ButtonSet.
        /// </summary>
        public string Titolo = "";
        public string Descrizione = "";
        public _TipoButton TipoButton;
        public DateTime Giorno;
        public string NomeOperatore;
        public ButtonCustomView(DateTime giorno,string nomeOperatore)
        {
            // The layout, the gradient and the view are hidden and the gradient height is zeroed,
            // so an unset card takes no room.
            InitializeComponent();
            Giorno = giorno;
            NomeOperatore = nomeOperatore;
            buttonAbsoluteLayout.IsVisible = false;
            gradientView.IsVisible = false;
            gradientView.GradientColors = new Color[] { Color.FromHex("#e29434"), Color.FromHex("#e58209") };
            gradientView.HeightRequest = 0;
            gradientView.ViewHeight = 0;
            this.IsVisible = false;

        }

        /// <summary>
        /// Overwrites Giorno and NomeOperatore from the constructor, so the later tap uses the
        /// values from the most recent call.
        /// </summary>
        public void ButtonSet(string titolo, string descrizione, _TipoButton tipoButton, DateTime giorno, string nomeOperatore)
        {
            buttonAbsoluteLayout.IsVisible = true;
            gradientView.IsVisible = true;
            Titolo = titolo;
            Descrizione = descrizione;
            TipoButton = tipoButton;
            Giorno = giorno;
            NomeOperatore = nomeOperatore;
            TitoloLabel.Text = titolo;
            // Visibility depends only on the title, so a description with an empty title stays
            // hidden.
            if (Titolo != "")
                this.IsVisible = true;
            else
                this.IsVisible = false;

            // Only the exact empty string hides the description label.
            if (descrizione != "")
            {
                DescrizioneLabel.Text = descrizione;
                DescrizioneLabel.IsVisible = true;
            }
            else
            {
                DescrizioneLabel.IsVisible = false;
            }

            // This fixed height of 150 is copied into the gradient height further down.
            buttonAbsoluteLayout.HeightRequest = 150;
            ButtonStackLayout.HeightRequest = 150;

            Color[] colors = null;
            // Each listed kind uses the same colour at both gradient stops, which gives a flat
            // fill.
            if (tipoButton == _TipoButton.SonoAlCompleto) // arancino
            {
                colors = new Color[] { Color.FromHex("#ed8d40"),Color.FromHex("#ed8d40") };
                
            }
            else if (tipoButton == _TipoButton.Ferie) // verde
            {
                colors = new Color[] { Color.FromHex("#409981"), Color.FromHex("#409981") };
            }
            else if (tipoButton == _TipoButton.ServizioNonprenotabile) // viola
            {
                colors = new Color[] { Color.FromHex("#593d7a"), Color.FromHex("#593d7a") };
            }
            else if (tipoButton == _TipoButton.PerQUestoServizioNoOrari) // fuxia
            {
                colors = new Color[] { Color.FromHex("#a72e96"), Color.FromHex("#a72e96") }; 
            }

            gradientView.GradientColors = colors;
            gradientView.ViewWidth = 78;
            gradientView.RoundCorners = true;
            gradientView.LeftToRight = true;
            // Follows the layout height: ViewHeight becomes 150, and HeightRequest then becomes
            // 150 too.
            gradientView.ViewHeight = buttonAbsoluteLayout.HeightRequest;
            gradientView.WidthRequest = 80;
            gradientView.HeightRequest = gradientView.ViewHeight;
            if (Device.RuntimePlatform == Device.iOS)
                gradientView.CornerRadius = 5;
            else
                gradientView.CornerRadius = 20;
        }

        /// <summary>
        /// The try/catch keeps exceptions from leaving this async void handler, where no caller
        /// could observe them.
        /// </summary>
        private async void ButtonStackLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // The package name is read before the kind is checked, so this dependency call
                // runs on every tap.
                string PackageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                if (TipoButton == _TipoButton.SonoAlCompleto)
                {
                    // Two awaited 30 ms fades make a short flash that finishes before the action
                    // starts.
                    await gradientView.FadeTo(0.5, 30);
                    await gradientView.FadeTo(1, 30);

                    if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                    {
                        PhoneDialer.Open(App.update.NumeroTelefono);
                    }
                    else
                    {
                        if (PackageName == "com.zenrevio.fitnesstime")
                        {
                            DataReader dataReader = new DataReader();
                            // The day is sent as six digits in day, month, year order. Any reply
                            // other than "OK" produces no visible result.
                            if (dataReader.PrenotaSospesoAdd(Giorno.ToString("ddMMyy"), PeriodoSospesa.TuttoIlGiorno, App.update.ServizioSelezionato, NomeOperatore) == "OK")
                            {
                                App.update.CountUpdate = 50;
                                ConfermaPopupPage page = new ConfermaPopupPage(CmpLingua.Confermato, CmpLingua.richiesta_accettata, NomeOperatore, 3000);
                                await PopupNavigation.Instance.PushAsync(page);
                                // Waits for the confirmation popup to close, after the 3000 passed
                                // to it, before switching to the requests tab.
                                await page.PopupClosedTask;
                                App.mainTabbedPage.SwitchToTabRichieste();
                            }
                        }
                        else
                        {
                            await PopupNavigation.Instance.PushAsync(new PrenotazioneSospesa(Giorno, NomeOperatore));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the user sees no message.
                Console.WriteLine("Errore ButtonStackLayout_Click" + ex.Message);
            }
        }


    }
}
