/*
 * Lets the user edit their account on a modal page, or only set a birth date when opened with
 * soloDataDiNascita true. The constructor reads the account from the server through AccountGet
 * into AccountEditOld. That object is then the baseline for saving, deleting, logging out and
 * changing the photo. If the read fails, the page warns the user and closes. Saving checks the
 * phone number, password and birth date, then sends the update using the old username and
 * password. On success it refreshes the local store and moves the app to the Orari tab. Delete and
 * logout both remove the local account and its notification topic, but only delete asks the server
 * first.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountEditPage : ContentPage
    {
        /// <summary>
        /// Account as returned by the server, with Id, Negozio and Key copied from the caller's
        /// account. It stays null if the read or parsing fails, and SalvaAccount edits this same
        /// object in place.
        /// </summary>
        CmpAccount AccountEditOld;
        /// <summary>
        /// Key and Username come from the caller's account, not the server reply; they build the
        /// photo URL and the notification topic name.
        /// </summary>
        string Key;
        string Username;
        bool SoloDataDiNascita;
        /// <summary>
        /// ClienteGet is called without await, so the success path of AccountGet finishes before
        /// the constructor goes on; only the failure path's popup and page close run later.
        /// </summary>
        public AccountEditPage(CmpAccount account, bool soloDataDiNascita)
        {
            InitializeComponent();

            // The picker bounds and default are set before AccountGet, so a stored birth date
            // inside the range can replace the default.
            DataNascitaDatePicker.MinimumDate = DateTime.Parse("01/01/1900");
            DataNascitaDatePicker.MaximumDate = DateTime.Parse("01/01/2020");
            DataNascitaDatePicker.Date = DateTime.Parse("01/01/2000");

            AccountGet(account);
            Key = account.Key;
            Username = account.Username;
            SoloDataDiNascita = soloDataDiNascita;

            // The photo URL is built from the server base, App.Prefisso, the username and the
            // suffix "_1.jpg". For username "mario" it ends in "/mario_1.jpg".
            FotoImage.Source = App.ServerFoto + "/account/" + App.Prefisso + "/" + Username + "_1.jpg";
            // The image stays hidden until the image loader cache has been emptied, so an old
            // cached copy is not shown first.
            FotoImage.IsVisible = false;
            // The work started here switches straight back to the main thread, so the file
            // deletion runs on the UI thread; the constructor does not wait for it.
            _ = Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Every file in the image loader cache folder is deleted, not just this
                        // photo, so the image is fetched again rather than read from cache.
                        foreach (string file in Directory.GetFiles(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".config", ".isolated-storage", "ImageLoaderCache")))
                        {
                            File.Delete(file);
                        }

                        await Task.Delay(250);
                        FotoImage.IsVisible = true;
                    }
                    catch (Exception EccezioneF)
                    {
                        // No cache folder yet: there is nothing to empty, and the photo shows.
                        FotoImage.IsVisible = true;
                    }
                });
            });
        }
        protected override void OnAppearing()
        {

            // Birth-date-only mode hides the phone, mail, username, password and photo sections
            // and the delete button, and sets a different title.
            if (SoloDataDiNascita)
            {
                TitoloLabel.Text = CmpLingua.Imposta_la_tua_data_di_nascita;
                CellulareStack.IsVisible = false;
                MailStack.IsVisible = false;
                UsernameStack.IsVisible = false;
                PasswordStack.IsVisible = false;
                ConfermaPasswordStack.IsVisible = false;
                FotoStack.IsVisible = false;
                EliminaButton.IsVisible = false;
            }
            else
            {
                TitoloLabel.Text = CmpLingua.MODIFICA_IL_TUO_ACCOUNT;
            }
        }
        /// <summary>
        /// Fills the entries from the server copy of the account, looked up with the caller's
        /// username and password. Any parsing error is swallowed and leaves AccountEditOld null.
        /// </summary>
        private async void AccountGet(CmpAccount account)
        {
            try
            {
                DataReader dataReader = new DataReader();
                try
                {
                    AccountEditOld = Newtonsoft.Json.JsonConvert.DeserializeObject<CmpAccount>(dataReader.ClienteGet(account.Username, account.Password));
                }
                catch { }
                if (AccountEditOld != null)
                {
                    AccountEditOld.Id = account.Id;
                    AccountEditOld.Negozio = account.Negozio;
                    AccountEditOld.Key = account.Key;
                    NomeEntry.Text = AccountEditOld.Nome;
                    CognomeEntry.Text = AccountEditOld.Cognome;
                    CellulareEntry.Text = AccountEditOld.Cellulare;
                    MailEntry.Text = AccountEditOld.Mail;
                    UsernameEntry.Text = AccountEditOld.Username;
                    // A stored date at or before the picker's lower bound counts as unset, and the
                    // picker keeps its default. SalvaAccount stores exactly that bound when the
                    // user declines to give a date.
                    if (AccountEditOld.DataNascita > DateTime.Parse("01/01/1900"))
                    {
                        DataNascitaDatePicker.Date = AccountEditOld.DataNascita;
                    }
                }
                else
                {
                    // Without server data nothing can be saved, so the user is warned and the
                    // modal page is closed.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.non_puoi_modificare_i_tuoi_dati));
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception EccezioneG)
            {

            }
        }

        private void SalvaButton_Clicked(object sender, EventArgs e)
        {
            SalvaAccount();
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        /// <summary>
        /// Checks run in order: phone, password, confirmation, birth date. Each failure shows a
        /// popup and returns before anything is sent.
        /// </summary>
        private async void SalvaAccount()
        {
            try
            {
                //controllo i dati
                if (CellulareEntry.Text == null || CellulareEntry.Text.Length < 9)
                {
                    // A missing phone number or one shorter than 9 characters is rejected. For
                    // example, "12345678" has 8 characters and fails.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserire_un_numero_di_cellulare));
                    return;
                }
                if (PasswordEntry.Text == null || PasswordEntry.Text.Length == 0)
                {
                    // An empty password means "keep the current one". Both fields get the old
                    // password, so the match check below passes.
                    PasswordEntry.Text = AccountEditOld.Password;
                    ConfermaPasswordEntry.Text = AccountEditOld.Password;
                }
                else if (PasswordEntry.Text.Length < 6)
                {
                    // A new password shorter than 6 characters is rejected. For example, "abc12"
                    // has length 5 and fails.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserire_una_password_di_almento_6_cifre));
                    return;
                }
                if (PasswordEntry.Text != ConfermaPasswordEntry.Text)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.La_conferma_password_deve_essere_uguale_alla_password));
                    return;
                }
                //Controllo data di nascita
                DateTime dataNascita = DateTime.MinValue;
                try
                {
                    dataNascita = DataNascitaDatePicker.Date;
                }
                catch (Exception EccezioneH)
                {
                }
                //Se solo scelta minore di 5 anni chiedo conferma
                if (dataNascita == DateTime.MinValue || DateTime.Now.Year - dataNascita.Date.Year < 5)
                {
                    // Only the difference in calendar years is compared. Someone born four years
                    // before the current year gives 4, which is under 5, so the prompt appears.
                    Pages.RichiestaConfermaPopupPage Richiesta = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Imposta_la_tua_data_di_nascita, CmpLingua.SI, CmpLingua.NON_ORA);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(Richiesta);
                    await Richiesta.PopupClosedTask;
                    // Choosing SI returns so the user can pick a date. Any other answer saves the
                    // picker's lower bound, which AccountGet later reads as "no date".
                    if (Richiesta.Result == Pages._RES_CONFERMA_.SI)
                    {
                        return;
                    }
                    dataNascita = DateTime.Parse("01/01/1900");
                }

                CmpAccount AccountEditNew = new CmpAccount();
                string PasswordVecchia = AccountEditOld.Password;
                // AccountEditNew is the same object as AccountEditOld, not a copy, so the edits
                // below also change AccountEditOld; the old password is saved first because it is
                // overwritten two lines down, and put back if the server refuses the change.
                AccountEditNew = AccountEditOld;
                AccountEditNew.Nome = NomeEntry.Text;
                AccountEditNew.Cognome = CognomeEntry.Text;
                AccountEditNew.Cellulare = CellulareEntry.Text;
                AccountEditNew.Mail = MailEntry.Text;
                AccountEditNew.Password = PasswordEntry.Text;
                AccountEditNew.DataNascita = dataNascita;

                DataReader dataReader = new DataReader();
                // The server gets the new data plus the old username and password. Any reply other
                // than "OK" is treated as an error text and shown to the user.
                string Messaggio = dataReader.ClienteUpdate(AccountEditNew, AccountEditNew.Key, AccountEditOld.Username, PasswordVecchia);

                if (Messaggio != "OK")
                {
                    // Only the password is put back in AccountEditOld. The other edited fields
                    // stay changed in that shared object.
                    AccountEditOld.Password = PasswordVecchia;
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, Messaggio));
                    return;
                }
                // After a successful save, the local store is updated and the page closes. The
                // Orari page is reset and the init flags are set, then the app switches to the
                // Orari tab.
                App.dataStore.UpdateItem(AccountEditNew);
                await Navigation.PopModalAsync();
                App.mainTabbedPage.orariPage.ResetTutto();
                App.InitEseguito = false;
                App.RichiestaInit = true;
                App.mainTabbedPage.SwitchToTabOrari();
                // Writes "1" under a key made of the username followed by "RichiestaDataNascita".
                DalriBex.Data.DataStore.ValoreSet(AccountEditNew.Username + "RichiestaDataNascita", "1");
            }
            catch (Exception EccezioneI)
            {
            }
        }
        private async void PrivacyButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Launcher.OpenAsync(new Uri("https://www.vendor-site.example/privacy"));
            }
            catch (Exception EccezioneJ)
            {

            }
        }
        /// <summary>
        /// The popup offers three answers. SI deletes the account on the server, NO only logs out,
        /// and any other answer leaves through PopAsync.
        /// </summary>
        private async void EliminaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Pages.RichiestaConfermaPopupPage Page = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Vuoi_eliminare_il_tuo_account_o_effettuare_solo_il_logout, CmpLingua.ELIMINA, CmpLingua.LOGOUT, CmpLingua.ANNULLA);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(Page);
                await Page.PopupClosedTask;
                if (Page.Result == Pages._RES_CONFERMA_.SI)
                {
                    //Delete account
                    DataReader dataReader = new DataReader();
                    // The delete request uses the stored username and password. If the reply is
                    // not "OK", it is shown and nothing local is changed.
                    string Messaggio = dataReader.ClienteDelete(AccountEditOld.Username, AccountEditOld.Password);

                    if (Messaggio != "OK")
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, Messaggio));
                        return;
                    }

                    //Notifica
                    string TopicNotifica = Key + "_" + System.Text.RegularExpressions.Regex.Replace(Username, "[^A-Za-z0-9]", "0");
                    // The topic is Key, an underscore, then the username with each character that
                    // is not an ASCII letter or digit replaced by '0'. For example, Key "K1" and
                    // "a.b@c" give "K1_a0b0c". Both branches build the same topic.
                    DependencyService.Get<Interface.IFirebase>().NotificaDeleteTopic(TopicNotifica);
                    
                    // Removing the stored account and setting RichiestaInit leaves the app needing
                    // a new login and setup.
                    App.dataStore.DeleteItem(AccountEditOld.Username);
                    App.mainTabbedPage.orariPage.ResetTutto();
                    App.RichiestaInit = true;
                    await Navigation.PopModalAsync();
                }
                else if (Page.Result == Pages._RES_CONFERMA_.NO) //Logout
                {
                    //Cancello Notifiche
                    string TopicNotifica = Key + "_" + System.Text.RegularExpressions.Regex.Replace(Username, "[^A-Za-z0-9]", "0");
                    DependencyService.Get<Interface.IFirebase>().NotificaDeleteTopic(TopicNotifica);

                    //Logout
                    App.dataStore.DeleteItem(AccountEditOld.Username);
                    App.mainTabbedPage.orariPage.ResetTutto();
                    App.RichiestaInit = true;
                    await Navigation.PopModalAsync();
                }
                else
                {
                    // The cancel case uses PopAsync, while the other two branches use
                    // PopModalAsync.
                    await Navigation.PopAsync();
                }
            }
            catch (Exception EccezioneK)
            {
            }
        }

        private void CambiaFotoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // CaricaFoto is async void, so this catch only sees errors thrown before its first
                // await.
                CaricaFoto();
            }
            catch (Exception EccezioneN)
            {
            }
        }

        /// <summary>
        /// Lets the user pick camera or gallery and passes AccountEditOld to FotoAccount for that
        /// source. Whatever the choice, the image is then cleared and reloaded from the server.
        /// </summary>
        private async void CaricaFoto()
        {
            try
            {
                Foto.FotoAccount fotoAccount = new Foto.FotoAccount();
                Pages.FotoCameraGalleryPopupPage Page = new Pages.FotoCameraGalleryPopupPage();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(Page);
                await Page.PopupClosedTask;
                if (Page.Result == Pages._TIPO_FOTO.Camera)
                {
                    await fotoAccount.FotoCameraAccountGet(AccountEditOld);
                }
                else if (Page.Result == Pages._TIPO_FOTO.Galleria)
                {
                    await fotoAccount.FotoGalleriaAccountGet(AccountEditOld);
                }
                // Clearing the source and hiding the image first means the reload below sets a
                // fresh source instead of keeping the old one.
                FotoImage.Source = "";
                FotoImage.IsVisible = false;
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            foreach (string file in Directory.GetFiles(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".config", ".isolated-storage", "ImageLoaderCache")))
                            {
                                File.Delete(file);
                            }

                            await Task.Delay(250);
                            // After the cache is emptied and a short pause, the same server URL is
                            // set again. The catch sets it too, so the image comes back even if
                            // deleting the cache fails.
                            FotoImage.Source = App.ServerFoto + "/account/" + App.Prefisso + "/" + Username + "_1.jpg";
                            FotoImage.IsVisible = true;
                        }
                        catch (Exception EccezioneO)
                        {
                            FotoImage.Source = App.ServerFoto + "/account/" + App.Prefisso + "/" + Username + "_1.jpg";
                            FotoImage.IsVisible = true;
                        }
                    });
                });
            }
            catch (Exception EccezioneP)
            {
            }
        }
    }
}
