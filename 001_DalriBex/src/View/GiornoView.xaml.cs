/*
 * A Xamarin.Forms header for one day. It shows the day name, the operator's name with a font size
 * set by its length, the operator's photo from a server URL, an optional fidelity badge, and a
 * background colour picked by a flag. Tapping the photo fades it briefly and opens a social popup.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiornoView : ContentView
    {
        public DateTime Giorno;
        public string NomeOperatore;

        /// <summary>
        /// Only stores the values; the labels and photo are filled in by GiornoSet.
        /// </summary>
        public GiornoView(DateTime giorno, string nomeOperatore)
        {
            InitializeComponent();
            Giorno = giorno;
            NomeOperatore = nomeOperatore;
        }

        public void VerificaImmagineTopFidelity(bool PuntiDoppi, bool RiscuotiPremio)
        {
            try
            {
                // Collecting a reward outranks double points; with neither flag the badge is
                // hidden.
                if (RiscuotiPremio)
                {
                    FidelityImage.IsVisible = true;
                    FidelityImage.Source = "fidelityriscuotipremio.png";
                }
                else
                {
                    if (PuntiDoppi)
                    {
                        FidelityImage.IsVisible = true;
                        FidelityImage.Source = "fidelitypuntidoppi.png";
                    }
                    else
                    {
                        FidelityImage.IsVisible = false;
                    }
                }
            }
            catch (Exception) { 
            }
        }

        public void GiornoSet(DateTime Giorno, string Operatore, bool CambiaColore)
        {
            // Culture-dependent; in English, Monday 3 March gives "MON 3 MAR".
            NomeGiornoLabel.Text = Giorno.ToString("ddd d MMM").ToUpper();
            NomeOperatoreLabel.Text = Operatore;

            // A 12-character name gets size 10; names under 10 characters get 14.
            if (Operatore.Length < 10)
            {
                NomeOperatoreLabel.FontSize = 14;
            }
            else {
                NomeOperatoreLabel.FontSize = 10;
            }

            Task.Run(() =>
            {
                // The source is set on the main thread and built from App.ServerFoto,
                // "/operatori/", App.Prefisso and the operator name. It is cached for five
                // minutes, and the local foto.png is used if building the Uri throws.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        FotoOperatoreImage.Source = new UriImageSource()
                        {
                            Uri = new Uri(App.ServerFoto + "/operatori/" + App.Prefisso + "/" + Operatore + ".jpg"),
                            CachingEnabled = true,
                            CacheValidity = new TimeSpan(0, 0, 5, 0)
                        };
                    }
                    catch (Exception)
                    {
                        FotoOperatoreImage.Source = "foto.png";
                    }
                });
            });
            if (CambiaColore)
            {
                GiornoFrame.BackgroundColor = Color.FromHex(CmpColore.TopGiorno);
            }
            else
            {
                GiornoFrame.BackgroundColor = Color.FromHex(CmpColore.TopGiornoScuro);
            }
           
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Fades to half opacity and back, 30 ms each, as tap feedback before the popup
                // opens.
                await FotoOperatoreImage.FadeTo(0.5, 30);
                await FotoOperatoreImage.FadeTo(1, 30);
                await PopupNavigation.Instance.PushAsync(new Pages.SocialPage());
            }
            catch (Exception) { 
            }
        }
    }
}
