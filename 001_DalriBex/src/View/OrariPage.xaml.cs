/*
 * Drives the timetable page. It holds one 80-wide Grid column per day-and-operator entry of
 * App.update.ElencoGiorni, built lazily as the column scrolls into range, plus the selected
 * service, an associated-licence switcher and a fidelity card. Update_Orari and the scroll handler
 * turn ScrollX into a last column index and call PrenotazioniUpdate for each unloaded day, then
 * VerificaPuntiDoppiePremio marks days with double points or the reward. State is shared with
 * App.update, App.cmpImpFidelity and DataStore: ResetTutto empties the columns and shared lists,
 * while ResetUpdateOrari only resets polling counters. UI work is queued on the main thread, and
 * popups are awaited through PopupClosedTask.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DalriBex.Pages;
using DalriBex.Data;
using DalriBex.Interface;
using System.Globalization;
using System.Threading.Tasks;
using System.Timers;
using Syncfusion.XForms.ProgressBar;
using Plugin.Badge.Abstractions;

namespace DalriBex.View
{       
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrariPage : ContentPage
    {
        /// <summary>
        /// Day header views already created, one per day and operator pair. PrenotazioniUpdate
        /// looks entries up here by Giorno and NomeOperatore so a day is not built twice, and
        /// VerificaPuntiDoppiePremio walks this list to set each day's fidelity image.
        /// </summary>
        List<GiornoView> ElencoColonneGiorni = new List<GiornoView>();
        /// <summary>
        /// Vertical Grids added to ColonneStackLayout, in creation order. PrenotazioniUpdate reads
        /// them as ColonneVerticali[i], relying on columns being created in the same order as
        /// App.update.ElencoGiorni. Both loading loops walk indexes upward from 0, which keeps that
        /// order.
        /// </summary>
        List<Grid> ColonneVerticali = new List<Grid>();
        /// <summary>
        /// Top buttons from App.update.ElencoButtonTop already placed in row 1 of a column. A match
        /// by Giorno and NomeOperatore means the existing button is refreshed with ButtonSet
        /// instead of being added again.
        /// </summary>
        List<ButtonCustomView> ElencoButtonCustom = new List<ButtonCustomView>();
        /// <summary>
        /// Per-day time-slot views, matched by Giorno and NomeOperatore, so a second load of the
        /// same day only calls SourceUpdate on the existing view.
        /// </summary>
        List<ColonnaOrariView> ColonnaOrari = new List<ColonnaOrariView>();
        /// <summary>
        /// Index of the last day column to load, recomputed as ScrollX / 80 plus VediColonne. For
        /// example, ScrollX 400 on a phone gives 5 + 10 = 15, so days 0 through 15 are loaded.
        /// </summary>
        public int UltimaColonnaVisibile = 10;
        /// <summary>
        /// Reset to 0 together with UltimaColonnaVisibile in ResetTutto.
        /// </summary>
        public int PrimaColonnaVisibile = 0;
        /// <summary>
        /// Number of columns loaded past the first visible one: 10 by default, raised to 17 in the
        /// constructor when App.Tablet is set.
        /// </summary>
        int VediColonne = 10;                
        /// <summary>
        /// Pulses the service title while a change of service could earn the fidelity reward. It is
        /// started and stopped only through TimerCambiaServizioFidelitySet, and its Elapsed handler
        /// runs on a thread-pool thread, not the UI thread.
        /// </summary>
        System.Timers.Timer timerCambiaServizioFidelity;

        /// <summary>
        /// Builds the XAML, binds the page to itself, picks the column count and the bottom band
        /// image, and prepares the fidelity timer without starting it.
        /// </summary>
        public OrariPage()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against the public
            // members of this class.
            BindingContext = this;

            if (App.Tablet)
            {
                VediColonne = 17;
            }
            // The bottom band image is chosen by package name. A package not listed here keeps
            // whatever source the XAML gives FasciaImage.
            var packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();            
            if (packageName == "com.zenrevio.servicetime")
            {
                FasciaImage.Source = "fasciabottom_bookapp.png";
            }
            else if (packageName == "com.zenrevio.beautyapp")
            {
                FasciaImage.Source = "fasciabottom_timebeauty.png";
            }
            else if (packageName == "com.zenrevio.fitnesstime")
            {
                FasciaImage.Source = "fasciabottom_fitnesstime.png";
            }
            else if (packageName == "com.jalritra.paddle")
            {
                FasciaImage.Source = "fasciabottom_jalritra.png";
            }
            else if (packageName == "com.zenrolin.barbers")
            {
                FasciaImage.Source = "fasciabottom_zenrolinbarbers.png";
            }
            else if (packageName == "com.barberia.tellerex")
            {
                FasciaImage.Source = "fasciabottom_barberiatellerex.png";
            }
            else if (packageName == "com.lorratro.barbers")
            {
                FasciaImage.Source = "fasciabottom_lorratro.png";
            }
            else if (packageName == "com.dormevia.services")
            {
                FasciaImage.Source = "fasciabottom_dormevia.png";
            }


            // The timetable background colour comes from the shared colour settings in CmpColore.
            OrariStackLayout.BackgroundColor = CmpColore.SfondoOrari_cls;                       

            timerCambiaServizioFidelity = new System.Timers.Timer();            
            // 2000 ms between pulses. Each pulse takes about 1850 ms of animation and delay (400 +
            // 250 + 200 + 1000), so consecutive pulses barely overlap.
            timerCambiaServizioFidelity.Interval = 2000;
            // The handler is attached once here; starting the timer is left to
            // VerificaPuntiDoppiePremio through TimerCambiaServizioFidelitySet.
            timerCambiaServizioFidelity.Elapsed += TimerCambiaServizioFidelity;            
        }
            
        /// <summary>
        /// Refreshes the page after new data arrives. It shows the selected associated licence,
        /// loads every day column up to UltimaColonnaVisibile that is not yet Caricato, re-checks
        /// fidelity bonuses and refreshes the fidelity card. The three parts are queued on the main
        /// thread in that order. The loading part awaits a delay between days, so the fidelity card
        /// can be refreshed before all columns finish.
        /// </summary>
        public void Update_Orari()                      
        {
            try
            {
                // aggiorna piccolo riquadro con le licenze associate e la possibilità di switch
                Device.BeginInvokeOnMainThread(() =>
                {
                    // With no associated licences the switcher box is hidden. Otherwise the
                    // licence stored under LicenzeAggiuntivaSelezionata is looked up by Key,
                    // falling back to the first licence when nothing is stored.
                    if (App.LicenzeAssociate.Count > 0)
                    {
                        // controlla se ce già licenza selezionata altrimenti carica la prima
                        string idlicenza = DataStore.ValoreGet("LicenzeAggiuntivaSelezionata", App.LicenzeAssociate[0].Key);
                        // selezione il nome della licenza presente in App tramite l'id licenza memorizzata                     
                        for (int i = 0; i < App.LicenzeAssociate.Count; i++)
                        {
                            // If the stored key matches no licence, the labels keep their previous
                            // text while the box is still shown.
                            if (App.LicenzeAssociate[i].Key == idlicenza)
                            {
                                LicenzeAggiuntiveNomeLabel.Text = App.LicenzeAssociate[i].NomeLicenza;
                                LicenzeAggiuntiveIndirizzoLabel.Text = App.LicenzeAssociate[i].Indirizzo;
                                break;
                            }
                        }
                        LicenzeAggiuntiveStackLayout.IsVisible = true;
                    }
                    else
                    {
                        LicenzeAggiuntiveStackLayout.IsVisible = false;
                    }
                });                

                // calcola a priori per ogni giorno le colonne da visualizzare                
                UltimaColonnaVisibile = (int)(ColonneScroll.ScrollX / 80) + VediColonne;
                // UltimaColonnaVisibile is computed before this work is queued, so the loop uses
                // the scroll offset at call time. Dividing ScrollX by 80 converts the offset into
                // a column count because each column is 80 wide.
                Device.BeginInvokeOnMainThread(async () =>
                {                    
                    try
                    {                                               
                        // Loads every unloaded day from index 0 up to UltimaColonnaVisibile,
                        // skipping indexes past the end of App.update.ElencoGiorni. The 10 ms
                        // delay after each built day yields the main thread so the UI can render
                        // between columns.
                        for (var i = 0; i <= UltimaColonnaVisibile; i++)
                        {
                            if (i < App.update.ElencoGiorni.Count)
                            {
                                // Caricato is set at the end of PrenotazioniUpdate once a day is
                                // built, so days already loaded are skipped. ResetTutto clears the
                                // list and, with it, these flags.
                                if (!App.update.ElencoGiorni[i].Caricato)
                                {
                                    PrenotazioniUpdate(i);
                                    await Task.Delay(10);
                                }
                            }
                        }

                        // Fidelity markers are applied to the day views created above, so they are
                        // recomputed only after the loop.
                        if (App.cmpImpFidelity.Abilitata && App.cmpImpFidelity.Attivata)
                        {
                            VerificaPuntiDoppiePremio();
                        }
                    }
                    catch (Exception)
                    {
                    }
                });

                // setta fidelity card
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {                                                                                                        
                        // The card is shown only when fidelity is both activated and enabled;
                        // FidelitySet fills it and may also show the expiry reminder popup.
                        if (App.cmpImpFidelity.Attivata && App.cmpImpFidelity.Abilitata)
                        {
                            FidelityStackLayout.IsVisible = true;
                            FidelitySet();
                        }
                        else
                        {
                            FidelityStackLayout.IsVisible = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
            catch (Exception)
            {                
            }
        }
       
        /// <summary>
        /// Sets each day header's fidelity image and decides whether to prompt the user to change
        /// service. A day's points are FidelityValGiorno for its weekday times the current service
        /// price, truncated to int. They are doubled when no booking has a non-null Pd, the day is
        /// on or before DataBuster, and FidelityX2Giorno is set for that weekday. For example,
        /// value 1.5 and price 20 give 30, or 60 on a doubled day.
        /// </summary>
        public void VerificaPuntiDoppiePremio()
        {
            try
            {
                // Starts from the default title and a stopped timer; only the end of this method
                // can turn the pulsing prompt back on.
                ServizioTitoloLabel.Text = CmpLingua.CLICCA_E_CAMBIA_SERVIZIO;
                TimerCambiaServizioFidelitySet(false);

                // Points still needed for the reward, counting points already booked for the
                // future. For example, threshold 100, base 70 and future 10 give 20. Zero or less
                // means the reward is already covered.
                int puntiMancanti = App.cmpImpFidelity.FidelitySogliaBase - (App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi);

                // se ce prenotazione si appongono altre
                bool PrenotazioneEffettuata = false;
                // Any booking with a non-null Pd disables the double-points bonus in both checks
                // below. A null booking list counts as no booking.
                if (App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null)
                {
                    foreach (CmpPrenotazioni prenotazioni in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                    {
                        if (prenotazioni.Pd != null)
                        {
                            PrenotazioneEffettuata = true;
                            break;
                        }
                    }
                }

                // controlla tutti i giorni
                bool ServizioPremio = false;
                double Prezzo = App.PrezzoServizioGet();
                foreach (GiornoView giorno in ElencoColonneGiorni)
                {
                    // DayOfWeek is used as an index from 0 (Sunday) to 6 (Saturday) into the
                    // per-weekday arrays. The cast to int drops any fraction of the product.
                    int Punti = (int)(App.cmpImpFidelity.FidelityValGiorno[(int)giorno.Giorno.DayOfWeek] * Prezzo);
                    if (!PrenotazioneEffettuata)
                    {
                        // Doubling applies only up to and including DataBuster, and only when no
                        // qualifying booking was found.
                        if (App.cmpImpFidelity.DataBuster >= giorno.Giorno)
                        {
                            if (App.cmpImpFidelity.FidelityX2Giorno[(int)giorno.Giorno.DayOfWeek] == true)
                            {
                                Punti = Punti * 2;

                            }
                        }
                    }

                    // disabilita effetto colori
                    if (App.cmpImpFidelity.DataPremio < DateTime.Now)
                    {
                        // basta un premio
                        if (Punti >= puntiMancanti)
                        {
                            // Runs only while DataPremio is in the past. A single day worth at
                            // least the missing points gets the reward image and sets
                            // ServizioPremio, which suppresses the change-service prompt below.
                            // The continue skips the reset to no image at the end of the loop
                            // body.
                            ServizioPremio = true;
                            giorno.VerificaImmagineTopFidelity(false, true);
                            continue;
                        }

                        // verifica bonus X2
                        if (!PrenotazioneEffettuata)
                        {
                            // Otherwise, a day inside the double-points window whose weekday has
                            // FidelityX2Giorno set gets the X2 image instead.
                            if (giorno.Giorno <= App.cmpImpFidelity.DataBuster)
                            {
                                if (App.cmpImpFidelity.FidelityX2Giorno[(int)giorno.Giorno.DayOfWeek] == true)
                                {
                                    giorno.VerificaImmagineTopFidelity(true, false);
                                    continue;
                                }
                            }
                        }
                    }
                    // Reached when DataPremio is still in the future or neither case matched, so a
                    // day's earlier image is cleared.
                    giorno.VerificaImmagineTopFidelity(false, false);
                }

                // verifica se ce qualche servizio in colonna che può dare il premio
                if (App.cmpImpFidelity.DataPremio < DateTime.Now)
                {                    
                    // When no day reaches the reward at the current price, every service in
                    // App.update.ElencoServiziFoto is priced after App.Sconto and tested against
                    // every day. If any service and day pair reaches FidelitySogliaBase, the title
                    // changes and the timer starts pulsing it.
                    if (!ServizioPremio)
                    {
                        bool ResetServizi = false;
                        // Premio is set to false on every service before its days are tested.
                        foreach (CmpServiziFoto servizio in App.update.ElencoServiziFoto)
                        {
                            // verifica prima per non premio                            
                            servizio.Premio = false;

                            // cambia prezzo con lo sconto del fisio
                            double serviziPrezzo = servizio.Prezzo;
                            // App.Sconto is a string. A value containing % is treated as a
                            // percentage, anything else as an amount subtracted from the price. In
                            // both cases the last two characters are cut before converting.
                            if (App.Sconto.Length > 0)
                            {
                                if (App.Sconto.Contains("%"))
                                {
                                    // Percentage case: the remaining text goes through
                                    // Convert.ToInt16, so it must be a whole number, or the outer
                                    // catch ends the whole check. The price is reduced by price *
                                    // sconto / 100; for example, 20 with 10 gives 18.
                                    double sconto = Convert.ToInt16(App.Sconto.Substring(0, App.Sconto.Length - 2));
                                    serviziPrezzo = serviziPrezzo - ((serviziPrezzo * sconto) / 100);
                                }
                                else
                                {
                                    // Amount case: dots become commas and the text is parsed with
                                    // the it-IT culture, where the comma is the decimal separator,
                                    // so 2.50 is read as 2.5.
                                    double sconto = Convert.ToDouble((App.Sconto.Substring(0, App.Sconto.Length - 2)).Replace(".", ","), CultureInfo.GetCultureInfo("it-IT"));
                                    serviziPrezzo = serviziPrezzo - sconto;
                                }
                            }

                            // verifica se ce premio
                            foreach (CmpGiorno giorno in App.update.ElencoGiorni)
                            {
                                // Same point formula as for the day headers, but using this
                                // service's discounted price instead of App.PrezzoServizioGet().
                                int Punti = (int)(App.cmpImpFidelity.FidelityValGiorno[(int)giorno.Giorno.DayOfWeek] * serviziPrezzo);
                                if (!PrenotazioneEffettuata)
                                {
                                    if (App.cmpImpFidelity.DataBuster >= giorno.Giorno)
                                    {
                                        if (App.cmpImpFidelity.FidelityX2Giorno[(int)giorno.Giorno.DayOfWeek] == true)
                                        {
                                            Punti = Punti * 2;
                                        }
                                    }
                                }

                                // Equivalent to Punti >= puntiMancanti. The first qualifying day
                                // stops the day loop for this service, but the loop over services
                                // goes on.
                                if (Punti + App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi >= App.cmpImpFidelity.FidelitySogliaBase)
                                {
                                    ResetServizi = true;
                                    break;
                                }
                            }
                        }

                        // ResetServizi only records that some service could earn the reward; which
                        // service it is is not kept.
                        if (ResetServizi)
                        {
                            ServizioTitoloLabel.Text = CmpLingua.CAMBIA_SERVIZIO_PER_AVERE_IL_PREMIO;
                            TimerCambiaServizioFidelitySet(true);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Loads columns as they scroll into range, like the middle part of Update_Orari but
        /// without the per-day delay, then re-checks fidelity markers. Returns at once when there
        /// are no days, for example right after ResetTutto.
        /// </summary>
        private void ColonneScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {     
            try
            {
                // calcola a priori per ogni giorno le colonne da visualizzare                               
                if (App.update.ElencoGiorni.Count == 0)
                {
                    return;
                }                        
                
                // The sender is the ScrollView that raised the event; its ScrollX divided by the
                // 80-wide column gives the first visible column index.
                var scrollView = sender as ScrollView;                                     
                UltimaColonnaVisibile = (int)(scrollView.ScrollX / 80) + VediColonne;
                
                // Runs in one synchronous pass on the main thread, so a long scroll builds every
                // column needed before the UI updates again.
                Device.BeginInvokeOnMainThread(() =>
                {
                    for (var i = 0; i <= UltimaColonnaVisibile; i++)
                    {
                        if (i < App.update.ElencoGiorni.Count)
                        {
                            if (App.update.ElencoGiorni[i].Caricato == false)
                            {
                                PrenotazioniUpdate(i);
                            }
                        }
                    }

                    if (App.cmpImpFidelity.Abilitata && App.cmpImpFidelity.Attivata)
                    {
                        VerificaPuntiDoppiePremio();
                    }
                });
            }
            catch (Exception)
            {
            }
        }
                             
        /// <summary>
        /// When App.RichiestaInit is set, the page rebuilds through InitSystem, which also plays
        /// the animations; otherwise only the entry animations are replayed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (App.RichiestaInit)
            {
                InitSystem();
            }
            else
            {
                StartAnimazioni();
            }

            // Any non-empty LastServer value shows ServerTestGrid; an empty one leaves its
            // visibility unchanged.
            if (DataStore.ValoreGet("LastServer", "") != "")
            {
                ServerTestGrid.IsVisible = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();


        }

        /// <summary>
        /// Hides the waiting message, sets the badge on menuAltroPage from the stored NuovaNotifica
        /// value, resets the polling counters through ResetUpdateOrari, then plays the entry
        /// animations.
        /// </summary>
        public void InitSystem()
        {
            try
            {
                // setta i controlli
                if (App.dataStore.ProfiloSelezionato.Username != null && App.dataStore.ProfiloSelezionato.Username != "")
                {
                    string NomeAttivita = App.dataStore.ProfiloSelezionato.Negozio == null ? "" : App.dataStore.ProfiloSelezionato.Negozio.Trim();
                }                

                // With false, MessaggioAttesaSet only hides the message after about 100 ms and
                // does not call ResetTutto.
                MessaggioAttesaSet(false);

                // The badge reads 1+ only while the stored value equals NuovaNotifica; any other
                // value clears it.
                if (DataStore.ValoreGet("NuovaNotifica", "") == "NuovaNotifica")
                {
                    TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, "1+");
                }
                else
                {
                    TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, "");
                }
                                
                ResetUpdateOrari();
                StartAnimazioni();                
                // Blocks the calling thread for 100 ms. Because StartAnimazioni is async void,
                // this does not wait for the animations to end.
                Task.Delay(100).Wait();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Slides the change-service button, then the service image, then the service label up from
        /// 100 units below while fading each one in. Each pair of animations is awaited with
        /// Task.WhenAll before the next element starts, so the whole sequence lasts about 3 × 400
        /// ms.
        /// </summary>
        async void StartAnimazioni()
        {
            try
            {                
                // nasconde i grafici 
                ServizioLabel.TranslationY = 100; // sposta testo verso il basso (effetto scomparsa)
                ServizioImage.TranslationY = 100; // sposta testo verso il basso (effetto scomparsa)
                CambiaServizioButton.TranslationY = 100; // sposta testo verso il basso (effetto scomparsa)
                ServizioLabel.Opacity = 0; // rende invisibile (effetto scomparsa)
                ServizioImage.Opacity = 0; // rende invisibile (effetto scomparsa)
                CambiaServizioButton.Opacity = 0; // rende invisibile (effetto scomparsa)
                
                // The slide lasts 400 ms and the fade 250 ms, so each element is fully opaque
                // before it stops moving.
                uint translateLength = 400;
                await Task.WhenAll(
                    CambiaServizioButton.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                    CambiaServizioButton.FadeTo(1.0, 250));

                await Task.WhenAll(
                    ServizioImage.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                    ServizioImage.FadeTo(1.0, 250));

                await Task.WhenAll(
                    ServizioLabel.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                    ServizioLabel.FadeTo(1.0, 250));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Tapping the service area opens the service list directly, without the selection popup.
        /// </summary>
        async void ServizioStackLayout_Click(object sender, EventArgs e)
        {
            await ServizioCambiaGet();
        }

        /// <summary>
        /// Shows SelezionaServizioPopupPage on the main thread and completes only after it closes;
        /// if the user asked to change service, the service list opens next. The
        /// TaskCompletionSource carries completion or the exception back to the caller, which
        /// otherwise could not await work queued with BeginInvokeOnMainThread.
        /// </summary>
        public async Task SelezionaServizioGet()
        {
            var tsc = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    SelezionaServizioPopupPage selezionaServizioPopupPage = new SelezionaServizioPopupPage();
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(selezionaServizioPopupPage, true); // attende la chiusura della pagina
                    await selezionaServizioPopupPage.PopupClosedTask;
                    if (selezionaServizioPopupPage.ResultCambiaServizio)
                    {
                        // ServizioCambiaGet queues its own main-thread work and is awaited, so
                        // this flow also waits for the service list to close.
                        await ServizioCambiaGet();
                        await Task.Delay(100);                        
                    }
                    tsc.SetResult(true);
                }
                catch (Exception ex)
                {
                    // The exception is passed to the awaiting caller instead of being lost inside
                    // the queued lambda.
                    tsc.SetException(ex);
                }
                return;
            });
            await tsc.Task;
        }

        /// <summary>
        /// Opens ServiziPage with the current services and waits for it to close. It then applies
        /// the service stored under UltimoServizio (0 when none is stored) and resets the polling
        /// counters so data for the new service is loaded again.
        /// </summary>
        public async Task ServizioCambiaGet()
        {
            var tsc = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    ServiziPage ServiziPage = new ServiziPage(App.update.CmpServizi, App.update.ElencoServiziFoto);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(ServiziPage, true); // attende la chiusura della pagina
                    await ServiziPage.PopupClosedTask; // attende la chiusura della pagina
                    // The choice is read back from DataStore rather than from the page, so
                    // whatever ServiziPage stored is what gets applied. Convert.ToInt16 limits the
                    // stored value to the short range.
                    ImpostaServizio(Convert.ToInt16(DataStore.ValoreGet("UltimoServizio", "0"))); // leggo il servizio dal memory se per caso non viene passato
                    // The caller is released before ResetUpdateOrari runs.
                    tsc.SetResult(true);

                    // ce stato un cambio di servizio quindi deve resettare i dati e ricaricare quelli nuovi
                    ResetUpdateOrari();
                }
                catch (Exception ex)
                {
                    tsc.SetException(ex);
                }
                // ResetUpdateOrari also runs after an exception, so the counters are reset whether
                // or not the popup failed.
                ResetUpdateOrari();
                return;
            });
            await tsc.Task;
        }

        /// <summary>
        /// Resets only the polling state held in App.update: timeout, counter, LastUpdate set to
        /// DateTime.MinValue, and the change flag and stored booking texts. The built columns stay
        /// in place; ResetTutto is the method that clears them.
        /// </summary>
        public void ResetUpdateOrari()
        {
            try
            {
                App.update.TimeoutSicurezza = 3000;
                App.update.CountUpdate = 50;
                App.update.LastUpdate = DateTime.MinValue;
                App.update.prenotazioniVariate = false;
                App.update.prenotazioniNew = "";
                App.update.prenotazioniOld = "";
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Empties everything built from server data: the day columns on screen, this page's lookup
        /// lists, the shared lists in App.update, and the bookings page's list of bookings made. It
        /// also clears that tab's badge. Clearing App.update.ElencoGiorni drops every Caricato
        /// flag, so the next Update_Orari starts again from day 0.
        /// </summary>
        public void ResetTutto()
        {
            try
            {
                App.InitEseguito = false;
                App.update.TimeoutSicurezza = 3000;
                // svuota prima tutto
                ColonneStackLayout?.Children?.Clear();//utti i giorni     
                ElencoColonneGiorni?.Clear(); //tutti gli orari giorno
                ColonneVerticali?.Clear(); //tutti gli orari giorno
                ElencoButtonCustom?.Clear(); // bottoni delle prenitazioni               
                ColonnaOrari?.Clear(); // bottoni delle prenitazioni
                PrimaColonnaVisibile = 0;
                // The column range returns to its unscrolled state, 0 to VediColonne.
                UltimaColonnaVisibile = VediColonne;

                App.update.cmpClassiPrenotazioni?.Clear();
                App.update.Operatori?.Clear();
                App.update.ElencoServiziFoto?.Clear();
                App.update.ElencoGiorni?.Clear();
                App.update.ElencoButtonTop?.Clear();
                App.update.ElencoOrari?.Clear();
                App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate?.Clear();
                App.update.ElencoPrenotazioniSospese?.Clear();                
                
                App.update.elencoPrenotazioniEffettuateNew = "";
                App.update.elencoPrenotazioniEffettuateOld = "";
                // The bookings tab badge is emptied to match the cleared list.
                TabBadge.SetBadgeText(App.mainTabbedPage.prenotazioniPage, ""); // aggiorna badge sul tabbar
            }
            catch (Exception)
            {
            }
        }
        
       
        

        /// <summary>
        /// Builds or refreshes the column for App.update.ElencoGiorni[i]. Each column is an 80-wide
        /// Grid holding the day view in row 0, with the top button from ElencoButtonTop[i] and a
        /// ColonnaOrariView both in row 1. Existing parts are found by Giorno and NomeOperatore and
        /// only updated. On success the day is marked Caricato. Any failure is written to the
        /// console and the flag stays false, so a later pass retries.
        /// </summary>
        void PrenotazioniUpdate(int i)
        {
            try
            {
                CmpGiorno giorno = App.update.ElencoGiorni[i];
                // The lookup uses both day and operator, so two operators on the same date get
                // separate columns.
                GiornoView colGiorno = ElencoColonneGiorni.FirstOrDefault(x => x.Giorno == giorno.Giorno && x.NomeOperatore == giorno.NomeOperatore);
                // ElencoButtonTop is read at the same index, so it must be at least as long as
                // ElencoGiorni. A shorter list throws here and the day is retried on a later pass.
                ButtonCustomView buttonCustomGiorni = App.update.ElencoButtonTop[i];
                if (colGiorno == null)
                {
                    colGiorno = new GiornoView(giorno.Giorno, giorno.NomeOperatore);
                    string IdOperatore = App.update.OperatoreIdGet(giorno.NomeOperatore).ToString();

                    // Setta giorno colonna Giorno                                                                        
                    colGiorno.GiornoSet(giorno.Giorno, giorno.NomeOperatore, giorno.CambiaColore);
                    // The day view is registered before the Grid is built, so later calls find it
                    // and skip rebuilding the column.
                    ElencoColonneGiorni.Add(colGiorno);

                    // crea la colonna in verticale (calendario e orari) con i translate                                        
                    Grid colonnaVerticale = new Grid
                    {
                        WidthRequest = 80,
                        MinimumWidthRequest = 80,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = 1,
                        Margin = 0,
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },                                                
                        },
                    };
                    // The day view goes to row 0, the star row. Row 1 auto-sizes for the button or
                    // the slot column placed below.
                    colonnaVerticale.Children.Add(colGiorno);
                    ColonneVerticali.Add(colonnaVerticale);
                    
                    // crea una colonna per giorno (piccola e grande)
                    ColonneStackLayout.Children.Add(colonnaVerticale);
                }

                // se è nuovo si mette il bottone sulla riga 1                
                ButtonCustomView buton = ElencoButtonCustom.FirstOrDefault(x => x.Giorno == buttonCustomGiorni.Giorno && x.NomeOperatore == buttonCustomGiorni.NomeOperatore);
                if (buton == null)
                {
                    Grid.SetRow(buttonCustomGiorni, 1);
                    // A new button goes into row 1 of this day's Grid. ColonneVerticali[i] assumes
                    // the Grid for day i was created at index i.
                    ColonneVerticali[i].Children.Add(buttonCustomGiorni);
                    ElencoButtonCustom.Add(buttonCustomGiorni);
                }
                else // aggiorna i dati del bottone giorni
                {
                    // An existing button only receives the new title, description, type, day and
                    // operator; it stays where it is in the Grid.
                    buton.ButtonSet(buttonCustomGiorni.Titolo, buttonCustomGiorni.Descrizione, buttonCustomGiorni.TipoButton, buttonCustomGiorni.Giorno, buttonCustomGiorni.NomeOperatore);
                }

                // crea immagine orari dell'intero giorno                                                
                ColonnaOrariView buttonCustomElencoOrari = ColonnaOrari.FirstOrDefault(x => x.Giorno == giorno.Giorno && x.NomeOperatore == giorno.NomeOperatore);
                if (buttonCustomElencoOrari == null)
                {
                    // A new slot view is added to row 1 as well, and is filled with
                    // SourceUpdate(i) right after it joins the Grid.
                    ColonnaOrariView colonna = new ColonnaOrariView(i ,giorno.Giorno, giorno.NomeOperatore, giorno.ServizioUnico);
                    Grid.SetRow(colonna, 1);                    
                    ColonnaOrari.Add(colonna);
                    ColonneVerticali[i].Children.Add(colonna);
                    colonna.SourceUpdate(i);
                    // The button and the slot column share row 1, so while the button is visible
                    // the slots are hidden, and otherwise the slots show.
                    if (buttonCustomGiorni.IsVisible)
                    {
                        colonna.IsVisible = false;
                    }
                    else
                    {
                        colonna.IsVisible = true;
                    }                    
                }
                else
                {
                    buttonCustomElencoOrari.SourceUpdate(i);
                    if (buttonCustomGiorni.IsVisible)
                    {
                        buttonCustomElencoOrari.IsVisible = false;
                    }
                    else
                    {
                        buttonCustomElencoOrari.IsVisible = true;
                    }
                }
                                
                // porta colonna in primo piano
                ColonneVerticali[i].RaiseChild(colGiorno);
                // After the day view is raised above the other children, the day is flagged as
                // loaded, so both loading loops skip it until the list is cleared.
                App.update.ElencoGiorni[i].Caricato = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Errore PrenotazioniClassiSet" + e.Message);
            }
        }

        /// <summary>
        /// Blocks the caller for 100 ms, then queues the indicator's visibility change on the main
        /// thread. When called on the main thread, the wait stalls the UI for those 100 ms.
        /// </summary>
        public void RicezioneActivityIndicatorSet(bool visibile)
        {
            // se indica true posso essere in fase di ricezione, ma posso essere gia in fase di uscita
            Task.Delay(100).Wait();            
            Device.BeginInvokeOnMainThread(() =>
            {
                if (visibile)
                {
                    RicezioneActivityIndicator.IsVisible = true;
                }
                else
                {
                    RicezioneActivityIndicator.IsVisible = false;
                }
            });
        }

        /// <summary>
        /// A thread-pool task waits 100 ms, then shows or hides the waiting message on the main
        /// thread. Showing it also calls ResetTutto and hides the receive indicator, so every
        /// column and shared list is emptied while the message is up. Hiding it changes nothing
        /// else.
        /// </summary>
        public void MessaggioAttesaSet(bool visibile)
        {            
            Task.Run(() => {
                Task.Delay(100).Wait();
                Device.BeginInvokeOnMainThread(() =>
                {
                    MessaggioAttesa.IsVisible = visibile;
                    if (visibile)
                    {
                        ResetTutto();
                        RicezioneActivityIndicator.IsVisible = false;
                    }
                });
            });            
        }

        /// <summary>
        /// Shows the opening message popup and returns once it closes. Errors are swallowed, so
        /// callers never see a failure. Unlike the other popup helpers, it does not switch to the
        /// main thread itself.
        /// </summary>
        public async Task MessaggioApertura()
        {
            try
            {
                MessaggioAperturaPopupPage richiesta = new MessaggioAperturaPopupPage();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true); // attende la chiusura della pagina
                await richiesta.PopupClosedTask; // attende la chiusura della pagina
            }
            catch (Exception)
            {                
            }
        }
        
        /// <summary>
        /// Shows a one-button popup with the given title and text and completes when it closes. The
        /// TaskCompletionSource lets the caller await a popup shown through
        /// BeginInvokeOnMainThread, and passes on any exception.
        /// </summary>
        public async Task MessaggioServizio(string Titolo, string Descrizione)
        {            
            var tsc = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(Titolo, Descrizione, CmpLingua.OK, "",  "", false, false, false, Keyboard.Default);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true); // attende la chiusura della pagina
                    await richiesta.PopupClosedTask; // attende la chiusura della pagina                    
                    tsc.SetResult(true);
                }
                catch (Exception ex)
                {
                    tsc.SetException(ex);
                }
            });
            await tsc.Task;
        }


        /// <summary>
        /// Shows the CmpLingua.Imposta_la_tua_data_di_nascita prompt with SI and NON_ORA buttons.
        /// On SI, it opens AccountEditPage modally for the selected profile. The method returns at
        /// once, because the popup runs from the main-thread queue and cannot be awaited by the
        /// caller.
        /// </summary>
        public void MessaggioDataNascita()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Imposta_la_tua_data_di_nascita, CmpLingua.SI, CmpLingua.NON_ORA, "", false, false, false, Keyboard.Default);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true); // attende la chiusura della pagina
                    await richiesta.PopupClosedTask; // attende la chiusura della pagina                    

                    // Any result other than SI, including closing the popup, leaves the profile
                    // untouched.
                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        await Navigation.PushModalAsync(new AccountEditPage(App.dataStore.ProfiloSelezionato, true));
                    }                   
                }
                catch (Exception)
                {                    
                }
            }); 
        }

        /// <summary>
        /// Stores index as App.update.ServizioSelezionato, shows the service name, sets the font
        /// size and downloads the service image in the background. A blank name falls back to
        /// service 0.
        /// </summary>
        public void ImpostaServizio(int index)
        {
            // This is set before the main-thread work runs, and is set again to 0 below if the
            // name turns out blank.
            App.update.ServizioSelezionato = index;

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // This has its own try block, so a failing conversion still reaches the
                    // fallback below.
                    ServizioLabel.Text = MyConvert.ConvertiServizio(index);
                }
                catch (Exception)
                {
                }
                // se bumma lo metto sull'unico che posso avere                
                try
                {
                    // Null, empty or a single space all count as no name, and service 0 is applied
                    // instead.
                    if (ServizioLabel.Text == null || ServizioLabel.Text == "" || ServizioLabel.Text == " ")
                    {
                        index = 0;
                        App.update.ServizioSelezionato = index;
                        ServizioLabel.Text = MyConvert.ConvertiServizio(0);
                    }

                    // Names longer than 25 characters use 14 pt; names of 25 characters or fewer
                    // use 18 pt.
                    if (ServizioLabel.Text.Length > 25)
                    {
                        ServizioLabel.FontSize = 14;
                    }
                    else
                    {
                        ServizioLabel.FontSize = 18;
                    }


                    // indica che può caricare la propria immagine dai siti secondari
                    Task.Run(() =>
                    {
                        // queste immagini servono per il download in background e rendere l'immagine affadabile
                        // se poi il server principale viene a mancare la si scarica da secondario
                        Device.BeginInvokeOnMainThread(async () =>
                        {                            
                            try
                            {                                
                                // The old image is hidden, and after a 250 ms pause the new one is
                                // fetched. It reappears only when the download succeeds; any
                                // failure leaves it hidden.
                                ServizioImage.IsVisible = false;                                
                                await Task.Delay(250);

                                using (var WebClient = new WebClient())
                                {
                                    // index + 1 maps the zero-based service to the file number, so
                                    // index 0 loads Servizio_1.jpg from the servizi folder under
                                    // App.Prefisso on App.ServerFoto.
                                    var data = await WebClient.DownloadDataTaskAsync(App.ServerFoto + "/servizi/" + App.Prefisso + "/Servizio_" + (index+1).ToString() + ".jpg");

                                    // The downloaded bytes are kept in the closure, so each time
                                    // the image source opens a stream it gets a fresh MemoryStream
                                    // over the same data.
                                    ServizioImage.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(data));
                                    ServizioImage.IsVisible = true;                                    
                                }
                            }
                            catch (Exception)
                            {                                
                                ServizioImage.IsVisible = false;
                            }
                        });
                    });                                                         
                }
                catch (Exception)
                {
                }
            });
        }
       
        
      
        /// <summary>
        /// Opens PrenotazioneManualePage as a popup for the given booking, passing 0 as the second
        /// argument. It does not wait for the popup to close.
        /// </summary>
        async void AvvisamiSeSiLiberaUnPosto(CmpPrenotazioni Prenotazione)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new PrenotazioneManualePage(Prenotazione, 0));
            }
            catch (Exception e)
            {
                Console.WriteLine("Errore OrarioSelezionato" + e);
            }
        }

        /// <summary>
        /// Shows the waiting message with the given text, and optionally the busy indicator and a
        /// call button. MessaggioAttesaSet(true) runs ResetTutto after about 100 ms, so showing
        /// this message also clears the loaded columns.
        /// </summary>
        public void MessaggiAttesa(string descrizione, bool attesaIndicator, bool chiamaButton)
        {            
            Device.BeginInvokeOnMainThread(() =>
            {
                MessaggioAttesaSet(true);

                // normalmente visibile
                DescrizioneLabel.Text = descrizione;
                // The busy indicator follows attesaIndicator independently of the call button.
                AttesaIndicator.IsVisible = attesaIndicator;

                // se c'è numero di telefono lo mette il bottone di chiamata
                if ((App.update.NumeroTelefono.Length > 8) & chiamaButton)
                {
                    // The call button needs chiamaButton and a phone number longer than 8
                    // characters. Its label is chosen by package name, with CHIAMA_L_ATTIVITA for
                    // any package not listed.
                    string Testo = CmpLingua.CHIAMA_IL_SALONE;
                    if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fisioapp")
                    {
                        Testo = CmpLingua.CHIAMA_L_ATTIVITA;
                    }else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.carwashapp")
                    {
                        Testo = CmpLingua.CHIAMA_IL_LAVAGGIO;
                    }
                    else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fitnesstime")
                    {                        
                        Testo = CmpLingua.CHIAMA_LA_PALESTRA;
                    }
                    else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.servicetime")
                    {
                        Testo = CmpLingua.CHIAMA_L_ATTIVITA;
                    }
                    else
                    {
                        Testo = CmpLingua.CHIAMA_L_ATTIVITA;
                    }
                    ContattaNegozio.Text = Testo;
                    ContattaNegozio.IsVisible = true;                    
                }
                else
                {
                    ContattaNegozio.IsVisible = false;                    
                }
            });
        }

        /// <summary>
        /// Opens the dialer with a tel: URI built from App.update.NumeroTelefono; any failure is
        /// ignored.
        /// </summary>
        private void ContattaNegozio_Clicked(object sender, EventArgs e)
        {
            try
            {
                Device.OpenUri(new System.Uri("tel:" + App.update.NumeroTelefono));
            }
            catch (Exception)
            {
            }
        }


        private void Test1Button_Clicked(object sender, EventArgs e)
        {
        }

        private void Test2Button_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks whether to update the app and, on SI, calls Aggiornamento. The popup is queued on
        /// the main thread, so this method returns before the user answers.
        /// </summary>
        public void RichiestaAggiornamento()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {                    
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Avviso, CmpLingua.È_disponibile_una_versione_più_aggiornata_dellapp_vuoi_aggiornarla, CmpLingua.SI, CmpLingua.NON_ORA, "", false, true, false, Keyboard.Default);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true); // attende la chiusura della pagina
                    await richiesta.PopupClosedTask; // attende la chiusura della pagina                    

                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        Aggiornamento();
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens this app's store page. On Android the package name alone identifies the store
        /// entry; on iOS a store address is picked per package name. Other platforms, and iOS
        /// packages not listed, open nothing.
        /// </summary>
        public void Aggiornamento()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var packageName = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                    if (Device.RuntimePlatform == "Android")
                    {
                        await Launcher.OpenAsync(new Uri("market://details?id=" + packageName));
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        if (packageName == "com.zenrevio.dalribex")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/barbiere/idAPP_STORE_ID_BARBIERE"));
                        }
                        else if (packageName == "com.zenrevio.barbier")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/dalribex/idAPP_STORE_ID_DALRIBEX"));
                        }
                        else if (packageName == "com.zenrevio.carwashapp")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/carwashapp/idAPP_STORE_ID_CARWASHAPP"));
                        }
                        else if (packageName == "com.zenrevio.fisioapp")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/fisiotime/idAPP_STORE_ID_FISIOTIME"));
                        }
                        else if (packageName == "com.zenrevio.beautyapp")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/timebeauty/idAPP_STORE_ID_TIMEBEAUTY"));
                        }
                        else if (packageName == "com.zenrevio.fitnesstime")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/fitnesstime/idAPP_STORE_ID_FITNESSTIME"));
                        }
                        else if (packageName == "com.zenrevio.servicetime")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/bookapp/idAPP_STORE_ID_BOOKAPP"));                                                        
                        }
                        else if (packageName == "com.jalritra.paddle")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/"));
                        }
                        else if (packageName == "com.zenrolin.barbers")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/"));
                        }
                        else if (packageName == "com.barberia.tellerex")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/"));
                        }
                        else if (packageName == "com.lorratro.barbers")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/"));
                        }
                        else if (packageName == "com.dormevia.services")
                        {
                            await Launcher.OpenAsync(new Uri("https://apps.apple.com/it/app/"));
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the fidelity card: progress bars as percentages of FidelitySogliaBase, labels laid
        /// out according to whether DataPremio is still ahead, and the discount text. In the 15
        /// days before DataFidelity, if no booking falls on or before that date, it shows a
        /// reminder popup at most once per day, unless the user opted out for that DataFidelity.
        /// </summary>
        private async void FidelitySet()
        {
            try
            {                
                // Integer arithmetic, so fractions are cut: base 45 with threshold 120 gives 4500
                // / 120 = 37. The secondary bar adds future points, so 20 more gives 6500 / 120 =
                // 54.
                FidelityProgressBar.Progress = App.cmpImpFidelity.FidelityPuntiBase * 100 / App.cmpImpFidelity.FidelitySogliaBase;
                FidelityProgressBar.SecondaryProgress = (App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi) * 100 / App.cmpImpFidelity.FidelitySogliaBase;                                                
                FidelityPuntiLabel.Text = CmpLingua.Punti;

                // While the reward date is after today, the bonus image shows and one label reads
                // points / threshold next to the reward date. Otherwise points and threshold go in
                // separate labels and the right margins shrink.
                if (App.cmpImpFidelity.DataPremio > DateTime.Now.Date)
                {
                    FidelityLabelStackLayout.Margin = new Thickness(10, 0, 60, 0);
                    FidelityProgressBar.Margin = new Thickness(35, 0, 45, 0);
                    FidelityBonusImage.IsVisible = true;
                    
                    FidelityPuntiBaseLabel.Text = App.cmpImpFidelity.FidelityPuntiBase.ToString() + " / " + App.cmpImpFidelity.FidelitySogliaBase.ToString();
                    // The ddd dd/MM pattern shows the short day name of the current culture
                    // followed by day and month.
                    FidelitySogliaDataBaseLabel.Text = App.cmpImpFidelity.DataPremio.ToString("ddd dd/MM");                                        
                }
                else
                {
                    FidelityLabelStackLayout.Margin = new Thickness(10, 0, 15, 0);
                    FidelityProgressBar.Margin = new Thickness(35, 0, 15, 0);
                    FidelityBonusImage.IsVisible = false;

                    FidelityPuntiBaseLabel.Text = App.cmpImpFidelity.FidelityPuntiBase.ToString();                    
                    FidelitySogliaDataBaseLabel.Text = App.cmpImpFidelity.FidelitySogliaBase.ToString();
                }
                // The future-points section is hidden when there are none.
                if (App.cmpImpFidelity.FidelityPuntiFuturi > 0)
                {
                    FidelityPuntiFuturiLabel.Text = App.cmpImpFidelity.FidelityPuntiFuturi.ToString();
                    FidelityPuntiFuturyStackLayout.IsVisible = true;
                }
                else
                {
                    FidelityPuntiFuturyStackLayout.IsVisible = false;
                }
                // The discount text is FidelityScontoBase followed by a percent sign.
                FidelityPremioLabelLabel.Text = CmpLingua.Sconto + " " + App.cmpImpFidelity.FidelityScontoBase.ToString() + "%";

                // visualizza alert se data di validità fidelity è turbata
                if (App.cmpImpFidelity.DataFidelity > DateTime.Now)
                {
                    // The reminder window runs from 15 days before DataFidelity up to
                    // DataFidelity. For example, a DataFidelity on the 20th opens the window on
                    // the 5th at the same time of day.
                    if (App.cmpImpFidelity.DataFidelity.AddDays(-15) <= DateTime.Now)
                    {
                        bool PrenotazioneEffettuata = false;
                        if (App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null)
                        {
                            foreach (CmpPrenotazioni prenotazioni in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                            {
                                // Or is parsed with the fixed ddMMyyHHmm pattern, and any booking
                                // at or before DataFidelity suppresses the reminder. Text that
                                // does not fit the pattern throws, and the catch ends FidelitySet
                                // silently.
                                if (DateTime.ParseExact(prenotazioni.Or, "ddMMyyHHmm",CultureInfo.CurrentCulture) <= App.cmpImpFidelity.DataFidelity)
                                {
                                    PrenotazioneEffettuata = true;
                                    break;
                                }
                            }
                        }

                        if (PrenotazioneEffettuata == false)
                        {
                            // Avviso24hDataFidelity holds the date of the last reminder, so the
                            // popup appears at most once per calendar day; DateTime.MinValue is
                            // used when nothing is stored.
                            if (DateTime.Parse(DataStore.ValoreGet("Avviso24hDataFidelity", DateTime.MinValue.Date.ToString())) != DateTime.Now.Date)
                            {
                                // NonAvvisarmiDataFidelity holds the DataFidelity the user opted
                                // out of, so a new DataFidelity brings the reminder back.
                                if (DateTime.Parse(DataStore.ValoreGet("NonAvvisarmiDataFidelity", DateTime.MinValue.ToString())) != App.cmpImpFidelity.DataFidelity)
                                {
                                    // The day is stored before the popup opens, so it counts as
                                    // shown even if the popup is closed without a choice.
                                    DataStore.ValoreSet("Avviso24hDataFidelity", DateTime.Now.Date.ToString());
                                    string messaggio = CmpLingua.Prenota_entro_il + " " + App.cmpImpFidelity.DataFidelity.ToString("dd/MM") + " " + CmpLingua.per_non_perdere_i_tuoi_punti_fidelity;
                                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, messaggio, CmpLingua.OK, "", "", false, false, true, Keyboard.Default);
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(richiesta, true); // attende la chiusura della pagina
                                    await richiesta.PopupClosedTask; // attende la chiusura della pagina
                                    if (richiesta.NonAvvisarmi == true)
                                    {
                                        DataStore.ValoreSet("NonAvvisarmiDataFidelity", App.cmpImpFidelity.DataFidelity.ToString());
                                    }    
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens FidelityPage as a popup without waiting for it to close.
        /// </summary>
        private async void FidelityStackLayout_Tapped(object sender, EventArgs e)
        {
            try
            {
                FidelityPage page = new FidelityPage();
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// Each tick bounces ServizioTitoloLabel to 1.1 scale and back. Task.Run plus
        /// BeginInvokeOnMainThread moves the animation from the timer's thread to the main thread.
        /// </summary>
        private void TimerCambiaServizioFidelity(Object sender, ElapsedEventArgs e)
        {
            Task.Run(() =>
            {                
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await ServizioTitoloLabel.ScaleTo(1.1, 400, Easing.BounceOut);
                        await Task.Delay(250);
                        await ServizioTitoloLabel.ScaleTo(1, 200, Easing.Linear);                        
                        await Task.Delay(1000);                        
                    }
                    catch (Exception)
                    {                        
                    }
                });
            });
        }

        /// <summary>
        /// true starts the pulses; false stops the timer and resets the label's rotation to 0.
        /// </summary>
        private void TimerCambiaServizioFidelitySet(bool Stato)
        {
            try
            {
                if (Stato)
                {
                    timerCambiaServizioFidelity.Start();
                }
                else
                {
                    ServizioTitoloLabel.Rotation = 0;
                    timerCambiaServizioFidelity.Stop();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets other code toggle ServerTestGrid from any thread, because the change is queued on
        /// the main thread.
        /// </summary>
        public void ServerTestGridVisibile(bool Stato)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    ServerTestGrid.IsVisible = Stato;
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Switches the selected profile to the chosen licence by copying its Key and NomeLicenza,
        /// saves the profile, then reloads the profile list.
        /// </summary>
        void ImpostaClienteLicezaAssociata(CmpLicenzeAssociate item)
        {
            // reimposta login con il nuovo idlicenza;
            App.dataStore.ProfiloSelezionato.Key = item.Key;
            App.dataStore.ProfiloSelezionato.Negozio = item.NomeLicenza;
            App.dataStore.SalvaProfili(App.dataStore.ProfiloSelezionato);
            // questa ricarica i profili
            App.dataStore.initProfili();
        }
        
        /// <summary>
        /// Opens the licence picker. When the user picks one, it stores the licence's Key, switches
        /// the profile and calls App.ReInit_Main. Closing without a choice leaves result null and
        /// changes nothing.
        /// </summary>
        private async void LicenzeAggiuntive_Tapped(object sender, EventArgs e)
        {            
            DialogLicenzaAssociataPoppup page = new DialogLicenzaAssociataPoppup();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true); // attende la chiusura della pagina                        
            await page.PopupClosedTask; // attende la chiusura della pagina

            if (page.result != null)
            {
                App.LicenzeAssociataSelezionata = page.result;
                // Stored under the same key that Update_Orari reads, so the switcher shows the new
                // licence after the reinit.
                DataStore.ValoreSet("LicenzeAggiuntivaSelezionata", App.LicenzeAssociataSelezionata.Key);
                ImpostaClienteLicezaAssociata(App.LicenzeAssociataSelezionata);

                // reinit main page                
                App.ReInit_Main();
            }
        }
    }
}
