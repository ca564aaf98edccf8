/*
 * A popup that shows the friends the user has introduced and whether each has been confirmed. When
 * the page appears it creates a new completion source and queues the load on the main thread. If
 * App.MioCodiceAmico is still zero, the load first requests a friend code, then shows the
 * conditions and waits for that notice to close. It then fetches the friend list as JSON, sets
 * each entry's status label and binds the list. PopupClosedTask completes when the page
 * disappears, so a caller can await the popup's closing.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace DalriBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AmiciPage : PopupPage
	{
        /// <summary>
        /// One friend entry as deserialized from the server JSON; PresentaAmiciConfermatoLabel is
        /// filled locally from PresentaAmiciConfermato after loading.
        /// </summary>
        public class CmpAmici
        {
            public string Nome { get; set; }
            public string Cognome { get; set; }
            public string Username { get; set; }
            public bool PresentaAmiciConfermato { get; set; }
            public string PresentaAmiciConfermatoLabel { get; set; }
        }

        /// <summary>
        /// Root object of the JSON returned by AmiciGet, whose ElencoAmici property holds the
        /// entries.
        /// </summary>
        public class CmpPresentaAmici
        {
            public List<CmpAmici> ElencoAmici { get; set; }
        }

        ObservableCollection<CmpAmici> Amici = new ObservableCollection<CmpAmici>();
        DialogPage dialog = new DialogPage("" + CmpLingua.Attendere + "...");

        /// <summary>
        /// Null until OnAppearing runs, so PopupClosedTask can be read only after the page has
        /// appeared.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// Task that will be completed when the page is popped
        /// </summary>
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }

        public AmiciPage ()
		{
            InitializeComponent ();

            // Bindings in the XAML resolve against the page itself.
            BindingContext = this;
            CloseWhenBackgroundIsClicked = false;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ElencoAmiciGet();
            // A new source is created on every appearance, so each appear/disappear pair completes
            // its own task exactly once.
            taskCompletionSource = new TaskCompletionSource<bool>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            taskCompletionSource.SetResult(true);
        }

        void ElencoAmiciGet()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    DalriBex.DataReader reader = new DataReader();
                    string elencoAmici;
                    // Zero means the user has no friend code yet, so one is created before the
                    // list can be requested.
                    if (App.MioCodiceAmico == 0)
                    {
                        string risposta = reader.CreaCodiceAmico();
                        // A reply starting with "ER" is treated as an error text; the user is
                        // shown it and the load stops without setting a code.
                        if (risposta.StartsWith ("ER"))
                        {
                            AvvisoPopupPage avvisoPopupPage0 = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore + " " + risposta, false);
                            await PopupNavigation.Instance.PushAsync(avvisoPopupPage0);
                            return;
                        }
                        else
                        {
                            // Any other reply must be numeric; otherwise Convert throws and the
                            // catch below ends the load silently.
                            App.MioCodiceAmico = Convert.ToInt32(risposta);
                            string condizioni = reader.PresentaAmiciCondizioniGet();
                            AvvisoPopupPage avvisoPopupPage = new AvvisoPopupPage(CmpLingua.Presenta_un_amico, condizioni,true);
                            await PopupNavigation.Instance.PushAsync(avvisoPopupPage);
                            // The list is fetched only after the user has closed the conditions
                            // notice.
                            await avvisoPopupPage.PopupClosedTask;
                        }
                    }
                    elencoAmici = reader.AmiciGet(App.MioCodiceAmico);
                    CmpPresentaAmici cmpPresentaAmici = JsonConvert.DeserializeObject<CmpPresentaAmici>(elencoAmici);
                    // A JSON reply with no ElencoAmici leaves the list unbound and the total
                    // unset.
                    if (cmpPresentaAmici.ElencoAmici != null)
                    { 
                        // This replaces the collection instance, so ItemsSource has to be assigned
                        // again below for the view to see it.
                        Amici = new ObservableCollection<CmpAmici>(cmpPresentaAmici.ElencoAmici);
                        foreach (CmpAmici item in Amici)
                        {
                            if (item.PresentaAmiciConfermato)
                            {
                                item.PresentaAmiciConfermatoLabel = CmpLingua.Confermato;
                            }
                            else
                            {
                                item.PresentaAmiciConfermatoLabel = CmpLingua.In_attesa;
                            }
                        }
                        AmiciList.ItemsSource = Amici;
                        // For example, three entries set TotaleLabel to "3". An empty list shows a
                        // notice instead.
                        if (Amici != null && Amici.Count > 0)
                        {
                            TotaleLabel.Text = Amici.Count().ToString();
                            return;
                        }
                        else
                        {
                            AvvisoPopupPage avvisoPopupPage = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_hai_ancora_presentato_nessun_amico_fai_inserire_la_tua_username_nel_campo_Presentato_da_un_amico_opzionale, true);
                            await PopupNavigation.Instance.PushAsync(avvisoPopupPage);
                            await avvisoPopupPage.PopupClosedTask;
                            // After the notice closes, every popup is removed, including this
                            // page.
                            await PopupNavigation.Instance.PopAllAsync();
                            return;
                        }
                    }
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            });
        }
        async void EsciButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAllAsync();
        }
        async void PresentaAmiciConfermatoLabel_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tapped item comes from the gesture's command parameter; a null parameter is
                // ignored.
                CmpAmici cmpAmici = (CmpAmici)((TappedEventArgs)e).Parameter;
                if (cmpAmici == null)
                {
                    return;
                }
                string avviso ="";
                // Confirmed friends get a confirmation message. Pending ones get a message that
                // confirmation follows on the day after the service.
                if (cmpAmici.PresentaAmiciConfermato)
                {
                    avviso = CmpLingua.L_amico_è_confermato;
                }
                else
                {
                    avviso = CmpLingua.L_amico_verrà_confermato_il_giorno_seguente_al_servizio;
                }
                AvvisoPopupPage avvisoPopupPage = new AvvisoPopupPage(CmpLingua.Attenzione, avviso, false);
                await PopupNavigation.Instance.PushAsync(avvisoPopupPage);
                return;
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
