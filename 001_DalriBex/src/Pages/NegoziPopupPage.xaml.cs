/*
 * Shows a popup for picking a shop, either by drilling down through lists of states, regions,
 * provinces and shops or by typing a six-character activity code. The current level kept in
 * tipoElencoNegozio and the tapped row drive NegozilstView_ItemSelected, which records the choice
 * and calls ElencoLicenzeGet to rebuild Elenco for the next level. For four package names the list
 * steps are hidden, and OnAppearing picks the first shop on its own after a short wait. Callers
 * read Result_Key, Result_Negozio and Result_Posizione after awaiting PopupClosedTask, which
 * OnAppearing creates and OnDisappearing completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DalriBex.Pages;
using Plugin.Geolocator.Abstractions;
using DalriBex.Interface;
using Plugin.Geolocator;
using Newtonsoft.Json;
using Acr.UserDialogs;

namespace DalriBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NegoziPopupPage : PopupPage, INotifyPropertyChanged
	{
        /// <summary>
        /// Created anew in each OnAppearing and completed in OnDisappearing, so PopupClosedTask
        /// must only be read once the popup has appeared.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => taskCompletionSource.Task;
        /// <summary>
        /// Copied from posizione at the moment of selection, so it is null if the geolocator has
        /// not answered by then.
        /// </summary>
        public Position Result_Posizione;

        /// <summary>
        /// The levels are stepped with arithmetic (-= 1, -= 2 for the back row), so the declaration
        /// order Stato, Regione, Provincia, Negozio is part of the navigation logic.
        /// </summary>
        enum TipoElencoNegozio { Stato, Regione, Provincia, Negozio }
        TipoElencoNegozio tipoElencoNegozio;

        string PackageName;

        /// <summary>
        /// Stay empty strings when the popup is closed with the close button or no shop is found.
        /// </summary>
        public string Result_Key = "";
        public string Result_Negozio = "";
        /// <summary>
        /// StatoSelezionato is set only while empty, so it survives a back step to the Stato level;
        /// RegioneSelezionata is cleared each time the region list is loaded, so a new region can
        /// then be recorded.
        /// </summary>
        string StatoSelezionato = "";
        string RegioneSelezionata = "";
        public List<CmpLicenzeMobile> _elencoNegozi = new List<CmpLicenzeMobile>();

        /// <summary>
        /// Filled in the background by PosizioneGet; null until the geolocator answers.
        /// </summary>
        Position posizione;


        public NegoziPopupPage()
        {
			InitializeComponent();


            // Tapping outside does not close the popup, so it ends only through the close button,
            // a shop selection or a valid activity code.
            CloseWhenBackgroundIsClicked = false;

            // The page is its own binding source so the XAML can bind to Elenco.
            BindingContext = this;

            //Configuro i colori
            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            // The package name decides which flow the whole page follows.
            PackageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();

            // For this package and the next three the page is disabled and hidden, and the list
            // jumps straight to the Negozio level with a fixed name; OnAppearing then closes it
            // with the first shop found.
            if (PackageName is "com.zenrevio.dalribex")
            {
                this.IsEnabled = false;
                this.FrameContainer.IsVisible = false;
                this.CodiceAttivitaStackLayout.IsVisible = false;
                TitoloScegliNegozioLabel.Text = "";
                tipoElencoNegozio = TipoElencoNegozio.Negozio;
                ElencoLicenzeGet("Verbania");
            }
            else if (PackageName is "com.jalritra.paddle")
            {
                this.IsEnabled = false;
                this.FrameContainer.IsVisible = false;
                this.CodiceAttivitaStackLayout.IsVisible = false;
                TitoloScegliNegozioLabel.Text = "";
                tipoElencoNegozio = TipoElencoNegozio.Negozio;
                ElencoLicenzeGet("Demo");
            }
            else if (PackageName is "com.zenrolin.barbers")
            {
                this.IsEnabled = false;
                this.FrameContainer.IsVisible = false;
                this.CodiceAttivitaStackLayout.IsVisible = false;
                TitoloScegliNegozioLabel.Text = "";
                tipoElencoNegozio = TipoElencoNegozio.Negozio;
                ElencoLicenzeGet("Demo");
            }
            else if (PackageName is "com.barberia.tellerex")
            {
                this.IsEnabled = false;
                this.FrameContainer.IsVisible = false;
                this.CodiceAttivitaStackLayout.IsVisible = false;
                TitoloScegliNegozioLabel.Text = "";
                tipoElencoNegozio = TipoElencoNegozio.Negozio;
                ElencoLicenzeGet("Demo");
            }
            else
            {
                // Any other package starts from the list of states.
                tipoElencoNegozio = TipoElencoNegozio.Stato;
                ElencoLicenzeGet("");
            }

            // Started after ElencoLicenzeGet, whose shop query runs before its first await, so a
            // shop query made here from the constructor sends empty coordinates.
            PosizioneGet();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A fresh source per appearance lets the popup be shown and awaited again.
            taskCompletionSource = new TaskCompletionSource<bool>();

            // For these three packages only the activity code entry is shown, centred and focused.
            if (PackageName is "com.zenrevio.carwashapp" || PackageName is "com.zenrevio.fisioapp" || PackageName is "com.zenrevio.servicetime")
            {
                this.ElencoStatiStackLayout.IsVisible = false;
                TitoloCodiceAttivitàLabel.Text = CmpLingua.Inserisci_il_codice_attività;
                FrameContainer.VerticalOptions = LayoutOptions.Center;
                FrameContainer.HeightRequest = 250;

                CodiceAttivitaEntry.Focus();
            }

            if (PackageName is "com.zenrevio.dalribex" || PackageName is "com.jalritra.paddle" || PackageName is "com.zenrolin.barbers" || PackageName is "com.barberia.tellerex")
            {
                // Gives the list loaded in the constructor time to fill, then takes index 1
                // because index 0 is the header row added by ElencoLicenzeGet; with no shop (Count
                // of 1 or less) the popup closes with empty results.
                Task.Run(async () =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var dialog = UserDialogs.Instance;
                        dialog.ShowLoading("Attendere", MaskType.Clear);

                        using (dialog.Loading("Attendere..."))
                        {
                            await Task.Delay(2000);

                            if (Elenco.Count > 1)
                            {
                                Result_Key = Elenco[1].Key;
                                Result_Negozio = Elenco[1].Nome;
                                Result_Posizione = posizione;
                            }

                            ClosePopup();
                        }

                        // Hides the loading indicator shown on the main thread.
                        await Task.Run(() => { dialog.HideLoading(); });
                    });
                });
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Releases everyone awaiting PopupClosedTask once the popup is gone.
            taskCompletionSource.SetResult(true);
        }



        /// <summary>
        /// Fire and forget: asks for a position within 500 metres with a 5 second timeout and
        /// stores it in posizione when it arrives.
        /// </summary>
        void PosizioneGet()
        {
            try
            {
                Task.Run(async () =>
                {
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 500;

                    posizione = await locator.GetPositionAsync(TimeSpan.FromSeconds(5));
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Rebuilds Elenco for the level in tipoElencoNegozio, using NomeSelezionato as the parent:
        /// a state for regions, a region for provinces, a province for shops.
        /// </summary>
        async void ElencoLicenzeGet(string NomeSelezionato)
        {
            try
            {
                var dataReader = new DataReader();
                List<string> list = new List<string>();

                if (tipoElencoNegozio is TipoElencoNegozio.Stato) //Stato
                {
                    // The state list has no back row because it is the top level.
                    Elenco.Clear();

                    list = new List<string>(dataReader.StatiGet());

                    if (list != null)
                        foreach (string r in list) //Visualizzo i risultati
                        {
                            var cmpLicenza = new CmpLicenzeMobile();

                            cmpLicenza.Nome = r;

                            Elenco.Add(cmpLicenza);
                        }
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Regione) //Regione
                {
                    // Once the user starts drilling down, the activity code entry is hidden.
                    TitoloScegliNegozioLabel.Text = CmpLingua.SELEZIONA_ATTIVITA;
                    this.CodiceAttivitaStackLayout.IsVisible = false;

                    Elenco.Clear();
                    RegioneSelezionata = "";

                    list = new List<string>(dataReader.RegioniGet(NomeSelezionato));

                    if (list != null)
                        foreach (string r in list) //Visualizzo i risultati
                        {
                            var cmpLicenza = new CmpLicenzeMobile();

                            cmpLicenza.Nome = r;

                            Elenco.Add(cmpLicenza);
                        }
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Provincia) //Provincia
                {
                    Elenco.Clear();

                    list = new List<string>(dataReader.ProvinceGet(NomeSelezionato));

                    if (list != null)
                    {
                        // Index 0 is a "<" back row; NegozilstView_ItemSelected recognises it by
                        // that character.
                        CmpLicenzeMobile cmpLicenzaindietro = new CmpLicenzeMobile();
                        cmpLicenzaindietro.Nome = "<";
                        Elenco.Add(cmpLicenzaindietro);

                        foreach (string r in list) //Visualizzo i risultati
                        {
                            var cmpLicenza = new CmpLicenzeMobile();

                            cmpLicenza.Nome = r;

                            Elenco.Add(cmpLicenza);
                        }
                    }
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Negozio) //Negozio
                {

                    // The shop type sent to the server follows the package name, with "5" for any
                    // package not listed.
                    var tipoNegozio = "1";
                    if (PackageName == "com.zenrevio.dalribex") { tipoNegozio = "0"; }
                    else if (PackageName == "com.zenrevio.barbier") { tipoNegozio = "1"; }
                    else if (PackageName == "com.zenrevio.carwashapp") { tipoNegozio = "2"; }
                    else if (PackageName == "com.zenrevio.fisioapp") { tipoNegozio = "3"; }
                    else if (PackageName == "com.zenrevio.beautyapp") { tipoNegozio = "1"; }
                    else if (PackageName == "com.zenrevio.fitnesstime") { tipoNegozio = "4"; }
                    else if (PackageName == "com.zenrevio.servicetime") { tipoNegozio = "5"; }
                    else { tipoNegozio = "5"; }

                    // Empty strings are sent when no position is known yet.
                    string[] coordinate = new string[2];
                    if (posizione != null)
                    {
                        coordinate[0] = posizione.Latitude.ToString();
                        coordinate[1] = posizione.Longitude.ToString();
                    }
                    else
                    {
                        coordinate[0] = "";
                        coordinate[1] = "";
                    }

                    // The server answers with a JSON list of shops, which is deserialized straight
                    // into CmpLicenzeMobile items.
                    var elencoLicenze = JsonConvert.DeserializeObject<List<DalriBex.CmpLicenzeMobile>>(dataReader.LicenzeMobileGet(tipoNegozio, coordinate[0], coordinate[1], NomeSelezionato));

                    // An empty result shows a warning naming the activity type and sets the level
                    // back to Provincia without touching Elenco, so the province list stays on
                    // screen and a new tap reloads shops.
                    if (elencoLicenze != null && elencoLicenze.Count == 0)
                    {
                        var nomeTipoNegozio = "";
                        if (PackageName == "com.zenrevio.dalribex") { nomeTipoNegozio = CmpLingua.Barbiere; }
                        else if (PackageName == "com.zenrevio.barbier") { nomeTipoNegozio = CmpLingua.Barbiere; }
                        else if (PackageName == "com.zenrevio.carwashapp") { nomeTipoNegozio = CmpLingua.Lavaggio; }
                        else if (PackageName == "com.zenrevio.fisioapp") { nomeTipoNegozio = CmpLingua.Attività; }
                        else if (PackageName == "com.zenrevio.beautyapp") { nomeTipoNegozio = CmpLingua.Salone; }
                        else if (PackageName == "com.zenrevio.fitnesstime") { nomeTipoNegozio = CmpLingua.Attività; }
                        else if (PackageName == "com.zenrevio.servicetime") { nomeTipoNegozio = CmpLingua.Attività; }
                        else { nomeTipoNegozio = CmpLingua.Attività; }

                        AvvisoPopupPage avvisoPage = null;
                        avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Nessun + " " + nomeTipoNegozio + " " + CmpLingua.ancora_in_questa_provincia, true);
                        await PopupNavigation.Instance.PushAsync(avvisoPage, true);
                        await avvisoPage.PopupClosedTask;

                        tipoElencoNegozio = TipoElencoNegozio.Provincia;
                    }
                    else
                    {
                        Elenco.Clear();

                        CmpLicenzeMobile cmpLicenza = new CmpLicenzeMobile();

                        //Per Dalribex di Verbania, seleziona il salone manualmente
                        if (PackageName.ToString() == "com.zenrevio.dalribex")
                            cmpLicenza.Nome = CmpLingua.SELEZIONA_IL_SALONE;
                        else
                            cmpLicenza.Nome = "<";

                        Elenco.Add(cmpLicenza);

                        foreach (var r in elencoLicenze)
                        {
                            Elenco.Add(r);
                        }
                    }
                }

                if (Elenco.Count != 999)
                {
                    // Clearing ItemsSource first forces the ListView to re-read the same List
                    // instance, since a List<T> raises no change notifications when it is cleared
                    // and refilled.
                    NegozilstView.ItemsSource = null;
                    NegozilstView.ItemsSource = Elenco;
                }
                else
                {
                    AvvisoPopupPage avvisoPage = null;
                    avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Nessuna_attività_ancora_in_questa_provincia, true);
                    await PopupNavigation.Instance.PushAsync(avvisoPage, true);
                    await avvisoPage.PopupClosedTask;

                    tipoElencoNegozio -= 1; //Torno indietro
                    return;
                }
            }
            catch (Exception errore)
            {
                // Errors are only logged, and the list keeps whatever it showed before.
                System.Console.WriteLine("Errore ElencoLicenzeGet" + errore.Message);
            }
        }

        /// <summary>
        /// Its setter notifies through SetProperty, but ElencoLicenzeGet changes the list in place,
        /// so redisplay relies on resetting ItemsSource.
        /// </summary>
        public List<CmpLicenzeMobile> Elenco
        {
            get { return _elencoNegozi; }
            set
            {
                SetProperty(ref _elencoNegozi, value);
            }
        }

        void NegozilstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                CmpLicenzeMobile cmpLicenza = (CmpLicenzeMobile)e.SelectedItem;

                // The back row lowers the level by two so the branch below reloads the level above
                // the current list. Example: on the shop list (Negozio, 3) it becomes Regione (1),
                // RegioneSelezionata is still set, so the level moves to Provincia and the
                // provinces of that region reload.
                if (cmpLicenza.Nome.Contains("<")) //Voce indietro
                {
                    tipoElencoNegozio -= 2;
                }

                // Tapping a state, or arriving here by going back from the province list, loads
                // the regions of StatoSelezionato.
                if (tipoElencoNegozio is TipoElencoNegozio.Stato)
                {
                    if (StatoSelezionato == "")
                    {
                        StatoSelezionato = cmpLicenza.Nome;
                    }

                    tipoElencoNegozio = TipoElencoNegozio.Regione;
                    ElencoLicenzeGet(StatoSelezionato);
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Regione)
                {
                    if (RegioneSelezionata == "")
                    {
                        RegioneSelezionata = cmpLicenza.Nome;
                    }

                    tipoElencoNegozio = TipoElencoNegozio.Provincia;
                    ElencoLicenzeGet(RegioneSelezionata);
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Provincia)
                {
                    // The province name goes directly to the shop query, with no stored copy.
                    tipoElencoNegozio = TipoElencoNegozio.Negozio;
                    ElencoLicenzeGet(cmpLicenza.Nome);
                }
                else if (tipoElencoNegozio is TipoElencoNegozio.Negozio)
                {
                    // At the shop level a tap is the final choice: the results are stored and the
                    // popup closes.
                    Result_Key = cmpLicenza.Key;
                    Result_Negozio = cmpLicenza.Nome;
                    Result_Posizione = posizione;

                    ClosePopup();
                }
            }
            catch (Exception)
            {
            }
        }

        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Removes the top popup; OnDisappearing then completes PopupClosedTask.
        /// </summary>
        async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Returns false and raises no notification when the new value equals the stored one;
        /// otherwise it stores the value, runs onChanged, then notifies with the caller's property
        /// name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local so a handler removed between the null check and the
            // call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /***********************************CODICE ATTIVITA'***********************************************/
        void CodiceAttivitantry_Focused(object sender, FocusEventArgs e)
        {
            // Focusing the code entry switches the popup into code mode: the state list is hidden
            // and the confirm button appears.
            this.ConfermaCodiceAttivitaButton.IsVisible = true;
            this.ElencoStatiStackLayout.IsVisible = false;
            TitoloCodiceAttivitàLabel.Text = CmpLingua.Inserisci_il_codice_attività;
            FrameContainer.VerticalOptions = LayoutOptions.Center;
            FrameContainer.HeightRequest = 250;
        }

        async void ConfermaCodiceAttivita_Clicked(object sender, EventArgs e)
        {
            try
            {
                AvvisoPopupPage avvisoPage = null;   

                // A code must be exactly six characters; anything else is rejected before any
                // server call.
                if (this.CodiceAttivitaEntry.Text == null || this.CodiceAttivitaEntry.Text.Length != 6)
                {
                    avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Codice_attività_non_valido, true);
                    await PopupNavigation.Instance.PushAsync(avvisoPage, true);
                    await avvisoPage.PopupClosedTask;
                    return;
                }
                else
                {
                    var dataReader = new DataReader();

                    // Looks the code up on the server; a null answer means it was not found.
                    CmpAttività cmpAttività = dataReader.CodiceAttivitaGet(this.CodiceAttivitaEntry.Text);

                    if (cmpAttività != null)
                    {
                        // A match counts only if both Key and Nome are non-empty; then it becomes
                        // the result just like a shop tapped in the list.
                        if (cmpAttività.Key == null || cmpAttività.Key.Length == 0 || cmpAttività.Nome == null || cmpAttività.Nome.Length == 0)
                        {
                            avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Codice_attività_non_valido, true);
                            await PopupNavigation.Instance.PushAsync(avvisoPage, true);
                            await avvisoPage.PopupClosedTask;
                            return;
                        }
                        else
                        {
                            Result_Key = cmpAttività.Key;
                            Result_Negozio = cmpAttività.Nome;
                            Result_Posizione = posizione;

                            ClosePopup();
                        }
                    }
                    else
                    {
                        avvisoPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Codice_attività_non_valido, true);
                        await PopupNavigation.Instance.PushAsync(avvisoPage, true);
                        await avvisoPage.PopupClosedTask;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
