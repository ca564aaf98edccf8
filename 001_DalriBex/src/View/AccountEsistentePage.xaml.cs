/*
 * Login page for an existing account. The user picks a shop, types a username and password, and
 * the page checks them remotely before saving the account. Some package names get a fixed shop
 * name and key; every other package picks its shop from a popup. The Key field links the steps: it
 * is set by NegoziGet or NegozioSet, and both the login check and the password recovery request
 * read it. A recovery mode swaps the login fields for a mail field and a send button, and swaps
 * back after a successful send.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DalriBex.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountEsistentePage : ContentPage
    {
        /// <summary>
        /// Shop key sent with the login and recovery requests. It stays null until a shop is
        /// picked, either through NegoziGet or through NegozioSet.
        /// </summary>
        string Key;
        /// <summary>
        /// Taken from the constructor and stored as the Id of the account saved after a successful
        /// login.
        /// </summary>
        int Index;

        /// <summary>
        /// The width argument is not read anywhere in this constructor.
        /// </summary>
        public AccountEsistentePage(int index, double width)
        {
            InitializeComponent();

            Index = index;


            NegozioTipoLabel.Text = CmpLingua.Accedi_al_tuo_account;


            // Default prompt for the shop button, swapped below for a text matched to the running
            // package name. Unmatched packages keep the default. The login and recovery checks
            // read the button text to decide whether a shop has been chosen.
            string s_seleziona = CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_SALONE;
            // The package name is fetched again in each branch. The branches are exclusive, so at
            // most one replacement applies.
            if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fisioapp"))
            {

                s_seleziona = CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP;
            }
            else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.carwashapp"))
            {
                s_seleziona = CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio;
            }
            else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fitnesstime"))
            {
                s_seleziona = CmpLingua.CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA;
            }
            else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.servicetime"))
            {
                s_seleziona = CmpLingua.CLICCA_E_SELEZIONA_DOVE_REGISTRARTI;
            }

            NegozioButton.Text = s_seleziona;

            // Shop selection runs on the main thread half a second after construction. For
            // packages with a fixed shop, this overwrites the prompt text set just above.
            Device.BeginInvokeOnMainThread(async () => {

                //devo aspettare  un attimo per permettere allo stackLayout di prendere il posto in larghezza
                await Task.Delay(500);

                NegoziGet();
            });




        }

        /// <summary>
        /// Left empty, so shop selection starts only from the constructor and from the shop button.
        /// </summary>
        protected override void OnAppearing()
        {
        }

        /// <summary>
        /// Picks the shop in one of two ways. Known package names set the button text and Key
        /// directly with no user input. Any other package opens NegoziPopupPage and waits for it to
        /// close before reading the result. Exceptions are swallowed, so on failure the button and
        /// Key keep their current values.
        /// </summary>
        private async void NegoziGet()
        {
            try
            {
                string packageName = DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName();
                if (packageName == ("com.zenrevio.dalribex"))
                {
                    NegozioButton.Text = "Acconciature Altetix";
                    Key = "1234567890";

                }
                else if (packageName == ("com.velmetorfields.paddle"))
                {
                    NegozioButton.Text = "Velmetor fileds";
                    Key = "SHOP_KEY_PLACEHOLDER_1";

                }
                else if (packageName == ("com.zenrolin.barbers"))
                {
                    NegozioButton.Text = "Don Mike Barbers";
                    Key = "SHOP_KEY_PLACEHOLDER_2";

                }else if(packageName == ("com.barberia.tellerex"))
                {
                    NegozioButton.Text = "Barberia Tellerex";
                    Key = "SHOP_KEY_PLACEHOLDER_3";

                }
                else if (packageName == ("com.lorratro.barbers"))
                {
                    NegozioButton.Text = "Lorratro";
                    Key = "SHOP_KEY_PLACEHOLDER_4";

                }
                else if (packageName == ("com.dormevia.services"))
                {
                    NegozioButton.Text = "Dormevia";
                    Key = "SHOP_KEY_PLACEHOLDER_5";

                }
                else
                {
                    // A fresh popup is created on each call, so an earlier choice is not carried
                    // into the popup.
                    DalriBex.Pages.NegoziPopupPage NegoziPopupPage = new DalriBex.Pages.NegoziPopupPage();
                    await PopupNavigation.Instance.PushAsync(NegoziPopupPage, true);

                    // Execution pauses here until the popup closes, so the result fields are only
                    // read after the user has finished with it.
                    await NegoziPopupPage.PopupClosedTask;
                    // An empty Result_Negozio means nothing was picked. The button text and Key
                    // are then left unchanged, so a page still showing the prompt keeps failing
                    // the shop check in SalvaAccount.
                    if (NegoziPopupPage.Result_Negozio != "")
                    {
                        NegozioButton.Text = NegoziPopupPage.Result_Negozio;
                        Key = NegoziPopupPage.Result_Key;
                    }
                    
                }



            }
            catch (Exception exe)
            {
            }
        }


        /// <summary>
        /// Sets the shop name and key directly from outside the page. The effect is the same as a
        /// popup choice: later checks read the button text, and requests use the key.
        /// </summary>
        public void NegozioSet(string nome, string key)
        {
            try
            {
                NegozioButton.Text = nome;
                Key = key;
            }
            catch (Exception exe)
            {
            }
        }

        /// <summary>
        /// Not awaited, so any popups or navigation happen after the handler returns.
        /// </summary>
        private void SalvaButton_Clicked(object sender, EventArgs e)
        {
            SalvaAccount();
        }

        /// <summary>
        /// Closes the modal page without saving anything. The pop is not awaited.
        /// </summary>
        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            //tolgo la pagina di registrazione e mostro quella dello stack di prima
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Validates the form in order and stops at the first failure, showing a warning popup and
        /// returning before any network call. The order is: shop chosen, username not empty,
        /// password of at least 3 characters. For example, password "ab" has length 2 &lt; 3 and is
        /// rejected. If all checks pass, the credentials are tested remotely and the account is
        /// stored only when the reply starts with "OK".
        /// </summary>
        private async void SalvaAccount()
        {
            try
            {

                // A shop counts as chosen only when the button text no longer contains SELEZIONA
                // (in the app's language) in upper case. Picking a shop replaces the prompt text
                // with the shop name, which is what clears this check.
                if (NegozioButton.Text.ToUpper().Contains(CmpLingua.SELEZIONA))
                {
                    // The warning text is matched to the package name, using the same branches as
                    // the prompt in the constructor.
                    string avviso = CmpLingua.Clicca_in_alto_e_scegli_un_salone;
                    if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fisioapp"))
                    {

                        avviso = CmpLingua.Clicca_in_alto_e_scegli_uno_studio;
                    }
                    else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.carwashapp"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio;
                    }
                    else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fitnesstime"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_una_palestra;
                    }
                    else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.servicetime"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_un_attività;
                    }
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, avviso, true), true);
                    return;
                }

                // Whitespace-only input has a non-zero length and passes this check.
                if (UsernameEntry.Text == null || UsernameEntry.Text.Length == 0)
                {
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserirci_la_tua_username, true), true);
                    return;
                }
                if (PasswordEntry.Text == null || PasswordEntry.Text.Length < 3)
                {
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserirsci_la_tua_password, true), true);
                    return;
                }


                // Only the login fields and the shop are filled in. The personal fields are set to
                // empty strings.
                CmpAccount nuovoAccount = new CmpAccount();
                nuovoAccount.Id = Index;
                nuovoAccount.Key =Key;
                nuovoAccount.Nome = "";
                nuovoAccount.Cognome = "";
                nuovoAccount.Cellulare = ""; 
                nuovoAccount.Mail = "";
                nuovoAccount.Username = UsernameEntry.Text;
                nuovoAccount.Password = PasswordEntry.Text;
                // The stored shop name is the visible button text, not the key.
                nuovoAccount.Negozio = NegozioButton.Text;

                DataReader dataReader = new DataReader();
                // The reply is split on ';' and only the first field is read. For example,
                // "OK;..." gives risposta[0] == "OK". Any reply without ';' yields a single field
                // holding the whole string.
                string[] risposta = dataReader.InitTestGet(Key, UsernameEntry.Text, PasswordEntry.Text).Split(';');
                //" la richiesta di connessione è andata a buon fine
                if (risposta[0] == "OK")
                {
                    // These steps run in a fixed order. The waiting message is hidden and the
                    // indicator shown before the modal closes. ResetTutto runs only after the
                    // account is stored and the page has been popped. The tab switch comes last.
                    App.mainTabbedPage.orariPage.MessaggioAttesaSet(false);

                    //attivio l'activity indicator
                    App.mainTabbedPage.orariPage.RicezioneActivityIndicatorSet(true);

                    //mi segno l'account che mi serve per ricaricare anche in barba alla cache
                    App.dataStore.AddItem(nuovoAccount);

                    //chiudo la pagina
                    await this.Navigation.PopModalAsync();

                    //resetto le variabili
                    App.mainTabbedPage.orariPage.ResetTutto();

                    App.InitEseguito = false;
                    App.RichiestaInit = true;

                    //carico l'account e vado in prenotazione
                    App.mainTabbedPage.SwitchToTabOrari();


                }
                else
                {
                    // The only reply told apart from the rest is "ACCOUNT NON TROVATO", which asks
                    // the user to check username and password. Every other non-OK reply, including
                    // an empty one, shows the try-later message.
                    if (risposta[0] == "ACCOUNT NON TROVATO")
                    {
                        await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Problemi_di_accesso_verifica_username_e_password, true), true);

                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Problemi_di_accesso_riprova_più_tardi_grazie, true), true);

                    }
                    // After a failed login the page stays open with its fields intact, so the user
                    // can correct them and try again.
                    return;
                }
            }
            catch (Exception exe)
            {
            }
        }

        /// <summary>
        /// Reopens shop selection. For packages with a fixed shop, this just writes the same name
        /// and key again.
        /// </summary>
        private void NegozioButton_Clicked(object sender, EventArgs e)
        {
            NegoziGet();
        }

        private void MailInvioButton_Clicked(object sender, EventArgs e)
        {
      
        }

        /// <summary>
        /// Switches the page into recovery mode: the username, password, save and recovery-request
        /// controls are hidden, and the mail field and send button are shown. Only a successful
        /// send in InviaCredenzialiButton_Clicked switches the page back.
        /// </summary>
        private async void RichiestaRecuperoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                RichiestaRecuperoButton.IsVisible = false;
                StackUser.IsVisible = false;
                StackPassword.IsVisible = false;

                StackMail.IsVisible = true;
                SalvaButton.IsVisible = false;
                InviaCredenzialiButton.IsVisible = true;


                var avv = new DalriBex.Pages.AvvisoPopupPage(CmpLingua.Recupero_password, CmpLingua.Inserisci_la_tua_mail_per_ricevere, true);
                await PopupNavigation.Instance.PushAsync(avv, true);

               
            }
            catch (Exception exe)
            {
            }
        }

        /// <summary>
        /// Sends a password recovery request. It applies the same shop check as the login, then
        /// requires a non-empty mail. The mail format is not checked.
        /// </summary>
        private async void InviaCredenzialiButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                //controllo campi
                if (NegozioButton.Text.ToUpper().Contains(CmpLingua.SELEZIONA))
                {
                    string avviso = CmpLingua.Clicca_in_alto_e_scegli_un_salone;
                    if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fisioapp"))
                    {

                        avviso = CmpLingua.Clicca_in_alto_e_scegli_uno_studio;
                    } else  if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.carwashapp"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio;
                    }
                    else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.fitnesstime"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_una_palestra;
                    }
                    else if (DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName() == ("com.zenrevio.servicetime"))
                    {
                        avviso = CmpLingua.Clicca_in_alto_e_scegli_un_attività;
                    }
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, avviso, true), true);
                    return;
                }

                if (MailEntry.Text == null || MailEntry.Text.Length == 0)
                {
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserire_un_indirizzo_mail, true), true);
                    return;
                }

                //invio credenziali
                DataReader dataReader = new DataReader();
                // The request carries the shop key, the shop display name taken from the button,
                // and the mail address.
                string ret = dataReader.RecoveryPasswordGet(Key, NegozioButton.Text, MailEntry.Text);
                //lo resetto per poterlo effetturare di nuovo in futuro dalla stessa pagina

                if (ret == "OK")
                {
                   
                    // The login layout comes back only on success. After a failed send the page
                    // stays in mail mode, so the user can retry.
                    RichiestaRecuperoButton.IsVisible = true;
                    StackUser.IsVisible = true;
                    StackPassword.IsVisible = true;

                    StackMail.IsVisible = false;
                    SalvaButton.IsVisible = true;
                    InviaCredenzialiButton.IsVisible = false;

                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Confermato, CmpLingua.Ti_abbiamo_inviato_una_mail_con_un_link, true), true);

                }
                else
                {
                    // An empty reply, as from a network failure, gets the generic retry message.
                    if (ret == "")
                        ret = CmpLingua.Errore_prego_riprovare;
                    // Any reply other than "OK" is shown to the user as the message text itself,
                    // unless it is empty.
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, ret, true), true);

                }


            }
            catch (Exception exe)
            {
            }
        }


    }



}
