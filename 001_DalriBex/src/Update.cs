/*
 * Keeps the app's shared booking state in step with the server from a background loop. The
 * constructor starts Update_Thread, which runs StartService until the server's init reply is OK.
 * That run fills the operators, services, payment settings and badges, and the loop then polls a
 * last-change stamp. When the stamp moves, the loop downloads the schedule, the user's bookings
 * and the suspended requests, compares each reply with the previous text and rebuilds only what
 * differs. The schedule rebuild calls AssegnaElencoGiorni and AssegnaElencoOrari for each entry,
 * and the latter filters slots through FiltraMostraOrariColonna using Operatori and
 * ServizioSelezionato.
 */
using Acr.UserDialogs;
using DalriBex.Data;
using DalriBex.Interface;
using DalriBex.Pages;
using DalriBex.View;
using Newtonsoft.Json;
using Plugin.Badge.Abstractions;
using Stripe;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalriBex
{
    public class Update : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run on whichever thread calls a setter: ElencoPrenotazioniSospese is set from
        /// the polling loop, so its handlers run off the UI thread there.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The DataReader calls used here return their reply as a string, so each one holds the
        /// polling thread until it returns.
        /// </summary>
        public DataReader dataRead = new DataReader();
        public int TempoPolling = 50;
        /// <summary>
        /// Loop passes since the last poll. The poll block runs once this exceeds 49, and
        /// StartService sets it to 50 so that the first poll after a successful init comes on the
        /// next pass.
        /// </summary>
        public int CountUpdate;
        /// <summary>
        /// Raw schedule reply from OrariGet and the copy last processed; equal strings mean nothing
        /// is rebuilt. Both start empty, so any first reply that is not empty gets processed.
        /// </summary>
        public string prenotazioniNew = "";
        public string prenotazioniOld = "";

        /// <summary>
        /// Same pair for the suspended requests reply, compared as text before
        /// PrenotazioniSospeseUpdate parses it again.
        /// </summary>
        public string prenotazioniSospeseNew = "";
        public string prenotazioniSospeseOld = "";

        /// <summary>
        /// Same pair for the user's bookings reply that feeds PrenotazioniEffettuateUpdate.
        /// </summary>
        public string elencoPrenotazioniEffettuateNew = "";
        public string elencoPrenotazioniEffettuateOld = "";

        private List<CmpGiorno> elencoGiorni = new List<CmpGiorno>();
        /// <summary>
        /// Replacing a list raises PropertyChanged, but the polling loop clears and refills the
        /// lists in place, which raises nothing; pages are told to refresh through direct calls
        /// such as Update_Orari.
        /// </summary>
        public List<CmpGiorno> ElencoGiorni
        {
            get { return elencoGiorni; }
            set { elencoGiorni = value; RaisePropertyChanged(nameof(ElencoGiorni)); }
        }


        private List<ButtonCustomView> elencoButtonTop = new List<ButtonCustomView>();
        public List<ButtonCustomView> ElencoButtonTop
        {
            get { return elencoButtonTop; }
            set { elencoButtonTop = value; RaisePropertyChanged(nameof(ElencoButtonTop)); }
        }

        /// <summary>
        /// Server stamp of the last change handled. It is compared by inequality, so a stamp that
        /// moves backwards also triggers a refresh.
        /// </summary>
        public DateTime LastUpdate = DateTime.MinValue;
        /// <summary>
        /// Decremented once per pass, and polling needs it above zero, so a value N set from
        /// outside allows polling for about N passes. Nothing in this class raises it, and at its
        /// starting value of 0 the poll block stays off.
        /// </summary>
        public int TimeoutSicurezza = 0;

        /// <summary>
        /// Services reply parsed by ServiziGet and replaced by whatever the JSON gives, which may
        /// be null.
        /// </summary>
        public CmpServiziMobile CmpServizi = new CmpServiziMobile();
        /// <summary>
        /// Shop phone number from init field 1.
        /// </summary>
        public string NumeroTelefono = "";
        /// <summary>
        /// One slot list per schedule entry, in reply order. Each inner list is the entry's own Pr
        /// list object, with its flags rewritten by FiltraMostraOrariColonna.
        /// </summary>
        private List<List<CmpPrenotazioni>> elencoOrari = new List<List<CmpPrenotazioni>>();
        public List<List<CmpPrenotazioni>> ElencoOrari { get { return elencoOrari; } set { elencoOrari = value; RaisePropertyChanged(nameof(ElencoOrari)); } }

        /// <summary>
        /// Day string of the last entry seen by AssegnaElencoGiorni. It is not reset between
        /// rebuilds, so the first entry's colour depends on the last day of the previous rebuild.
        /// </summary>
        private string CambiaGiorno = "";
        public bool prenotazioniVariate;
        /// <summary>
        /// Alternating flag copied into CmpGiorno.CambiaColore. It is set to true before each
        /// rebuild and flipped whenever the day string changes.
        /// </summary>
        bool ColoreGiorno;
        public List<CmpClassiPrenotazioni> cmpClassiPrenotazioni = new List<CmpClassiPrenotazioni>();
        /// <summary>
        /// Operators from ParrucchieriGetMobile, matched by Nome against the Pa field of entries
        /// and slots. A null or empty list stops the schedule rebuild.
        /// </summary>
        public List<CmpParrucchiere> Operatori = new List<CmpParrucchiere>();
        /// <summary>
        /// Zero-based index of the chosen service. It picks one character of each operator's
        /// Servizi string, where 0 means the operator does not do the service, and one entry of
        /// MinutiTaglioArr, which holds the service's minutes.
        /// </summary>
        public int ServizioSelezionato = 0;
        /// <summary>
        /// Fifty service cards, rebuilt by ServiziGet on each successful init.
        /// </summary>
        public List<CmpServiziFoto> ElencoServiziFoto = new List<CmpServiziFoto>();
        public List<CmpPrenotazioniSospese> elencoPrenotazioniSospese { get; set; }
        /// <summary>
        /// Setting through this property raises the change event; assigning the lower-case
        /// auto-property does not.
        /// </summary>
        public List<CmpPrenotazioniSospese> ElencoPrenotazioniSospese { get { return elencoPrenotazioniSospese; } set { elencoPrenotazioniSospese = value; RaisePropertyChanged(nameof(ElencoPrenotazioniSospese)); } }

        /// <summary>
        /// Passes left to wait for the first schedule after init. StartService sets it to 100, a
        /// parsed schedule clears it, and reaching zero triggers the one-time reset in
        /// Update_Thread.
        /// </summary>
        private int TimeoutOrariGet = 0;
        /// <summary>
        /// Count of consecutive non-OK init replies; it is reset on OK and after the server switch
        /// in StartService.
        /// </summary>
        private int TentativiInit = 0;
        public bool SospesoUpdate = false;

        /// <summary>
        /// Each construction starts a new polling thread, and an older instance's loop ends once
        /// App.update points to a different object.
        /// </summary>
        public Update()
        {
            try
            {
                // If the stored CloudTest value is not a boolean string, the empty catch ignores
                // it and App.Porta stays unchanged.
                if (Convert.ToBoolean(DataStore.ValoreGet("CloudTest", "false")))
                {
                    App.Porta = "2812";
                }
            }
            catch (Exception)
            {

            }
            
            //Thread start
            Thread th1 = new Thread(Update_Thread);
            // A new Thread is foreground by default, so this loop keeps the process alive until
            // App._stopAll is set or a newer Update replaces this one.
            th1.Start();
        }
        /// <summary>
        /// Runs on its own thread until the app sleeps or App.Init makes a new Update. Each pass waits 100 ms, so polling every
        /// 50 passes comes roughly every 5 seconds plus the time spent in the calls. Because
        /// StartService awaits, later passes can continue on a thread-pool thread instead of th1,
        /// and the blocking Sleep and Wait calls then hold that thread.
        /// </summary>
        public async void Update_Thread()
        {
            // Clearing the flag makes the first pass run StartService, even when an earlier Update
            // had completed init.
            App.InitEseguito = false;
            // The Update that App.Init made next (resume, ReInit_Main) takes over: this loop ends.
            while (!App._stopAll && (App.update == null || App.update == this))
            {
                try
                {
                    // Both counters move on every pass, including passes spent in init attempts
                    // and retries.
                    CountUpdate++;
                    TimeoutSicurezza--;

                    // Counts down only while the first schedule is awaited; 100 passes take
                    // roughly 10 seconds plus call time.
                    if (TimeoutOrariGet > 0)
                    {
                        TimeoutOrariGet--;
                        // App.SecondoTentativo is set before the reset, so while it stays true a
                        // later timeout does nothing more. The page resets and RichiestaInit are
                        // posted to the UI thread.
                        if (TimeoutOrariGet == 0 && !App.SecondoTentativo)
                        {
                            App.SecondoTentativo = true;                            
                            Device.BeginInvokeOnMainThread(() => { 
                                App.mainTabbedPage.orariPage.ResetUpdateOrari();
                                App.RichiestaInit = true;
                                App.mainTabbedPage.orariPage.ResetTutto();
                            });
                            // The one-second pause gives the posted reset time to start before
                            // this pass goes on.
                            Thread.Sleep(1000);
                        }
                    }

                    // Until init succeeds, every pass calls StartService. A failed attempt is
                    // followed by a 5-second sleep, so retries come about every 5.1 seconds plus
                    // request time.
                    if (App.InitEseguito == false)
                    {
                        await StartService();
                        if (App.InitEseguito == false)
                        {
                            Thread.Sleep(5000);
                        }
                    }
                    
                    // Example: after init CountUpdate is 50, so the next pass makes it 51 and
                    // polls at once. The poll then resets it to 0, and the next poll comes when it
                    // reaches 50, about 50 passes later.
                    if (CountUpdate > 49 && TimeoutSicurezza > 0 && App.InitEseguito == true)
                    {
                        CountUpdate = 0;
                        DateTime nuovoLastUpdate = DateTime.MinValue;
                        // An empty stamp counts as no answer. The continue skips the refresh and
                        // also the 100 ms delay at the end of the pass, and because CountUpdate is
                        // already 0 the next try comes 50 passes later.
                        string newupdate = dataRead.LastUpdateGet();
                        if (newupdate == "")
                        {
                            continue;
                        }
                        if (newupdate.Length > 0)
                        {
                            try
                            {
                                // The stamp is twelve digits: day, month, two-digit year, hour,
                                // minute, second. If it does not parse, nuovoLastUpdate stays
                                // MinValue. That matches the initial LastUpdate, so an unparseable
                                // first stamp triggers no refresh.
                                nuovoLastUpdate = DateTime.ParseExact(newupdate, "ddMMyyHHmmss", CultureInfo.CurrentCulture);
                            }
                            catch (Exception)
                            {

                            }
                        }
                        // LastUpdate moves to the new stamp before the downloads. If a request
                        // below throws, the outer catch ends the pass, and the same stamp does not
                        // start the downloads again.
                        if (nuovoLastUpdate != LastUpdate)
                        {
                            App.mainTabbedPage.orariPage.MessaggioAttesaSet(false);
                            Console.WriteLine("UpdatePrenotazioni <<<<<<<<<<<<<<<<<<<<<<<<<<<<");
                            LastUpdate = nuovoLastUpdate;

                            // The schedule is fetched only when the stamp has changed, and rebuilt
                            // only when its text differs from the last one processed.
                            prenotazioniNew = dataRead.OrariGet();
                            if (!prenotazioniNew.Equals(prenotazioniOld))
                            {
                                prenotazioniOld = prenotazioniNew;
                                
                                //Here the work
                                prenotazioniVariate = true;
                                // Parses the text stored in App.update; the loop condition keeps
                                // App.update equal to this instance or null.
                                cmpClassiPrenotazioni = JsonConvert.DeserializeObject<List<CmpClassiPrenotazioni>>(App.update.prenotazioniNew);

                                // The three lists are cleared and refilled in place, so pages that
                                // hold them see the new contents without a property event.
                                ElencoGiorni.Clear();
                                ElencoButtonTop.Clear();
                                ElencoOrari.Clear();

                                // Each rebuild starts the alternation from the same value;
                                // CambiaGiorno decides whether the first entry flips it.
                                ColoreGiorno = true;
                                // A null parse or an empty operator list leaves the lists empty,
                                // resets the schedule page and ends the pass early. The booking
                                // and suspended-request checks below then wait for the next stamp
                                // change.
                                if (cmpClassiPrenotazioni == null || Operatori == null || Operatori.Count == 0) 
                                {
                                    App.mainTabbedPage.orariPage.ResetUpdateOrari();
                                    App.mainTabbedPage.orariPage.ResetTutto();
                                    continue; 
                                }
                                // Each entry is one day for one operator. Both helpers append to
                                // their lists, so the day header, the slot list and the header
                                // button at one index normally describe the same entry.
                                foreach (CmpClassiPrenotazioni item in cmpClassiPrenotazioni)
                                {
                                    AssegnaElencoGiorni(item);
                                    AssegnaElencoOrari(item);
                                }
                                // Update_Orari is called on the polling thread, while the
                                // indicator change is posted to the UI thread.
                                App.mainTabbedPage.orariPage.Update_Orari();
                                Device.BeginInvokeOnMainThread(() => {
                                    App.mainTabbedPage.orariPage.RicezioneActivityIndicatorSet(false);
                                });
                                //Fine lavoro
                                
                                prenotazioniVariate = false;
                                // A parsed schedule stops the first-schedule timeout.
                                TimeoutOrariGet = 0;
                            }


                            // The usernames of the first five stored profiles are sent together,
                            // so Profili needs at least five entries; with fewer, the pass ends in
                            // the catch.
                            elencoPrenotazioniEffettuateNew = dataRead.PrenotazioniMobileGet(App.dataStore.Profili[0].Username, App.dataStore.Profili[1].Username, App.dataStore.Profili[2].Username, App.dataStore.Profili[3].Username, App.dataStore.Profili[4].Username);
                            if (!elencoPrenotazioniEffettuateNew.Equals(elencoPrenotazioniEffettuateOld))
                            {
                                elencoPrenotazioniEffettuateOld = elencoPrenotazioniEffettuateNew;
                                PrenotazioniEffettuateUpdate();
                            }

                            
                            // Same five usernames, used to fetch requests that are still
                            // suspended.
                            prenotazioniSospeseNew = dataRead.PrenotazioniSospeseMobileGet(App.dataStore.Profili[0].Username, App.dataStore.Profili[1].Username, App.dataStore.Profili[2].Username, App.dataStore.Profili[3].Username, App.dataStore.Profili[4].Username);
                            if (!prenotazioniSospeseNew.Equals(prenotazioniSospeseOld))
                            {
                                prenotazioniSospeseOld = prenotazioniSospeseNew;
                                PrenotazioniSospeseUpdate();
                            }
                            
                        }
                    }
                }
                catch (Exception)
                {

                }
                // Fixed 100 ms pacing between passes; every pass count above is measured in units
                // of this delay.
                Task.Delay(100).Wait();
            }
            // Runs once the loop ends. The check on App.update skips the reset when another
            // instance has taken over, so the pages are reset only while this instance is still
            // App.update.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (App.update != this)
                    return;
                App.mainTabbedPage.orariPage.ResetUpdateOrari();
                App.RichiestaInit = true;
                App.mainTabbedPage.orariPage.ResetTutto();
            });
        }

        /// <summary>
        /// Rebuilds the user's bookings from the last reply. The parsed collection replaces the
        /// page's list, each booking gets image paths from its No, Pa and Ti fields, and CreaChat
        /// turns note text into chat entries. VerificaLayout runs even when the reply parses to
        /// null, and any exception skips the remaining steps.
        /// </summary>
        private void PrenotazioniEffettuateUpdate()
        {
            try
            {
                App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate = JsonConvert.DeserializeObject<ObservableCollection<CmpPrenotazioni>>(App.update.elencoPrenotazioniEffettuateNew);

                if (App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null)
                {
                    foreach (CmpPrenotazioni pre in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                    {
                        pre.AccountFotoPath = MyConvert.ConvertiNomeAccountToFotoPath(pre.No);
                        pre.OperatoreFotoPath = MyConvert.ConvertiNomeOperatoreToFotoPath(pre.Pa);
                        pre.ServizioFotoPath = MyConvert.ConvertiIdServizioToFotoPath(pre.Ti);
                    }
                    CreaChat();
                }
                App.mainTabbedPage.prenotazioniPage.VerificaLayout();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same steps for suspended requests, stored through ElencoPrenotazioniSospese so the
        /// change event fires; the requests page is then asked to check its layout.
        /// </summary>
        private void PrenotazioniSospeseUpdate()
        {
            try
            {
                ElencoPrenotazioniSospese = JsonConvert.DeserializeObject<List<CmpPrenotazioniSospese>>(App.update.prenotazioniSospeseNew);
                if (ElencoPrenotazioniSospese != null)
                {
                    foreach (CmpPrenotazioniSospese item in ElencoPrenotazioniSospese)
                    {
                        item.AccountFotoPath = MyConvert.ConvertiNomeAccountToFotoPath(item.No);
                        item.OperatoreFotoPath = MyConvert.ConvertiNomeOperatoreToFotoPath(item.Pa);
                        item.ServizioFotoPath = MyConvert.ConvertiIdServizioToFotoPath(item.Ti);
                    }
                }
                App.mainTabbedPage.richiestePage.VerificaLayout();
            }
            catch
            { }
        }

        /// <summary>
        /// Adds one day header for an entry; CambiaColore flips whenever the day string differs
        /// from the previous entry's.
        /// </summary>
        private void AssegnaElencoGiorni(CmpClassiPrenotazioni item)
        {
            try
            {
                // If ConvertiData throws, the catch drops this header, and CambiaGiorno is not
                // updated either.
                DateTime DataGiorno = MyConvert.ConvertiData(item.Gi);

                CmpGiorno cgiorno = new CmpGiorno();
                cgiorno.Giorno = DataGiorno;
                cgiorno.NomeOperatore = item.Pa;
                cgiorno.ServizioUnico = item.Su;
                
                // Example, with CambiaGiorno holding none of these days: days A, A, B, C give
                // CambiaColore false, false, true, false, so the rows of one day share a colour.
                if (CambiaGiorno != item.Gi)
                {
                    CambiaGiorno = item.Gi;
                    if (ColoreGiorno)
                    {
                        ColoreGiorno = false;
                    }
                    else
                    {
                        ColoreGiorno = true;
                    }
                }
                cgiorno.CambiaColore = ColoreGiorno;

                ElencoGiorni.Add(cgiorno);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Appends the entry's slot list, filters it for the selected service, and then works out
        /// the three states that choose the header button.
        /// </summary>
        private void AssegnaElencoOrari(CmpClassiPrenotazioni items)
        {
            try
            {
                // The list is added before filtering, so FiltraMostraOrariColonna edits the same
                // object that ElencoOrari holds.
                ElencoOrari.Add(items.Pr);
                FiltraMostraOrariColonna(ElencoOrari.LastOrDefault());
                
                bool AlCompleto = false;
                bool OrariPerServizio = false;

                bool NonEseguoServizioSelezioanto = false;
                // If no operator has this name, the lookup throws and the catch returns before any
                // button is added, while the slot list is already in ElencoOrari.
                NonEseguoServizioSelezioanto = (Operatori.FirstOrDefault(x => x.Nome == items.Pa).Servizi.Substring(ServizioSelezionato, 1) == "0") ? true : false;

                // When the operator does not do the service, AlCompleto and OrariPerServizio both
                // stay false, and the button shows the NonEseguo text instead of fully booked. An
                // empty slot list counts as fully booked.
                if (!NonEseguoServizioSelezioanto)
                {
                    //Alcompleto
                    AlCompleto = ElencoOrari.LastOrDefault().Count == 0 ? true : false;

                    //Verifico se alcuni servizi hanno alcuni orari disponibili
                    foreach (CmpPrenotazioni item in ElencoOrari.LastOrDefault())
                    {
                        // One slot that the filter left both bookable and visible is enough for
                        // OrariPerServizio.
                        if (item.NonPrenotabile == false && item.Nascosto == false)
                        {
                            OrariPerServizio = true;
                            break;
                        }
                    }
                }

                // Dt is the holiday end date; Gi is the day the button belongs to.
                DateTime Ferie = MyConvert.ConvertiData(items.Dt);
                DateTime Giorno = MyConvert.ConvertiData(items.Gi);

                // Arguments are positional: NonEseguoServizioSelezioanto goes in as NonEseguo.
                AssegnaElencoButtonTop(Ferie, Giorno, items.Pa, AlCompleto, NonEseguoServizioSelezioanto, OrariPerServizio);
            }
            catch (Exception)
            {

            }
        }
        
        /// <summary>
        /// Builds the header button for one column. The checks run in order (holiday, then fully
        /// booked, then service not done, then no usable slot), and the first one that holds sets
        /// the text. When none holds, the button is added with only the day and operator from its
        /// constructor.
        /// </summary>
        private void AssegnaElencoButtonTop(DateTime Ferie, DateTime Giorno, string NomeOperatore, bool AlCompleto, bool NonEseguo, bool OrariPerServizio)
        {
            try
            {
                ButtonCustomView bv = new ButtonCustomView(Giorno, NomeOperatore);
                
                // Example: a Dt of tomorrow shows the holiday text with that date as dd/MM/yy,
                // even if the column has free slots. A Dt earlier than now moves on to the next
                // checks.
                if (Ferie >= DateTime.Now)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        bv.ButtonSet(CmpLingua.IN_FERIE, CmpLingua.fino_al + Ferie.ToString("dd/MM/yy") + "\r\n\r\n",  _TipoButton.Ferie, Giorno, NomeOperatore);
                    }
                    else
                    {
                        bv.ButtonSet(CmpLingua.IN_FERIE, CmpLingua.fino_al + Ferie.ToString("dd/MM/yy") + "\r\n\r\n", _TipoButton.Ferie, Giorno, NomeOperatore);
                    }
                }
                else if (AlCompleto)
                {
                    // With an ExpiredTime licence, the full state shows the contact text instead
                    // of the free-place notice; both cases use the SonoAlCompleto type.
                    if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                    {
                        bv.ButtonSet(CmpLingua.AUTO_AL_COMPLETO, CmpLingua.Clicca_qui_per_contattarci, _TipoButton.SonoAlCompleto, Giorno, NomeOperatore);
                    }
                    else
                    {
                        bv.ButtonSet(CmpLingua.SONO_AL_COMPLETO, CmpLingua.Clicca_qui_una_notifica_ti_avviserà_se_si_libererà_un_posto, _TipoButton.SonoAlCompleto, Giorno, NomeOperatore);
                    }
                    
                }
                else if (NonEseguo)
                {
                    bv.ButtonSet(CmpLingua.NON_ESEGUO_QUESTO_SERVIZIO, "", _TipoButton.NonEseguo, Giorno, NomeOperatore);
                }
                else if (!OrariPerServizio)
                {
                    // Reached when slots exist but filtering blocked or hid every one of them for
                    // this service.
                    bv.ButtonSet(CmpLingua.Per_questo_servizio_non_ci_sono_orari_disponibili, "", _TipoButton.PerQUestoServizioNoOrari, Giorno, NomeOperatore);
                }
                // Each call that does not throw adds one button.
                ElencoButtonTop.Add(bv);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sets NoServizio, Nascosto and NonPrenotabile on each slot of one column. First every
        /// slot is marked by whether the operator does the selected service. Then, for an operator
        /// who does it, a slot shorter than the service stays bookable only if back-to-back
        /// following slots cover the service's length.
        /// </summary>
        private void FiltraMostraOrariColonna(List<CmpPrenotazioni> cmpPrenotazioni)
        {
            try
            {
                // A null or empty list is left untouched, and the operator is taken from the first
                // slot's Pa.
                if (cmpPrenotazioni != null)
                {
                    bool NonEseguoServizioSelezioanto = false;

                    if (cmpPrenotazioni.Count > 0)
                    {
                        string Parrucchiere = cmpPrenotazioni[0].Pa;
                        // The operator is found here by its name, ignoring case, as the minute
                        // lookups and AssegnaElencoOrari match it exactly. With no match, the
                        // column keeps the flags it was received with.
                        CmpParrucchiere cmpParrucchiere = Operatori.FirstOrDefault(x => string.Equals(x.Nome, Parrucchiere, StringComparison.InvariantCultureIgnoreCase));
                        if (cmpParrucchiere == null)
                        {
                            return;
                        }
                        NonEseguoServizioSelezioanto = (cmpParrucchiere.Servizi.Substring(ServizioSelezionato, 1) == "0") ? true : false;

                        // Each slot gets all three flags true or all three false, overwriting
                        // whatever the reply carried.
                        for (int i = 0; i < cmpPrenotazioni.Count(); i++)
                        {
                            if (NonEseguoServizioSelezioanto)
                            {
                                cmpPrenotazioni[i].NoServizio = true;
                                cmpPrenotazioni[i].Nascosto = true;
                                cmpPrenotazioni[i].NonPrenotabile = true;
                            }
                            else
                            {
                                cmpPrenotazioni[i].NoServizio = false;
                                cmpPrenotazioni[i].NonPrenotabile = false;
                                cmpPrenotazioni[i].Nascosto = false;
                            }
                        }

                        if (NonEseguoServizioSelezioanto == false)
                        {
                            for (int i = 0; i < cmpPrenotazioni.Count(); i++)
                            {
                                // Each slot is checked against the selected service's minutes for
                                // the slot's own operator. OperatoreMinutiGet returns 0 when no
                                // operator matches, so FineServizio equals the start, and for any
                                // non-negative Sl the slot stays bookable.
                                DateTime InizioServizio = MyConvert.ConvertiData(cmpPrenotazioni[i].Or);
                                DateTime FineServizio = InizioServizio.AddMinutes(OperatoreMinutiGet(cmpPrenotazioni[i].Pa));
                                DateTime IntervalloOrario = InizioServizio.AddMinutes(cmpPrenotazioni[i].Sl);

                                // The service runs past this slot's length Sl, so the code looks
                                // ahead for a run of back-to-back slots.
                                if (FineServizio > IntervalloOrario)
                                {
                                    //Potrebbe esserci qualche altro orario libero in intervalli di tempo diverso
                                    bool VerificaBuco = true;
                                    // Example with a 30-minute service: a 09:00 slot of 15 minutes
                                    // reaches 09:15. If the next slot starts at 09:15 with 15
                                    // minutes, the run reaches 09:30, covers the service, and the
                                    // slot stays bookable. If the next slot starts at 09:30
                                    // instead, the gap sets VerificaBuco.
                                    for (int k = i + 1; k < cmpPrenotazioni.Count(); k++)
                                    {
                                        DateTime NuovoInizio = MyConvert.ConvertiData(cmpPrenotazioni[k].Or);
                                        if (FineServizio <= IntervalloOrario)
                                        {
                                            VerificaBuco = false;
                                            break;
                                        }
                                        else if (NuovoInizio == IntervalloOrario)
                                        {
                                            IntervalloOrario = IntervalloOrario.AddMinutes(cmpPrenotazioni[k].Sl);
                                            if (FineServizio <= IntervalloOrario)
                                            {
                                                VerificaBuco = false;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            VerificaBuco = true;
                                            break;
                                        }
                                    }

                                    // A run that reaches the end of the list also leaves
                                    // VerificaBuco true, as does a short last slot, because the
                                    // look-ahead loop never runs for it.
                                    if (VerificaBuco == true)
                                    {
                                        // The flag depends on the slot's own length compared with
                                        // the operator's shortest positive service time. A shorter
                                        // slot can hold no service and is hidden; a longer one
                                        // stays visible but not bookable. Example: Sl 15 with a
                                        // shortest service of 20 is hidden, and with a shortest of
                                        // 10 it shows as not bookable.
                                        int OperatomimiMinimi = OperatoreMinutiMinimiGet(cmpPrenotazioni[i].Pa);
                                        if (cmpPrenotazioni[i].Sl < OperatomimiMinimi)
                                        {
                                            cmpPrenotazioni[i].Nascosto = true;
                                        }
                                        else
                                        {
                                            cmpPrenotazioni[i].NonPrenotabile = true;
                                        }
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
        /// Runs the init handshake once; the reply's first field decides between a status message
        /// and the full setup. Success ends with App.InitEseguito set to true. Every earlier exit,
        /// including an exception before that point, leaves it false, so Update_Thread calls again
        /// after its 5-second pause.
        /// </summary>
        private async Task StartService()
        {
            try
            {
                // Polls every 10 ms until the tabbed page exists, because every branch below uses
                // it; while the page stays null, this loop keeps waiting.
                do
                {
                    await Task.Delay(10);
                }
                while (App.mainTabbedPage == null);
                // InitGet returns fields separated by semicolons, read by index below: 0 status, 1
                // phone, 2 link or message text, 4 minimum version, 6 licence, 7 prefix, 8 shop
                // badge, and 10 to 38 payment and account settings.
                string[] ArrayRes = dataRead.InitGet().Split(';');
                if (ArrayRes[0] != "OK")
                {
                    App.mainTabbedPage.Visibile();
                    App.InitEseguito = false;
                    App.ProblemiDiConnessione = false;

                    // Counted for every non-OK status, not only connection failures, so the server
                    // switch below can follow a mix of statuses.
                    TentativiInit++;
                    // The shop's phone stored at an earlier sign-in, for the call button below.
                    NumeroTelefono = DataStore.ValoreGet("NumeroTelefono_" + App.dataStore.ProfiloSelezionato.Key, "");

                    // Waiting for activation: the wording is picked from the app's package name,
                    // with a generic text for any other package.
                    if (ArrayRes[0] == "ATTESA ATTIVAZIONE")
                    {
                        string Msg = CmpLingua.Appena_possibile_il_salone_attiverà_il_tuo_account_e_potrai_prenotare;
                        if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fisioapp")
                        {
                            Msg = CmpLingua.Appena_possibile_verrà_attivato_il_tuo_account_e_potrai_prenotare;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.carwashapp")
                        {
                            Msg = CmpLingua.Appena_possibile_il_lavaggio_attiverà_il_tuo_account_e_potrai_prenotare;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fitnesstime")
                        {
                            Msg = CmpLingua.Appena_possibile_il_centro_fitness_attiverà_il_tuo_account_e_potrai_prenotare;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.servicetime")
                        {
                            Msg = CmpLingua.Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare;
                        }
                        else
                        {
                            Msg = CmpLingua.Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare;
                        }

                        App.mainTabbedPage.orariPage.MessaggiAttesa(Msg, false, false);
                    }
                    else if (ArrayRes[0] == "SOSPESO")
                    {
                        // Suspended account: the same package-based choice of wording.
                        string Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_salone;
                        //SOSPESO

                        if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fisioapp")
                        {
                            Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_attività;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.carwashapp")
                        {
                            Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_lavaggio;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.fitnesstime")
                        {
                            Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_palestra;
                        }
                        else if (DependencyService.Get<IAppVersionAndBuild>().GetPackageName() == "com.zenrevio.servicetime")
                        {
                            Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_attività;
                        }
                        else
                        {
                            Msg = CmpLingua.Il_tuo_account_è_stato_sospeso_attività;
                        }
                        App.mainTabbedPage.orariPage.MessaggiAttesa(Msg, false, false);
                    }
                    else if (ArrayRes[0] == "ACCOUNT NON TROVATO")
                    {
                        // This call and the MSG one pass true as the third argument of
                        // MessaggiAttesa, while the two status messages above pass false.
                        App.mainTabbedPage.orariPage.MessaggiAttesa(CmpLingua.Account_non_trovato, false, true);
                    }
                    else if (ArrayRes[0].StartsWith("MSG"))
                    {
                        // A status that starts with MSG carries its own text; the three prefix
                        // letters are cut off and the rest is shown, so MSGHello shows Hello.
                        App.mainTabbedPage.orariPage.MessaggiAttesa(ArrayRes[0].Substring(3), false, true);
                    }
                    else if (ArrayRes[0] == "ERR01")
                    {
                        App.ProblemiDiConnessione = false;
                        // With no username or the Demo profile, the user is sent once to create an
                        // account, and RichiestaCreazioneAccountFlag stops repeats on later
                        // retries. Any other username gets no message here.
                        if (App.RichiestaCreazioneAccountFlag == false)
                        {
                            if (App.dataStore.ProfiloSelezionato.Username == null || App.dataStore.ProfiloSelezionato.Username == "" || App.dataStore.ProfiloSelezionato.Username == "Demo")
                            {
                                App.RichiestaCreazioneAccountFlag = true;

                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    try
                                    {
                                        // On iOS, the posted action waits 3 seconds before it
                                        // switches to the account tab.
                                        if (Device.RuntimePlatform == Device.iOS)
                                        {
                                            await Task.Delay(3000);
                                        }
                                        App.mainTabbedPage.SwitchToTabAccount();
                                        App.mainTabbedPage.elencoAccountPage.ApriNuovoAccount(0);

                                    }
                                    catch (Exception)
                                    {

                                    }
                                });
                            }
                        }
                    }
                    else if (ArrayRes[0] != "OK")
                    {
                        // Any other status is treated as a connection problem.
                        App.ProblemiDiConnessione = true;

                        //Retry a second IP
                        if (TentativiInit > 1)
                        {
                            // Example: on the first failure TentativiInit is 1 and nothing more
                            // happens. The second failure makes it 2, shows the problem message,
                            // blocks this thread for 10 seconds, points App.Server at
                            // IndirizzoADSL1 and restarts the count.
                            App.mainTabbedPage.orariPage.MessaggiAttesa(CmpLingua.Problemi_di_accesso_verifica_la_tua_connessione_o_riprova_più_tardi_grazie, false, false);
                            System.Threading.Tasks.Task.Delay(10000).Wait();
                            TentativiInit = 0;
                            App.Server = App.IndirizzoADSL1;
                            App.mainTabbedPage.orariPage.MessaggiAttesa(CmpLingua.Connessione_attendere, true, false);
                        }
                    }
                }
                else
                {
                    // OK reply: the connection flag and retry count are cleared before any field
                    // is read.
                    App.ProblemiDiConnessione = false;
                    TentativiInit = 0;
                    try
                    {
                        // Fields 7 and 38 have their own try, so a short reply leaves Prefisso and
                        // ServerFoto as before and sign-in continues. ServiziGet below builds the
                        // service image paths from both.
                        App.Prefisso = ArrayRes[7];
                        App.ServerFoto = ArrayRes[38];
                    }
                    catch (Exception)
                    {

                    }
                    // Saved under the selected profile's key, which the failure branch reads back
                    // on later failed inits.
                    NumeroTelefono = ArrayRes[1];
                    DataStore.ValoreSet("NumeroTelefono_" + App.dataStore.ProfiloSelezionato.Key, NumeroTelefono);
                    // Asks for calendar permission on every successful init, passing the app
                    // language.
                    DependencyService.Get<ICalendario>().RichiestaAutorizzazioneCalendario(App.LinguaGet());


                    // Operators must parse before anything else is set up. A null parse shows the
                    // access-problem popup and returns with InitEseguito false, so the whole
                    // handshake repeats after the 5-second pause.
                    Operatori = JsonConvert.DeserializeObject<List<CmpParrucchiere>>(dataRead.ParrucchieriGetMobile());
                    if (Operatori == null)
                    {
                        try
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.PROBLEMI_DI_ACCESSO, true), true);
                        }
                        catch (Exception)
                        {

                        }
                        App.InitEseguito = false;
                        return;
                    }
                    if (ArrayRes[2].Length > 0)
                    {
                        // Field 2 is a maintenance text when it contains MANUTENZIONE in any case.
                        // Otherwise it is parsed as CmpLinkSito JSON; a value that is not JSON is a
                        // plain service message, shown as it is, and App keeps an empty one.
                        if (ArrayRes[2].ToUpper().Contains("MANUTENZIONE"))
                        {
                            await App.mainTabbedPage.orariPage.MessaggioServizio(CmpLingua.MESSAGGIO_DI_SERVIZIO, ArrayRes[2]);
                        }
                        else
                        {
                            CmpLinkSito cmpLinkSito = new CmpLinkSito();
                            try
                            {
                                cmpLinkSito = JsonConvert.DeserializeObject<CmpLinkSito>(ArrayRes[2]);
                            }
                            catch (Exception)
                            {
                                cmpLinkSito = null;
                            }
                            App.cmpLinkSito = cmpLinkSito ?? new CmpLinkSito();
                            // The 12-hour window is checked before the message type, and
                            // App.AvvisoMostratoServizio is updated even when nothing ends up
                            // shown; a short text therefore still blocks messages for the next 12
                            // hours.
                            if (App.AvvisoMostratoServizio < DateTime.Now.AddHours(-12))
                            {
                                App.AvvisoMostratoServizio = DateTime.Now;
                                if (cmpLinkSito != null)
                                {
                                    // Texts of three characters or fewer are not shown.
                                    if (cmpLinkSito.Messaggio.Length > 3)
                                    {
                                        // On the very first launch, the opening message is skipped
                                        // and PrimoAvvio is set to False, so the message appears
                                        // from the next qualifying init.
                                        if (DataStore.ValoreGet("PrimoAvvio", "True") == "False")
                                        {
                                            await App.mainTabbedPage.orariPage.MessaggioApertura();
                                        }
                                        else
                                        {
                                            DataStore.ValoreSet("PrimoAvvio", "False");
                                        }
                                    }
                                }
                                else if (ArrayRes[2].Length > 3)
                                {
                                    await App.mainTabbedPage.orariPage.MessaggioServizio(CmpLingua.MESSAGGIO_DI_SERVIZIO, ArrayRes[2]);
                                }
                            }
                        }
                    }


                    // The main page is shown after any maintenance or service message above has
                    // been awaited.
                    App.mainTabbedPage.Visibile();

                    try
                    {
                        // Field 6 sets the licence type; a non-numeric field skips the call.
                        App.ImpostaTipoLicenza(Convert.ToInt32(ArrayRes[6]));
                    }
                    catch (Exception)
                    {

                    }


                    // The local booking list is emptied on each successful init.
                    App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuateLocal.Clear();
                    Int16 AppVersionForce = 0;
                    Int16 AppVersion = 0;
                    try
                    {
                        // If field 4 fails to parse, both values stay 0 and no update is
                        // requested. If only the app's own version fails, it stays 0 and any
                        // positive minimum triggers RichiestaAggiornamento.
                        AppVersionForce = Convert.ToInt16(ArrayRes[4]);
                        AppVersion = Convert.ToInt16(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
                    }
                    catch (Exception)
                    {

                    }
                    if (AppVersion < AppVersionForce)
                    {
                        App.mainTabbedPage.orariPage.RichiestaAggiornamento();
                    }

                    // The birth-date check and the services load both run synchronously here, on
                    // the polling thread.
                    RichiestaDataNascita();

                    ServiziGet();
                    // The stars notice is shown at most once every 6 hours, tracked in
                    // App.AvvisoMostratoStellina.
                    if (CmpServizi.StellineMsg.Length > 0)
                    {
                        if (App.AvvisoMostratoStellina < DateTime.Now.AddHours(-6))
                        {
                            App.AvvisoMostratoStellina = DateTime.Now;
                            await App.mainTabbedPage.orariPage.MessaggioServizio(CmpLingua.AVVISO, CmpServizi.StellineMsg);
                        }
                    }

                    // Badge on menuAltroPage: the voucher count followed by a plus, so 3 becomes
                    // 3+. It is skipped under an ExpiredTime licence.
                    if (CmpServizi.NumeroBuoni > 0 && App.TipoLicenza != TipoLicenza_.ExpiredTime)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, CmpServizi.NumeroBuoni.ToString() + "+");
                        });
                    }

                    // A stored notification count that differs from the server's, or a
                    // PrimoVoltaPagametriBadge value other than 0, sets the same tab badge to 1+.
                    // This is posted after the voucher badge, so it can replace it.
                    if (DataStore.ValoreGet("NotificheCount", "0") != App.update.CmpServizi.NotificheCount.ToString() || DataStore.ValoreGet("PrimoVoltaPagametriBadge", "") != "0")
                    {
                        if (App.TipoLicenza != TipoLicenza_.ExpiredTime)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, "1+");
                            });
                        }
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        try
                        {
                            // Field 8 is read inside the UI callback, where a missing or
                            // non-numeric field is caught. A value of zero or less clears the shop
                            // badge, and an empty field leaves the badge as it is.
                            if (ArrayRes[8].Length > 0)
                            {
                                int badgeShop = Convert.ToInt32(ArrayRes[8]);
                                if (badgeShop > 0)
                                {
                                    TabBadge.SetBadgeText(App.mainTabbedPage.shopPage, badgeShop.ToString() + "+");
                                }
                                else
                                {
                                    TabBadge.SetBadgeText(App.mainTabbedPage.shopPage, "");
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }

                    });


                    // Fields 10 to 38 share one try: the first missing or invalid field stops
                    // everything after it, and those settings keep their previous values.
                    try
                    {
                        App.StripePrivateApiKey = ArrayRes[10];
                        App.StripePublicApiKey = ArrayRes[11];
                        // Only a non-empty public key is passed to StripeConfiguration.ApiKey; an
                        // empty one leaves the earlier setting in place.
                        if (App.StripePublicApiKey.Length > 0)
                        {
                            StripeConfiguration.ApiKey = App.StripePublicApiKey;
                        }
                        App.StripeAccountId = ArrayRes[12];
                        App.StripeClienteId = ArrayRes[13];

                        // Fields 14 to 20 fill seven payment-method slots, cast from their numeric
                        // codes.
                        App.MetodoPag[0] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[14]);
                        App.MetodoPag[1] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[15]);
                        App.MetodoPag[2] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[16]);
                        App.MetodoPag[3] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[17]);
                        App.MetodoPag[4] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[18]);
                        App.MetodoPag[5] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[19]);
                        App.MetodoPag[6] = (MetodoPagamento_)Convert.ToInt16(ArrayRes[20]);
                        App.Fee = ArrayRes[21];
                        App.Sconto = ArrayRes[22];
                        // Currency mapping: 0 EUR, 1 GBP, 2 USD, 3 CHF, 4 SEK. Any other number
                        // leaves App.Currency and App.Valuta as they were.
                        int Dyvisa = Convert.ToInt16(ArrayRes[23]);
                        if (Dyvisa == 0)
                        {
                            App.Currency = "EUR";
                            App.Valuta = "€.";
                        }
                        else if (Dyvisa == 2)
                        {
                            App.Currency = "USD";
                            App.Valuta = "$.";
                        }
                        else if (Dyvisa == 3)
                        {
                            App.Currency = "CHF";
                            App.Valuta = "CHF.";
                        }
                        else if (Dyvisa == 1)
                        {
                            App.Currency = "GBP";
                            App.Valuta = "£.";
                        }
                        else if (Dyvisa == 4)
                        {
                            App.Currency = "SEK";
                            App.Valuta = "kr.";
                        }
                        // Field 24 has to fit in 16 bits, or the rest of the block is skipped.
                        App.AccontoRichiesto = Convert.ToInt16(ArrayRes[24]);
                        App.PaymentMethodId = ArrayRes[25];
                        // Fields 26 and 27 are true only when they are exactly 1.
                        App.PagamentiInApp = ArrayRes[26] == "1" ? true : false;
                        App.SandBox = ArrayRes[27] == "1" ? true : false;

                        // The two merchant IDs depend on the package name: two packages get empty
                        // IDs, and any unlisted package gets the default pair.
                        string AppId = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                        if (AppId == "com.jalritra.paddle")
                        {
                            App.MerchantId_APPLE = "YOUR_APPLE_MERCHANT_ID_1";
                            App.MerchantId_GOOGLE = "YOUR_GOOGLE_MERCHANT_ID_1";
                        }
                        else if (AppId == "com.zenrolin.barbers")
                        {
                            App.MerchantId_APPLE = "YOUR_APPLE_MERCHANT_ID_2";
                            App.MerchantId_GOOGLE = "YOUR_GOOGLE_MERCHANT_ID_2";
                        }
                        else if (AppId == "com.barberia.tellerex")
                        {
                            App.MerchantId_APPLE = "YOUR_APPLE_MERCHANT_ID_3";
                            App.MerchantId_GOOGLE = "YOUR_GOOGLE_MERCHANT_ID_3";
                        }
                        else if (AppId == "com.lorratro.barbers")
                        {
                            App.MerchantId_APPLE = "";
                            App.MerchantId_GOOGLE = "";
                        }
                        else if (AppId == "com.dormevia.services")
                        {
                            App.MerchantId_APPLE = "";
                            App.MerchantId_GOOGLE = "";
                        }
                        else
                        {
                            //Default
                            App.MerchantId_APPLE = "YOUR_APPLE_MERCHANT_ID";
                            App.MerchantId_GOOGLE = "YOUR_GOOGLE_MERCHANT_ID";
                        }
                        
                        App.ReceiptEmail = ArrayRes[30];

                        
                        // Field 31 is parsed as fidelity settings JSON. Field 32, when not empty,
                        // is shown and awaited before the remaining fields are read.
                        App.cmpImpFidelity = JsonConvert.DeserializeObject<CmpImpFidelity>(ArrayRes[31]);

                        //Messaggio Popup
                        if (ArrayRes[32].Length > 0)
                        {
                            await App.mainTabbedPage.orariPage.MessaggioServizio("Attenzione", ArrayRes[32]);
                        }

                        // Referral settings: field 33 enables the feature when it is 1, and fields
                        // 34 and 35 must be integers.
                        App.PresentaAmiciAbilitata = ArrayRes[33] == "1" ? true : false;
                        App.MioCodiceAmico = Convert.ToInt32(ArrayRes[34]);
                        App.PremioPresentaAmici = Convert.ToInt32(ArrayRes[35]);

                        // An empty field 37 gives an empty licence list instead of null.
                        if (ArrayRes[37] != "")
                        {
                            App.LicenzeAssociate = JsonConvert.DeserializeObject<List<CmpLicenzeAssociate>>(ArrayRes[37]);
                        }
                        else
                        {
                            App.LicenzeAssociate = new List<CmpLicenzeAssociate>();
                        }
                        // ServerFoto is set again here, after ServiziGet has already built image
                        // paths from the value set in the earlier try.
                        App.ServerFoto = ArrayRes[38];


                    }
                    catch (Exception)
                    {
                        
                    }

                    // Schedule loading starts here: the receiving indicator is shown and the
                    // 100-pass timeout begins, and Update_Thread ends both when it parses a
                    // schedule.
                    App.mainTabbedPage.orariPage.RicezioneActivityIndicatorSet(true);
                    TimeoutOrariGet = 100;

                    // The service-choice prompt comes at most once per calendar day, keyed by
                    // ddMMyy, and is skipped for the Demo profile.
                    string sDataUltimaScelta = DataStore.ValoreGet("LastGiornoSceltaServizio", "");
                    if (DateTime.Now.ToString("ddMMyy") != sDataUltimaScelta && App.dataStore.ProfiloSelezionato.Username != "Demo")
                    {
                        DataStore.ValoreSet("LastGiornoSceltaServizio", DateTime.Now.ToString("ddMMyy"));
                        // The very first time, ServizioCambiaGet is awaited. On later days,
                        // SelezionaServizioGet runs unless AvvioSceltaServizio holds something
                        // other than True.
                        if (DataStore.ValoreGet("SceltaServizioPrimaVolta", "") == "")
                        {
                            DataStore.ValoreSet("SceltaServizioPrimaVolta", "false");
                            App.mainTabbedPage.orariPage.MessaggioAttesaSet(false);
                            await App.mainTabbedPage.orariPage.ServizioCambiaGet();
                        }
                        else
                        {
                            if (DataStore.ValoreGet("AvvioSceltaServizio", "True") == "True")
                            {
                                await App.mainTabbedPage.orariPage.SelezionaServizioGet();
                            }
                        }
                    }
                    // With CountUpdate at 50, the next pass of Update_Thread polls at once.
                    App.update.CountUpdate = 50;
                    // Init is marked done before the stored notification is handled, so a failure
                    // below does not cause another init attempt.
                    App.InitEseguito = true;

                    // A notification saved in DataStore under these keys is handled once here, and
                    // its keys are cleared afterwards.
                    if (DataStore.ValoreGet("notifica", "") == "notifica")
                    {
                        // A missing code defaults to Notifica; one that does not parse becomes 0
                        // through TryParse before the cast.
                        string code = DataStore.ValoreGet("code", ((int)CodiceNotifica_.Notifica).ToString());
                        int li_code = 0;
                        int.TryParse(code,out li_code);
                        CodiceNotifica_ codicenotifica = (CodiceNotifica_)li_code;
                        string Body = DataStore.ValoreGet("body", "");

                        string Extra1 = DataStore.ValoreGet("extra1", "");
                        string Extra2 = DataStore.ValoreGet("extra2", "");
                        string Extra3 = DataStore.ValoreGet("extra3", "");
                        string Extra4 = DataStore.ValoreGet("extra4", "");
                        string Extra5 = DataStore.ValoreGet("extra5", "");
                        
                        // Notifica opens the notifications page with the body, Recensione opens
                        // reviews with the five extras, and Chat switches to the bookings tab; any
                        // other code only clears the keys.
                        if (codicenotifica == CodiceNotifica_.Notifica)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App.mainTabbedPage.menuAltroPage.ApriNotifiche(Body);
                            });
                        }
                        else if (codicenotifica == CodiceNotifica_.Recensione)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                App.mainTabbedPage.menuAltroPage.ApriRecensioni(Extra1,Extra2,Extra3,Extra4,Extra5);
                            });
                        }
                        else if (codicenotifica == CodiceNotifica_.Chat)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                try
                                {
                                    App.mainTabbedPage.prenotazioniPage.NascondiMessaggioPrenotazioni();
                                }
                                catch (Exception)
                                {

                                }
                                App.mainTabbedPage.SwitchToTabElencoPrenotazioni();
                            });

                        }
                        // The keys are cleared whatever the code was, so the same notification is
                        // not dispatched again on the next init.
                        DataStore.ValoreSet("notifica", "");
                        DataStore.ValoreSet("code", "");
                        DataStore.ValoreSet("body", "");

                        DataStore.ValoreSet("extra1", "");
                        DataStore.ValoreSet("extra2", "");
                        DataStore.ValoreSet("extra3", "");
                        DataStore.ValoreSet("extra4", "");
                        DataStore.ValoreSet("extra5", "");


                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Asks the server once per username whether a birth date is on file. An OK answer is
        /// remembered under the username key; any other answer shows the prompt, and the question
        /// is asked again on the next init.
        /// </summary>
        private void RichiestaDataNascita()
        {
            try
            {
                if (DataStore.ValoreGet(App.dataStore.ProfiloSelezionato.Username + "RichiestaDataNascita", "0") == "0")
                {
                    string Esito = "";
                    Esito = dataRead.DataNscGet(App.dataStore.ProfiloSelezionato.Username);
                    
                    if (Esito == "OK")
                    {
                        DataStore.ValoreSet(App.dataStore.ProfiloSelezionato.Username + "RichiestaDataNascita", "1");
                    }
                    else
                    {
                        App.mainTabbedPage.orariPage.MessaggioDataNascita();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the 50 service cards from the services reply and restores the last chosen
        /// service. The loop needs at least 50 entries in Nome, Descrizione, Pos and Prezzo; with
        /// fewer it throws into the catch, keeping the cards built so far and skipping
        /// ImpostaServizio.
        /// </summary>
        private void ServiziGet()
        {
            try
            {
                ElencoServiziFoto.Clear();
                CmpServizi = JsonConvert.DeserializeObject<CmpServiziMobile>(dataRead.ServiziMobileGet());
                if (CmpServizi != null)
                {
                    for (int i = 0; i < 50; i++)
                    {
                        CmpServiziFoto foto = new CmpServiziFoto();
                        string flagPrezzoEsposto = "";
                        if (CmpServizi.ServiziPrezzoEsposto != null)
                        {
                            // The price flags are padded on the left to 50 characters, so a short
                            // string lines up with the last services. For example, "101" turns on
                            // services 47 and 49 (zero-based) and leaves 0 to 46 off, and a null
                            // string leaves every flag off.
                            flagPrezzoEsposto = CmpServizi.ServiziPrezzoEsposto.PadLeft(50, '0');
                        }
                        else
                        {
                            flagPrezzoEsposto = flagPrezzoEsposto.PadLeft(50, '0');
                        }
                        foto.ID = i;
                        foto.Nome = CmpServizi.Nome[i];
                        foto.Descrizione = CmpServizi.Descrizione[i];
                        foto.Pos = CmpServizi.Pos[i];
                        foto.Prezzo = CmpServizi.Prezzo[i];
                        foto.PrezzoEsposto = flagPrezzoEsposto.Substring(i, 1) == "1" ? true : false;
                        // Images are numbered from 1: card 0 uses Servizio_1.jpg, under the photo
                        // server and the shop prefix from init.
                        foto.ImgPath = App.ServerFoto + "/servizi/" + App.Prefisso + "/Servizio_" + (i + 1).ToString() + ".jpg";
                        ElencoServiziFoto.Add(foto);
                    }
                    // The stored last service must fit in 16 bits; it is handed to the schedule
                    // page as the selected service.
                    Int32 UltimoServizio = Convert.ToInt16(DataStore.ValoreGet("UltimoServizio", "0"));
                    App.mainTabbedPage.orariPage.ImpostaServizio(UltimoServizio);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the index of the first operator with exactly this name, or 0 when none matches,
        /// which is the same result as a match on the first operator.
        /// </summary>
        public int OperatoreIdGet(String NomeOperatore)
        {
            try
            {
                for (int i = 0; i < Operatori.Count; i++)
                {
                    if (Operatori[i].Nome == NomeOperatore)
                    {
                        return i;
                    }
                }
            }
            catch (Exception)
            {

            }
            return 0;
        }
        /// <summary>
        /// Shortest positive service time of the named operator. If no entry is positive, Min
        /// throws and the catch returns 0, the same as for an unknown name;
        /// FiltraMostraOrariColonna then never hides a short slot and only blocks it.
        /// </summary>
        private int OperatoreMinutiMinimiGet(String NomeOperatore)
        {
            try
            {
                foreach (CmpParrucchiere item in Operatori)
                {
                    if (item.Nome == NomeOperatore)
                    {
                        return item.MinutiTaglioArr.Where(x => x > 0).Min();
                    }
                }
            }
            catch (Exception)
            {

            }
            return 0;
        }
        /// <summary>
        /// Minutes of the selected service for the named operator; 0 when the name is unknown or
        /// ServizioSelezionato lies outside MinutiTaglioArr.
        /// </summary>
        private int OperatoreMinutiGet(String NomeOperatore)
        {
            try
            {
                foreach (CmpParrucchiere item in Operatori)
                {
                    if (item.Nome == NomeOperatore)
                    {
                        return item.MinutiTaglioArr[ServizioSelezionato];
                    }
                }
            }
            catch (Exception)
            {

            }
            return 0;
        }
        /// <summary>
        /// Turns each booking's Nt text into chat entries. An Nt that holds a JSON list of
        /// CmpChatInterno is styled message by message, and text that fails to parse becomes a
        /// single entry.
        /// </summary>
        private void CreaChat()
        {
            try
            {
                if (App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null)
                {
                    foreach (CmpPrenotazioni item in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                    {
                        if (item.Nt != null && item.Nt.Length > 0)
                        {
                            try
                            {
                                //Messaggio in Json
                                item.NoteChatInterno = JsonConvert.DeserializeObject<ObservableCollection<CmpChatInterno>>(item.Nt);
                                if (item.NoteChatInterno != null)
                                {
                                    foreach (CmpChatInterno chat in item.NoteChatInterno)
                                    {
                                        // Cliente 1 goes to the end side with one colour and a
                                        // bottom margin of 30. Any other value goes to the start
                                        // side with the other colour and a left margin of 30,
                                        // since the margin strings read left, top, right, bottom.
                                        if (chat.Cliente == 1)
                                        {
                                            chat.PosizioneChat = LayoutOptions.End;
                                            chat.ColoreChat = "#def2ff";
                                            chat.ChatMargin = "0,0,0,30";
                                        }
                                        else
                                        {
                                            chat.PosizioneChat = LayoutOptions.Start;
                                            chat.ColoreChat = "#fcebeb";
                                            chat.ChatMargin = "30,0,0,0";
                                        }

                                        // Messages from today show only the time; older ones add
                                        // day and month in dd/MM form.
                                        if (chat.DataChat >= DateTime.Now.Date)
                                        {
                                            chat.DataChatStr = chat.DataChat.ToString("HH:mm");
                                        }
                                        else
                                        {
                                            chat.DataChatStr = chat.DataChat.ToString("dd/MM HH:mm");
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                //Messaggio con testo normale
                                CmpChatInterno chat = new CmpChatInterno();
                                // Fallback for plain text: one entry with Cliente 0 but the
                                // end-side styling, and no time text.
                                chat.NotaChat = item.Nt;
                                chat.Cliente = 0;
                                chat.PosizioneChat = LayoutOptions.End;
                                chat.ColoreChat = "#def2ff";
                                chat.ChatMargin = "0,0,0,30";
                                chat.DataChatStr = "";
                                item.NoteChatInterno.Add(chat);

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
