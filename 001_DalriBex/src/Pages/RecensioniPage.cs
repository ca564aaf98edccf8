/*
 * A popup that collects a 1–5 star rating and a short review text, then sends them, with the
 * values given to the constructor, through DataReader.ConfermaRecensione2. The constructor picks
 * the label texts from the description and the privacy flag, and each star handler records the
 * chosen count in StellineImpostate. The send handler checks the rating and text, submits them,
 * and on success removes the review notifications from the app's notification list. Callers can
 * await PopupClosedTask to learn when the popup closes, but the task only exists once the page has
 * appeared. Leaving through the exit button asks for confirmation first.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecensioniPage : PopupPage
    {
        /// <summary>
        /// Holds 0 while no star has been picked, and the send handler refuses to submit in that
        /// case. The star handlers set it from 1 to 5.
        /// </summary>
        private int StellineImpostate = 0;
        /// <summary>
        /// These four values are only stored here and passed unchanged to ConfermaRecensione2 when
        /// the review is sent.
        /// </summary>
        private string NomeBuono = "";
        private string Privata = "";
        private string Prefisso = "";
        private string Username = "";

        /// <summary>
        /// A new source is created each time the page appears and completed when it disappears, so
        /// PopupClosedTask reflects the current showing.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask
        {
            get { return taskCompletionSource.Task; }
        }
        public RecensioniPage(string nomeBuono, string descrizione, string privata, string prefisso, string username)
        {
            InitializeComponent();

            // Tapping outside the popup does not dismiss it. The popup closes only through the
            // exit confirmation or the send result paths.
            this.CloseWhenBackgroundIsClicked = false;

            ExtraLabel.Text = descrizione;

            NomeBuono = nomeBuono;
            Privata = privata;
            Prefisso = prefisso;
            Username = username;

            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            // A non-empty description is shown in ExtraLabel and gets the thank-you title for
            // reviews. An empty one hides the label and uses the general thanks text.
            if(descrizione.Length > 0)
            {
                ExtraLabel.IsVisible = true;
                TitoloLabel2.Text = CmpLingua.Per_ringraziarti_della_tua_recensione;
            }
            else
            {
                ExtraLabel.IsVisible = false;
                TitoloLabel2.Text = CmpLingua.Ti_ringraziamo_per_il_tuo_aiuto_migliorerà_i_nostri_servizi;
            }

            // Only "0" means the review is public on the website. Any other value, including an
            // empty string, shows the private-review text.
            if(privata == "0")
            {
                TitoloLabel3.Text = CmpLingua.La_tua_recensione_sarà_pubblicata_sul_nostro_sito_web;
            }
            else
            {
                TitoloLabel3.Text = CmpLingua.La_tua_recensione_sarà_privata_e_visibile_solo_dal_titolare_dellattività;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Creating the source here rather than in the constructor gives each appearance of the
            // page its own task to await.
            taskCompletionSource = new TaskCompletionSource<bool>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completing the task here resumes any caller awaiting PopupClosedTask as soon as the
            // popup leaves the screen.
            taskCompletionSource.SetResult(true);
        }

        /// <summary>
        /// Pops every popup on the stack, not just this one. Because it is async void, callers
        /// continue without waiting for the pops to finish.
        /// </summary>
        private async void CloseAllPopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
        private async void EsciButton_Clicked(object sender, EventArgs e)
        {
            // The confirmation popup is awaited through its PopupClosedTask before Result is read,
            // so the answer is final when it is checked.
            RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Vuoi_annullare_la_tua_recensione, CmpLingua.SI, CmpLingua.NO, "", false, false, false, Keyboard.Default);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta);
            await richiesta.PopupClosedTask;

            // Only SI closes the popups. Any other answer keeps the review open.
            if (richiesta.Result == _RES_CONFERMA_.SI)
                CloseAllPopup();
        }
        /// <summary>
        /// In the star handlers, stellina2.png marks a selected star and stellina1.png an
        /// unselected one. Star N fills stars 1 to N, so clicking Stellina3 fills three stars and
        /// stores 3.
        /// </summary>
        private void Stellina1_Clicked(object sender, EventArgs e)
        {
            Stellina1.Source = "stellina2.png";
            Stellina2.Source = "stellina1.png";
            Stellina3.Source = "stellina1.png";
            Stellina4.Source = "stellina1.png";
            Stellina5.Source = "stellina1.png";

            StellineImpostate = 1;
        }
        private void Stellina2_Clicked(object sender, EventArgs e)
        {
            Stellina1.Source = "stellina2.png";
            Stellina2.Source = "stellina2.png";
            Stellina3.Source = "stellina1.png";
            Stellina4.Source = "stellina1.png";
            Stellina5.Source = "stellina1.png";

            StellineImpostate = 2;
        }
        private void Stellina3_Clicked(object sender, EventArgs e)
        {
            Stellina1.Source = "stellina2.png";
            Stellina2.Source = "stellina2.png";
            Stellina3.Source = "stellina2.png";
            Stellina4.Source = "stellina1.png";
            Stellina5.Source = "stellina1.png";

            StellineImpostate = 3;
        }
        private void Stellina4_Clicked(object sender, EventArgs e)
        {
            Stellina1.Source = "stellina2.png";
            Stellina2.Source = "stellina2.png";
            Stellina3.Source = "stellina2.png";
            Stellina4.Source = "stellina2.png";
            Stellina5.Source = "stellina1.png";

            StellineImpostate = 4;
        }
        private void Stellina5_Clicked(object sender, EventArgs e)
        {
            Stellina1.Source = "stellina2.png";
            Stellina2.Source = "stellina2.png";
            Stellina3.Source = "stellina2.png";
            Stellina4.Source = "stellina2.png";
            Stellina5.Source = "stellina2.png";

            StellineImpostate = 5;
        }
        /// <summary>
        /// The checks run in order: a rating first, then text of at least 4 characters. For
        /// example, "Ok!" has 3 characters and is rejected. Both warnings leave the review open for
        /// editing.
        /// </summary>
        private async void InviaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if(StellineImpostate == 0)
                {
                    var pageRichiesta2 = new AvvisoPopupPage2(CmpLingua.Attenzione, CmpLingua.Clicca_sulle_stelline_che_ci_meritiamo);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pageRichiesta2);
                }
                else if (RecensioneEditor.Text == null || RecensioneEditor.Text.Length < 4)
                {
                    var pageRichiesta2 = new AvvisoPopupPage2(CmpLingua.Attenzione, CmpLingua.Scrivi_una_breve_recensione_grazie);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pageRichiesta2);                
                }
                else
                {
                    DataReader reader = new DataReader();
                    // Every slash becomes a hyphen, so "a/b" is sent as "a-b". Because the
                    // editor's own text is overwritten, the user sees the change as well.
                    RecensioneEditor.Text = RecensioneEditor.Text.Replace("/", "-");
                    // "OK" means success. Any other non-empty string is a message to show the
                    // user. An empty string falls back to a generic retry error.
                    string result = reader.ConfermaRecensione2(StellineImpostate, RecensioneEditor.Text, NomeBuono, Privata, Prefisso, Username);
                    if (result == "OK")
                    {
                        AvvisoPopupPage pageRichiesta = new AvvisoPopupPage(CmpLingua.Completato, CmpLingua.Grazie_mille_per_la_tua_recensione, true);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pageRichiesta);

                        //ELIMINO LA NOTIFICA
                        App.mainTabbedPage.menuAltroPage.notifiche.ElencoNotifiche.RemoveAll(x => x.CodiceNotifica == (int)CodiceNotifica_.Recensione);
                        // Refreshes the displayed list after the RemoveAll above dropped every
                        // notification whose code is the review code.
                        App.mainTabbedPage.menuAltroPage.notifiche.AggiornaElenco();
                    }
                    else if (result.Length > 0)
                    {
                        AvvisoPopupPage2 pageRichiesta = new AvvisoPopupPage2(CmpLingua.Attenzione, result);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pageRichiesta);
                        // Waits for the user to close the message before popping all popups, so
                        // the message stays readable.
                        await pageRichiesta.PopupClosedTask;
                        CloseAllPopup();
                    }
                    else
                    {
                        // Unlike the message branch, this one leaves the review open so the user
                        // can try sending again.
                        AvvisoPopupPage2 pageRichiesta = new AvvisoPopupPage2(CmpLingua.Attenzione, CmpLingua.Errore_invio_riprovare);
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pageRichiesta);
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
