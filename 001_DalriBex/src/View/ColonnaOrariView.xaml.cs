/*
 * Shows one column of time slots and lets the user book one. SourceUpdate fills the list from
 * App.update.ElencoOrari[i]: on iOS it sets each item's label text and rebuilds the ListView, and
 * on Android it hands the raw items to a custom list. OnItemSelected handles a tapped slot. A Demo
 * profile is asked to create an account, a blocked slot shows a warning, and any other slot opens
 * a booking popup chosen by the licence type.
 */
using System;
using System.Globalization;
using Rg.Plugins.Popup.Services;
using DalriBex.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ColonnaOrariView : ContentView
    {
        /// <summary>
        /// Set from the constructor but not read by the shown methods.
        /// </summary>
        public DateTime Giorno;
        public string NomeOperatore;
        int ID;
        /// <summary>
        /// When non-zero, every iOS label becomes CmpLingua.Libero, and the value is passed to the
        /// cells and booking pages.
        /// </summary>
        int ServizioUnico;
        #region costructor
        public ColonnaOrariView(int id, DateTime giorno, string nomeOperatore, int servizioUnico)
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this view instance.
            BindingContext = this;
            Giorno = giorno;
            NomeOperatore = nomeOperatore;
            ID = id;
            ServizioUnico = servizioUnico;
        }
        #endregion

        /// <summary>
        /// i selects the slot list; any exception, such as an out-of-range i or a failed parse,
        /// ends the update silently, possibly after some labels were already changed.
        /// </summary>
        public void SourceUpdate(int i)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    foreach (var item in App.update.ElencoOrari[i])
                    {
                        if (ServizioUnico != 0)
                        {
                            item.OrarioStr = CmpLingua.Libero;
                        }
                        else if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                        {
                            // Or must render as ten digits in ddMMyyHHmm; only the hour is used,
                            // so a value ending in 1030 gives hour 10 and the morning label, while
                            // 1430 gives the afternoon label.
                            var orario = DateTime.ParseExact(item.Or.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture);


                            if (orario.Hour < 12)
                            {
                                item.OrarioStr = CmpLingua.Mattin;
                            }
                            else
                            {
                                item.OrarioStr = CmpLingua.Pomerig;
                            }


                        }
                        else
                        {
                            item.OrarioStr = DateTime.ParseExact(item.Or.ToString(), "ddMMyyHHmm", CultureInfo.CurrentCulture)
                                    .ToString("HH:mm");
                        }
                    }

                   
                    // Clearing the source before swapping the template and reassigning forces rows
                    // to be rebuilt with new cells, even when the same collection is set again.
                    OrarilstViewIos.ItemsSource = null;

                    OrarilstViewIos.ItemTemplate = new DataTemplate(() =>
                    {
                        return new OrarioViewCell(ID, ServizioUnico);
                    });

                    OrarilstViewIos.ItemsSource = App.update.ElencoOrari[i];
                  
                }
                else
                {
                    // The Android list takes ServizioUnico itself, since no label text is computed
                    // on this path.
                    OrarilstViewAndroid.ServizioUnico = ServizioUnico;
                    OrarilstViewAndroid.Items = App.update.ElencoOrari[i];
                }

            }
            catch (Exception)
            {


            }
           
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Demo users cannot book; only a SI answer leads to the account tab and a new
                // account form.
                if (App.dataStore.ProfiloSelezionato.Username == "Demo")
                {
                    RichiestaConfermaPopupPage pop = new RichiestaConfermaPopupPage(
                        CmpLingua.Attenzione,
                        CmpLingua.Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account,
                        CmpLingua.CREA,
                        CmpLingua.ANNULLA);
                    await PopupNavigation.Instance.PushAsync(pop, true);
                    await pop.PopupClosedTask;

                    if (pop.Result == _RES_CONFERMA_.SI)
                    {
                        App.mainTabbedPage.SwitchToTabAccount();
                        App.mainTabbedPage.elencoAccountPage.ApriNuovoAccount(0);
                    }
                }
                else
                {
                    var item = (CmpPrenotazioni)e.SelectedItem;

                    // Slots flagged not bookable or hidden show why, naming the selected service,
                    // and open no booking page.
                    if (item.NonPrenotabile || item.Nascosto)
                    {
                        await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.In_questo_orario_non_ce_tempo_sufficiente_per_effettuare + "\r\n\r\n" + MyConvert.ConvertiServizio(App.update.ServizioSelezionato) + "\r\n\r\n" + CmpLingua.prova_a_selezionare_un_altro_servizio, true), true);
                        return;
                    }

                    // Expired-time licences use their own booking page; every other licence type
                    // gets the manual one.
                    if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                    {

                        await PopupNavigation.Instance.PushAsync(new PrenotazioneExpiredTimePage(item, ServizioUnico), true);
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new PrenotazioneManualePage(item, ServizioUnico), true);

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Errore OrarioLabel_Click" + ex.Message);
            }


        }
    }
}
