/*
 * Shows the stored accounts as a list the user can switch between, edit or add to. Each time the
 * page appears, InitElenco rebuilds the bound Profili collection from App.dataStore.Profili,
 * skipping empty slots, and fills in a demo profile when no slot holds a username. The add button
 * checks connectivity, finds the first empty slot with VerificaIdLibero and passes its index to
 * ApriNuovoAccount, which asks in a popup whether to create a new account or attach an existing
 * one. Selecting a row makes that account active and switches to the schedule tab; the edit button
 * opens the edit page modally.
 */
using DalriBex.Data;
using DalriBex.Interface;
using DalriBex.Pages;
using DalriBex.Render;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElencoAccountPage : ContentPage, INotifyPropertyChanged
    {
        #region Variabili
        /// <summary>
        /// True while the create-account flow runs. It stops a second flow from starting, and it
        /// makes InitElenco skip the demo fallback in the meantime.
        /// </summary>
        bool ApriNuovoAccountFLAG = false;
        #endregion

        #region Binding
        private ObservableCollection<CmpAccount> profili = new ObservableCollection<CmpAccount>();
        /// <summary>
        /// The page is its own BindingContext, so the list binds here. The collection is cleared
        /// and refilled in place, not replaced.
        /// </summary>
        public  ObservableCollection<CmpAccount> Profili
        {
            get
            {
                return profili;
            }
            set
            {
                OnPropertyChanged("Profili");
            }
        }
        #endregion

        #region INIT
        public ElencoAccountPage()
        {
            InitializeComponent();

            BindingContext = this;

            #region Image Add Custom
            // Picks the add icon by the app's package name. A package not listed leaves
            // AddImage.Source unchanged.
            string PackageName = DependencyService.Get<DalriBex.Interface.IAppVersionAndBuild>().GetPackageName();
            if (PackageName == "com.zenrevio.servicetime")
            {
                AddImage.Source = "Add_bookapp.png";
            }
            else if (PackageName == "com.zenrevio.beautyapp")
            {
                AddImage.Source = "Add_timebeauty.png";
            }
            else if (PackageName == "com.zenrevio.fitnesstime")
            {
                AddImage.Source =  "Add_fitnesstime.png";
            }
            else if (PackageName == "com.velmetorfields.paddle")
            {
                AddImage.Source = "Add_velmetorfields.png";
            }
            else if (PackageName == "com.zenrolin.barbers")
            {
                AddImage.Source = "Add_zenrolinbarbers.png";
            }
            else if (PackageName == "com.barberia.tellerex")
            {
                AddImage.Source = "Add_barberiatellerex.png";
            }
            else if (PackageName == "com.lorratro.barbers")
            {
                AddImage.Source = "Add_lorratro.png";
            }
            else if (PackageName == "com.dormevia.services")
            {
                AddImage.Source = "Add_dormevia.png";
            }
            #endregion
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            #region Verifica
            // Rebuilding on every appearance shows the changes made on the modal create and edit
            // pages after they close.
            InitElenco();
            #endregion
        }

        public void InitElenco()
        {
            #region Configura Elenco
            Profili.Clear();

            #region Conto account
            // Non-empty accounts are counted first because selection flags are only set when there
            // is more than one account. A single account keeps whatever Selezionato value it
            // already had.
            int conto = 0;
            foreach (CmpAccount acc in App.dataStore.Profili)
            {
                if (acc.Username != null && acc.Username != "")
                {
                    conto++;
                }
            }
            #endregion

            foreach (CmpAccount acc in App.dataStore.Profili)
            {
                if (acc.Username != null && acc.Username != "")
                {
                    // For example, username "abc" gives ServerFoto + "/account/" + Prefisso +
                    // "/abc_1.jpg".
                    acc.FotoPath = App.ServerFoto + "/account/" + App.Prefisso + "/" + acc.Username + "_1.jpg";

                    if (conto > 1)
                    {
                        // Matches on both Username and Negozio, so the same username in two shops
                        // marks only the selected shop's entry.
                        if (acc.Username == App.dataStore.ProfiloSelezionato.Username && acc.Negozio == App.dataStore.ProfiloSelezionato.Negozio)
                        {
                            acc.Selezionato = true;
                        }
                        else
                        {
                            acc.Selezionato = false;
                        }
                    }
                    Profili.Add(acc);
                }
            }

            if (Profili.Count == 0)
            {
                // While the create flow is open, the selected profile is left alone so it is not
                // replaced with the demo.
                if (ApriNuovoAccountFLAG == true)
                {
                    return;
                }

                // The demo key and password depend on the stored "Lingua" setting: Italian gets
                // one pair, any other language the other.
                if (DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) == ((int)Lingua_.Italiano).ToString())
                {
                    App.dataStore.ProfiloSelezionato.Key = "DEMO_ACCOUNT_KEY_IT";
                    App.dataStore.ProfiloSelezionato.Password = "DEMO_ACCOUNT_KEY_IT";
                }
                else
                {
                    App.dataStore.ProfiloSelezionato.Key = "DEMO_ACCOUNT_KEY_EN";
                    App.dataStore.ProfiloSelezionato.Password = "DEMO_ACCOUNT_KEY_EN";
                }
                App.dataStore.ProfiloSelezionato.Nome = "Demo";
                App.dataStore.ProfiloSelezionato.Username = "Demo";
            }
            #endregion
        }
        /// <summary>
        /// ID is the free slot index, handed to the creation page together with the page width. The
        /// flag is checked inside the main-thread lambda, so a second queued call returns without
        /// opening another popup.
        /// </summary>
        public void ApriNuovoAccount(int ID)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (ApriNuovoAccountFLAG == true)
                    {
                        return;
                    }
                    ApriNuovoAccountFLAG = true;

                    CreaAccountPopupPage creaAccountPopupPage = new CreaAccountPopupPage();
                    await PopupNavigation.Instance.PushAsync(creaAccountPopupPage);
                    // Result is read only after the popup has closed. Any result other than NUOVO
                    // or ESISTENTE just clears the flag.
                    await creaAccountPopupPage.PopupClosedTask;

                    if (creaAccountPopupPage.Result == _RES_TIPO_ACCOUNT_DA_CREARE_.NUOVO)
                    {
                        // Connectivity is checked again because it may have changed while the
                        // popup was open. The flag is reset before returning so the add button
                        // works again.
                        if (App.ProblemiDiConnessione)
                        {
                            AvvisoPopupPage avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_è_disponibile_una_connessione_verificare, true);
                            await PopupNavigation.Instance.PushAsync(avvisoPage);
                            ApriNuovoAccountFLAG = false;
                            return;
                        }
                        await (Navigation.PushModalAsync(new AccountCreaPage(ID, Width)));
                    }
                    else if (creaAccountPopupPage.Result == _RES_TIPO_ACCOUNT_DA_CREARE_.ESISTENTE)
                    {
                        if (App.ProblemiDiConnessione)
                        {
                            AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_è_disponibile_una_connessione_verificare, true);
                            await PopupNavigation.Instance.PushAsync(page);
                            ApriNuovoAccountFLAG = false;
                            return;
                        }
                        await (Navigation.PushModalAsync(new AccountEsistentePage(ID, Width)));
                    }
                    // Reached after the modal push completes, not when the modal page is later
                    // closed.
                    ApriNuovoAccountFLAG = false;
                });
            }
            catch (Exception ex) { };
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }
        #endregion

        #region ADD
        private async void AddItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (App.ProblemiDiConnessione)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_è_disponibile_una_connessione_verificare, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    return;
                }

                int IdLibero = VerificaIdLibero();

                // 999 is the value VerificaIdLibero returns when no slot is free.
                if (IdLibero == 999)
                {
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Puoi_inserire_al_massimo_5_account, true));
                    return;
                }

                ApriNuovoAccount(IdLibero);
            }
            catch (Exception ex){}
        }  
        /// <summary>
        /// Scans the DataStore.NumeroProfili slots in order and returns the first index whose
        /// username is null or empty. For example, with slots 0 and 1 used and slot 2 empty, it
        /// returns 2. If no slot is free, or reading the list throws, it returns 999.
        /// </summary>
        private int VerificaIdLibero()
        {
            int id = 999;

            try
            {
                for (int i = 0; i < DataStore.NumeroProfili; i++)
                {
                    if (App.dataStore.Profili[i].Username == null || App.dataStore.Profili[i].Username == "")
                    {
                        return i;
                    }
                }
            }
            catch (Exception ex) { }

            return id;
        }
        #endregion

        #region EDIT
        private void ItemsListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            CmpAccount acc = (CmpAccount)e.SelectedItem;

            // Clearing SelectedItem below raises this event again with null, and this return ends
            // that second call.
            if (acc == null)
                return;

            ((ListView)sender).SelectedItem = null;

            // The chosen account becomes the active profile before the schedule page is reset.
            App.dataStore.CaricaUltimoProfiloSelezionato(acc);
            Task.Delay(500).Wait();

            // Clears the schedule page and sets the init flags before switching tabs, so the tab
            // opens with these already in place for the new profile.
            App.mainTabbedPage.orariPage.ResetTutto();
            App.InitEseguito = false;
            App.RichiestaInit = true;
            App.mainTabbedPage.SwitchToTabOrari();
        }
        private void EditButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The row's account is taken from the button's CommandParameter; a value that is
                // not a CmpAccount throws and is caught here.
                CmpAccount acc = (CmpAccount)((ImageButton)sender).CommandParameter;
                EditAccount(acc);
            }
            catch (Exception ex) { }
        }
        public async void EditAccount(CmpAccount account)
        {
            try
            {
                // The edited account is also made the active profile before AccountEditPage opens.
                App.dataStore.CaricaUltimoProfiloSelezionato(account);
                await Navigation.PushModalAsync(new AccountEditPage(account, false));
            }
            catch (Exception ex) { }
        }
        #endregion
    }
}
