/*
 * Shows an account registration form, checks its fields one after another, sends the new account
 * to the server through DataReader.ClienteAdd and stores it locally only when the server answers
 * "OK". The Key and posizione fields hold the place the account is registered with, and they keep
 * whatever was set last: NegoziGet (a fixed value for some builds, the shop popup for the rest),
 * OnAppearing's licence lookup, or LicenzeAggiuntive_Tapped. The constructor queues NegoziGet half
 * a second after construction, so choosing a shop starts without a tap. After a successful save
 * the page offers a profile photo, closes itself, sets App.InitEseguito to false and
 * App.RichiestaInit to true, and switches to the Orari tab.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DalriBex.Data;
using DalriBex.Foto;
using DalriBex.Interface;
using DalriBex.Pages;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountCreaPage : ContentPage
    {
        /// <summary>
        /// Position of the chosen shop, as returned by the shop popup; null for the single-shop
        /// builds, which makes SalvaAccount send "0" and "0" as coordinates.
        /// </summary>
        public Position posizione;
        /// <summary>
        /// Identifies the shop or licence the account is registered with; it is passed to
        /// ClienteAdd and copied into CmpAccount.Key, and stays null until one of the selection
        /// paths sets it.
        /// </summary>
        private string Key;
        /// <summary>
        /// Becomes the Id of the CmpAccount built in SalvaAccount.
        /// </summary>
        private int Index;

        /// <summary>
        /// index is kept in Index and later becomes the new account's Id.
        /// </summary>
        public AccountCreaPage(int index, double width)
        {
            InitializeComponent();

            // The picker starts on its minimum date, 01/01/1900, and SalvaAccount treats exactly
            // that value as "no birth date chosen" and asks the user about it.
            DataNascitaDatePicker.MinimumDate = DateTime.Parse("01/01/1900");
            DataNascitaDatePicker.MaximumDate = DateTime.Parse("01/01/2020");
            DataNascitaDatePicker.Date = DateTime.Parse("01/01/1900");

            Index = index;
            NegozioTipoLabel.Text = CmpLingua.Crea_il_tuo_account;

            // The button text doubles as selection state: SalvaAccount blocks the save while the
            // upper-cased text contains CmpLingua.SELEZIONA, and NegoziGet replaces it with the
            // shop name once one is chosen.
            string testoNegozio = CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_SALONE;
            // The prompt wording depends on the package name of the running build; any package not
            // listed keeps the generic shop wording.
            string packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
            if (packageName == "com.zenrevio.fisioapp")
            {
                testoNegozio = CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP;
            }
            else if (packageName == "com.zenrevio.carwashapp")
            {
                testoNegozio = CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio;
            }
            else if (packageName == "com.zenrevio.fitnesstime")
            {
                testoNegozio = CmpLingua.CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA;
            }
            else if (packageName == "com.zenrevio.servicetime")
            {
                testoNegozio = CmpLingua.CLICCA_E_SELEZIONA_DOVE_REGISTRARTI;
            }
            NegozioButton.Text = testoNegozio;

            // Queued on the main thread and delayed by 500 ms, so OnAppearing's licence lookup has
            // usually set Key first, and the single-shop branches of NegoziGet then keep that Key
            // instead of their fixed one.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(500);
                NegoziGet();
            });
        }

        /// <summary>
        /// Runs on every appearance, so a licence chosen elsewhere is picked up again whenever the
        /// page returns to view.
        /// </summary>
        protected override void OnAppearing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // When the device has associated licences, the licence row replaces the shop
                // button and its Key is the one registered with. The stored selection falls back
                // to the first licence when nothing has been saved yet.
                if (App.LicenzeAssociate.Count > 0)
                {
                    // If the stored key matches no associated licence, the loop sets neither the
                    // labels nor Key, yet the licence row is still shown in place of the button.
                    string keySelezionata = DataStore.ValoreGet("LicenzeAggiuntivaSelezionata", App.LicenzeAssociate[0].Key);
                    for (int i = 0; i < App.LicenzeAssociate.Count; i++)
                    {
                        if (App.LicenzeAssociate[i].Key == keySelezionata)
                        {
                            LicenzeAggiuntiveNomeLabel.Text = App.LicenzeAssociate[i].NomeLicenza;
                            LicenzeAggiuntiveIndirizzoLabel.Text = App.LicenzeAssociate[i].Indirizzo;
                            Key = App.LicenzeAssociate[i].Key;
                            break;
                        }
                    }
                    NegozioButtonStackLayout.IsVisible = false;
                    LicenzeAggiuntiveStackLayout.IsVisible = true;
                    return;
                }
                LicenzeAggiuntiveStackLayout.IsVisible = false;
            });
        }

        /// <summary>
        /// Called without being awaited, both from the constructor and from the button; any
        /// exception in the body is caught and ignored, leaving the fields that were already set.
        /// </summary>
        private async void NegoziGet()
        {
            try
            {
                string packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                if (packageName == "com.zenrevio.dalribex")
                {
                    NegozioButton.Text = "Acconciature Altetix";
                    // The ?? keeps a Key already set by the licence row; only when Key is still
                    // null does the build's fixed value apply.
                    Key = Key ?? "1234567890";
                    posizione = null;
                    return;
                }
                if (packageName == "com.velmetorfields.paddle")
                {
                    NegozioButton.Text = "Velmetor fileds";
                    Key = Key ?? "0233691016";
                    posizione = null;
                    return;
                }
                if (packageName == "com.zenrolin.barbers")
                {
                    NegozioButton.Text = "ZenroLin Barbers";
                    Key = Key ?? "1001181317";
                    posizione = null;
                    return;
                }
                if (packageName == "com.barberia.tellerex")
                {
                    NegozioButton.Text = "Barberia Tellerex";
                    Key = Key ?? "0377838840";
                    posizione = null;
                    return;
                }
                if (packageName == "com.lorratro.barbers")
                {
                    NegozioButton.Text = "Lorratro";
                    Key = Key ?? "0458191531";
                    posizione = null;
                    return;
                }
                if (packageName == "com.dormevia.services")
                {
                    NegozioButton.Text = "Dormevia";
                    Key = Key ?? "1701201720";
                    posizione = null;
                    return;
                }

                // Builds tied to a single shop return above with a fixed Key, unless the licence row
                // shown in place of the button has set one, and no position. Every other build lets
                // the user pick from the popup.
                NegoziPopupPage negoziPopupPage = new NegoziPopupPage();
                await PopupNavigation.Instance.PushAsync(negoziPopupPage, true);
                await negoziPopupPage.PopupClosedTask;
                // An empty Result_Negozio means the popup closed without a choice, so the previous
                // button text, Key and position stay as they were.
                if (negoziPopupPage.Result_Negozio != "")
                {
                    NegozioButton.Text = negoziPopupPage.Result_Negozio;
                    Key = negoziPopupPage.Result_Key;
                    posizione = negoziPopupPage.Result_Posizione;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the save without awaiting it; SalvaAccount reports every outcome itself through
        /// popups.
        /// </summary>
        private void SalvaButton_Clicked(object sender, EventArgs e)
        {
            SalvaAccount();
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            // Closes the modal form without saving anything locally or on the server.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Awaits only the push of the warning popup, not its closing, so the calling check returns
        /// while the popup is still on screen.
        /// </summary>
        private async Task Avviso(string messaggio)
        {
            await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, messaggio, true), true);
        }

        /// <summary>
        /// The checks run in a fixed order and the first one that fails shows its message and ends
        /// the save, so a form with several problems reports only the earliest. The birth date
        /// prompt comes after the password checks but before the password-equals-username check.
        /// </summary>
        private async void SalvaAccount()
        {
            try
            {
                // Text still showing the prompt means no shop was chosen; the warning names the
                // kind of place for the current build, with the shop wording as the default.
                if (NegozioButton.Text.ToUpper().Contains(CmpLingua.SELEZIONA))
                {
                    string messaggio = CmpLingua.Clicca_in_alto_e_scegli_un_salone;
                    string packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                    if (packageName == "com.zenrevio.fisioapp")
                    {
                        messaggio = CmpLingua.Clicca_in_alto_e_scegli_uno_studio;
                    }
                    else if (packageName == "com.zenrevio.carwashapp")
                    {
                        messaggio = CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio;
                    }
                    else if (packageName == "com.zenrevio.fitnesstime")
                    {
                        messaggio = CmpLingua.Clicca_in_alto_e_scegli_una_palestra;
                    }
                    else if (packageName == "com.zenrevio.servicetime")
                    {
                        messaggio = CmpLingua.Clicca_in_alto_e_scegli_un_attività;
                    }
                    await Avviso(messaggio);
                    return;
                }
                if (NomeEntry.Text == null || NomeEntry.Text.Length == 0)
                {
                    await Avviso(CmpLingua.Inserire_un_nome);
                    return;
                }
                if (CognomeEntry.Text == null || CognomeEntry.Text.Length == 0)
                {
                    await Avviso(CmpLingua.Inserire_un_cognome);
                    return;
                }
                // Only the length is checked: "12345678" (8 characters) is rejected and any text
                // of 9 or more characters passes, digits or not.
                if (CellulareEntry.Text == null || CellulareEntry.Text.Length < 9)
                {
                    await Avviso(CmpLingua.Inserire_un_numero_di_cellulare);
                    return;
                }
                if (UsernameEntry.Text == null || UsernameEntry.Text.Length == 0)
                {
                    await Avviso(CmpLingua.Inserire_una_username);
                    return;
                }
                // Username rules: no trailing dot, no spaces, then only ASCII letters, digits and
                // dots. "mario.rossi" passes, "mario." fails here, and "mario rossi" fails at the
                // space check before the regex, so the user gets the specific message.
                if (UsernameEntry.Text.EndsWith("."))
                {
                    await Avviso(CmpLingua.La_username_non_può_finire_con_un_punto);
                    return;
                }
                if (UsernameEntry.Text.Contains(" "))
                {
                    await Avviso(CmpLingua.La_username_non_può_contenere_spazi);
                    return;
                }
                if (!SoloCaratteriConsentiti(UsernameEntry.Text))
                {
                    await Avviso(CmpLingua.La_username_non_può_contenere_caratteri_speciali);
                    return;
                }
                if (!PrivacySwitch.IsToggled)
                {
                    await Avviso(CmpLingua.Accettare_il_trattamento_dei_dati_personali);
                    return;
                }
                if (!CondizioniSwitch.IsToggled)
                {
                    await Avviso(CmpLingua.Accettare_i_termini_e_le_condizioni_d_uso);
                    return;
                }
                // Password needs at least 6 characters, no "/", and must match the confirmation
                // field exactly.
                if (PasswordEntry.Text == null || PasswordEntry.Text.Length < 6)
                {
                    await Avviso(CmpLingua.Inserire_una_password_di_almento_6_cifre);
                    return;
                }
                if (PasswordEntry.Text.Contains("/"))
                {
                    await Avviso(CmpLingua.La_password_non_può_contenere_il_carattere);
                    return;
                }
                if (PasswordEntry.Text != ConfermaPasswordEntry.Text)
                {
                    await Avviso(CmpLingua.La_conferma_password_deve_essere_uguale_alla_password);
                    return;
                }

                // MinValue is kept only if reading the picker throws; it does not equal the 1900
                // value, so no prompt appears and MinValue is stored as the birth date.
                DateTime dataNascita = DateTime.MinValue;
                try
                {
                    dataNascita = DataNascitaDatePicker.Date;
                }
                catch (Exception)
                {
                }

                RichiestaConfermaPopupPage richiesta;
                // If the user tapped the date row, DataNascitaDatePicker_Tapped has already moved
                // the date to 01/01/2000, so this prompt is skipped unless the user picked
                // 01/01/1900 again.
                if (dataNascita == DateTime.Parse("01/01/1900"))
                {
                    richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Imposta_la_tua_data_di_nascita, CmpLingua.SI, CmpLingua.NON_ORA, "", false, true, false, Keyboard.Default);
                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    await richiesta.PopupClosedTask;
                    // SI is the first button: the user wants to set the date, so the
                    // save stops and the form stays open. Any other answer goes on with the 1900
                    // value as the stored birth date.
                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        return;
                    }
                    // Assigns the value the date already has; the account is saved with
                    // 01/01/1900.
                    dataNascita = DateTime.Parse("01/01/1900");
                }

                if (PasswordEntry.Text == UsernameEntry.Text)
                {
                    await Avviso(CmpLingua.La_password_deve_essere_diversa_dalla_username);
                    return;
                }

                // Coordinates are sent as strings formatted by ToString() with the current
                // culture, or "0" and "0" when no shop position is known.
                string[] coordinate = new string[2];
                if (posizione != null)
                {
                    coordinate[0] = posizione.Latitude.ToString();
                    coordinate[1] = posizione.Longitude.ToString();
                }
                else
                {
                    coordinate[0] = "0";
                    coordinate[1] = "0";
                }

                // Mail and CodiceAmico are copied without any check, so they may be null or empty.
                CmpAccount AccountNew = new CmpAccount();
                AccountNew.Id = Index;
                AccountNew.Key = Key;
                AccountNew.Nome = NomeEntry.Text;
                AccountNew.Cognome = CognomeEntry.Text;
                AccountNew.Cellulare = CellulareEntry.Text;
                AccountNew.Mail = MailEntry.Text;
                AccountNew.Username = UsernameEntry.Text;
                AccountNew.Password = PasswordEntry.Text;
                AccountNew.Negozio = NegozioButton.Text;
                AccountNew.DataNascita = dataNascita;
                AccountNew.CodiceAmico = CodiceAmico.Text;

                DataReader dataReader = new DataReader();
                // Synchronous call: "OK" is success, an empty string is replaced by the generic
                // registration-problem message, and any other text is shown to the user as the
                // reason.
                string risultato = dataReader.ClienteAdd(Key, AccountNew, coordinate[0], coordinate[1]);
                if (risultato != "OK")
                {
                    if (risultato == "")
                    {
                        risultato = CmpLingua.Problemi_con_la_registrazione_riprovare_più_tardi_grazie;
                    }
                    await Avviso(risultato);
                    return;
                }

                // The account reaches the local store only after the server has accepted it.
                App.dataStore.AddItem(AccountNew);

                AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.La_tua_registrazione_è_conclusa, CmpLingua.grazie_per_esserti_registrato_appena, true);
                await PopupNavigation.Instance.PushAsync(page, true);
                await page.PopupClosedTask;

                // The registration is already complete at this point, so the photo question cannot
                // undo or block it.
                richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Vuoi_impostare_una_foto_per_il_tuo_account, CmpLingua.SI, CmpLingua.NO, "", false, true, false, Keyboard.Default);
                await PopupNavigation.Instance.PushAsync(richiesta, true);
                await richiesta.PopupClosedTask;
                // Here SI means the user wants a profile photo. The photo is requested
                // for the account already saved, and the page closes afterwards whatever the
                // picker returned.
                if (richiesta.Result == _RES_CONFERMA_.SI)
                {
                    // The photo flow is queued on the main thread and SalvaAccount returns at
                    // once; closing the page and setting the App flags happen inside the queued
                    // work after the photo step. A picker result that is neither Camera nor
                    // Galleria takes no photo but still closes the page.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        FotoAccount fotoAccount = new FotoAccount();
                        FotoCameraGalleryPopupPage fotoCameraGalleryPopupPage = new FotoCameraGalleryPopupPage();
                        await PopupNavigation.Instance.PushAsync(fotoCameraGalleryPopupPage, true);
                        await fotoCameraGalleryPopupPage.PopupClosedTask;
                        if (fotoCameraGalleryPopupPage.Result == _TIPO_FOTO.Camera)
                        {
                            await fotoAccount.FotoCameraAccountGet(AccountNew);
                        }
                        else if (fotoCameraGalleryPopupPage.Result == _TIPO_FOTO.Galleria)
                        {
                            await fotoAccount.FotoGalleriaAccountGet(AccountNew);
                        }
                        await Navigation.PopModalAsync();
                        // Only the photo path calls ResetTutto on the Orari page before switching
                        // to it.
                        App.mainTabbedPage.orariPage.ResetTutto();
                        App.InitEseguito = false;
                        App.RichiestaInit = true;
                        App.mainTabbedPage.SwitchToTabOrari();
                    });
                    return;
                }

                // Same exit as the photo path but without the ResetTutto call.
                await Navigation.PopModalAsync();
                App.InitEseguito = false;
                App.RichiestaInit = true;
                App.mainTabbedPage.SwitchToTabOrari();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches one or more ASCII letters, digits or dots, e.g. "anna.b92" matches and "anna_b"
        /// does not; an empty string would not match, but empty usernames are rejected earlier. A
        /// new Regex is built on each call.
        /// </summary>
        private bool SoloCaratteriConsentiti(string value)
        {
            Regex regex = new Regex("^[a-zA-Z0-9.]+$");
            return regex.IsMatch(value);
        }

        /// <summary>
        /// Opens the privacy page through Xamarin.Essentials.Launcher outside the app; a failure to
        /// open is caught and ignored.
        /// </summary>
        private async void PrivacyButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Italiano (also the default when nothing is stored) opens the first page, and
                // any other value opens the English page.
                if (DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) == ((int)Lingua_.Italiano).ToString())
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.dalribex.example/privacy"));
                    return;
                }
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.dalribex.example/privacy-en"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks the terms page with the same language rule as PrivacyButton_Clicked.
        /// </summary>
        private async void CondizioniButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) == ((int)Lingua_.Italiano).ToString())
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.dalribex.example/termini"));
                    return;
                }
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://www.dalribex.example/termini-en"));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets the user choose again; for the single-shop builds this only rewrites the button
        /// text and keeps the existing Key.
        /// </summary>
        private void NegozioButton_Clicked(object sender, EventArgs e)
        {
            NegoziGet();
        }

        /// <summary>
        /// Shows the picker and moves it to 01/01/2000, so that value, rather than the 1900 value,
        /// is saved unless the user changes it; Focus opens the date picker.
        /// </summary>
        private void DataNascitaDatePicker_Tapped(object sender, EventArgs e)
        {
            DataNascitaDatePicker.IsVisible = true;
            DataNascitaDatePicker.Date = DateTime.Parse("01/01/2000");
            DataNascitaDatePicker.Focus();
        }

        /// <summary>
        /// A null result means the dialog was closed without a choice. A chosen licence is saved
        /// under the same key OnAppearing reads, so it is shown again on later appearances and used
        /// as the Key for registration.
        /// </summary>
        private async void LicenzeAggiuntive_Tapped(object sender, EventArgs e)
        {
            DialogLicenzaAssociataPoppup page = new DialogLicenzaAssociataPoppup();
            await PopupNavigation.Instance.PushAsync(page, true);
            await page.PopupClosedTask;
            if (page.result != null)
            {
                App.LicenzeAssociataSelezionata = page.result;
                DataStore.ValoreSet("LicenzeAggiuntivaSelezionata", App.LicenzeAssociataSelezionata.Key);
                LicenzeAggiuntiveNomeLabel.Text = App.LicenzeAssociataSelezionata.NomeLicenza;
                LicenzeAggiuntiveIndirizzoLabel.Text = App.LicenzeAssociataSelezionata.Indirizzo;
                Key = App.LicenzeAssociataSelezionata.Key;
            }
        }
    }
}
