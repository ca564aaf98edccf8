/*
 * Popup that books a suspended appointment for one day and operator, asking only whether morning,
 * afternoon or any time suits. The constructor stores the day and operator, and picks a
 * close-button image by the running app's package name. Each period button calls InvioRichiesta,
 * which sends the request through DataReader. On success it closes the popup, shows a confirmation
 * and then opens the requests tab; otherwise it shows a warning. Every close path goes through
 * ClosePopup.
 */
using Rg.Plugins.Popup.Pages;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrenotazioneSospesa : PopupPage
    {
        /// <summary>
        /// Day to book; InvioRichiesta sends only its date part, as two-digit day, month and year.
        /// </summary>
        DateTime Giorno;
        string NomeOperatore = "";
        public PrenotazioneSospesa(DateTime giorno, string nomeOperatore)
        {
            InitializeComponent();
            // Background taps still close the popup, but through OnBackgroundClicked, so that
            // ClosePopup's behaviour applies.
            CloseWhenBackgroundIsClicked = false;
            Giorno = giorno;
            NomeOperatore = nomeOperatore;

            // An unlisted package name keeps the image set in the XAML.
            var appVersionAndBuild = DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>();
            if (appVersionAndBuild.GetPackageName() == "com.zenrevio.servicetime")
            {
                CloseImage.Source = "close_circle_button_bookapp.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.zenrevio.beautyapp")
            {
                CloseImage.Source = "close_circle_button_timebeauty.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.zenrevio.fitnesstime")
            {
                CloseImage.Source = "close_circle_button_fitnesstime.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.jalritra.paddle")
            {
                CloseImage.Source = "close_circle_button_jalritra.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.zenrolin.barbers")
            {
                CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.barberia.tellerex")
            {
                CloseImage.Source = "close_circle_button_barberiatellerex.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.lorratro.barbers")
            {
                CloseImage.Source = "close_circle_button_lorratro.png";
            }
            else if (appVersionAndBuild.GetPackageName() == "com.dormevia.services")
            {
                CloseImage.Source = "close_circle_button_dormevia.png";
            }

        }

        /// <summary>
        /// Being async void, callers never await it. Any exception is swallowed by the empty catch,
        /// so no popup appears in that case.
        /// </summary>
        private async void InvioRichiesta(PeriodoSospesa tipo)
        {
            try
            {
                DataReader dataReader = new DataReader();
                // The service comes from the app-wide App.update, so it must be set before this
                // popup is used.
                string risposta = dataReader.PrenotaSospesoAdd(Giorno.ToString("ddMMyy"), tipo, App.update.ServizioSelezionato, NomeOperatore);
                if (risposta == "OK")
                {
                    App.update.CountUpdate = 50;
                    // The popup stack is cleared first, so the confirmation is not shown over this
                    // page.
                    ClosePopup();
                    ConfermaPopupPage confPopup = new ConfermaPopupPage(CmpLingua.Confermato, CmpLingua.richiesta_accettata, NomeOperatore, 3000);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(confPopup);
                    // Waiting for the confirmation to close means the tab switch happens only
                    // after the user has seen it.
                    await confPopup.PopupClosedTask;
                    App.mainTabbedPage.SwitchToTabRichieste();
                }
                else
                {
                    // A refusal is shown as the server wrote it; an empty reply, as from a network
                    // failure, gets the generic retry message.
                    if (risposta == "")
                        risposta = CmpLingua.Errore_prego_riprovare;
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, risposta, true));
                }
            }
            catch (Exception)
            {

            }
        }
        private void MattinoButton_Clicked(object sender, EventArgs e)
        {
            InvioRichiesta(PeriodoSospesa.Mattina);
        }

        private void PomeriggioButton_Clicked(object sender, EventArgs e)
        {
            InvioRichiesta(PeriodoSospesa.Pomeriggio);
        }

        private void IndifferenteButton_Clicked(object sender, EventArgs e)
        {
            InvioRichiesta(PeriodoSospesa.TuttoIlGiorno);
        }

        private void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        protected override bool OnBackgroundClicked()
        {
            ClosePopup();
            // Returning false leaves the plugin's own close step unused, because ClosePopup has
            // already cleared the stack.
            return false;
        }

        private async void ClosePopup()
        {
            // PopAllAsync removes every popup on the stack, not just this one.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
    }
}
