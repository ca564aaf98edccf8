/*
 * Event handlers and helpers for the bookings page: deleting a booking, saving notes, sending chat
 * messages, scrolling chats, settling payments and forcing a refresh. Deletion first works out a
 * refund message from the weekday's payment method in App.MetodoPag and how long remains before
 * the slot. When needed, it reads the Stripe fee for the booking's transaction, then calls
 * DataReader.PrenotazioneDelete and removes the matching device calendar event. Payment settling
 * goes through RichiestaPagamento, which stores the new transaction id in Ptr; deletion later uses
 * that id to read the fee. Shared state lives in App fields such as update, MetodoPag,
 * cmpImpFidelity and StripeAccountId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using Acr.UserDialogs;

using DalriBex.Pages;
using DalriBex.Stripe;
using static DalriBex.ViewModels.ErroriModel;

using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace DalriBex.View
{
    public partial class PrenotazioniPage : ContentPage
    {
        private async void ElimiaPrenotazioneButton_Clicked(object sender, EventArgs e)
        {
            // Both are declared outside the try because the delete lambda later reassigns dt to
            // the calendar event time. Giorno indexes App.MetodoPag by weekday.
            DateTime dt;
            int Giorno;

            try
            {
                // A shorter window than the 3000 used by the note and refresh handlers.
                App.update.TimeoutSicurezza = 300;

                Button b = (Button)sender;
                // The booking comes from the button's CommandParameter. Without one the handler
                // stops before any popup.
                CmpPrenotazioni prenotazione = (CmpPrenotazioni)b.CommandParameter;

                if (prenotazione is null)
                {
                    return;
                }

                // Or holds the slot as day, month, two-digit year, hour and minute with no
                // separators. A string that does not match throws and lands in the outer catch.
                dt = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                // DayOfWeek gives 0 for Sunday through 6 for Saturday, so each weekday can have
                // its own payment method.
                Giorno = (int)dt.DayOfWeek;

                // A past booking cannot be deleted. The warning is awaited until it closes, and
                // then the handler returns.
                if (dt < DateTime.Now)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Non_puoi_eliminare_una_prenotazione_passata, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    return;
                }

                var c = new ConverterDataOr();

                // The question shows the slot formatted by ConverterDataOr under the localized
                // prompt. Only a SI result goes on to deletion.
                RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.ELIMINARE_LA_PRENOTAZIONE_DI + "\r\n" + c.Convert(prenotazione.Or, null, null, null), CmpLingua.SI, CmpLingua.NO, "", false, true, false, Keyboard.Default);
                
                await PopupNavigation.Instance.PushAsync(richiesta);
                await richiesta.PopupClosedTask;

                if (richiesta.Result == _RES_CONFERMA_.SI)
                {
                    // Both flags are captured by the Task.Run lambda below and read after it
                    // completes. AnnullaOperazione stops the deletion, and SpeseGestione is what
                    // gets passed to PrenotazioneDelete.
                    bool AnnullaOperazione = false; 
                    string MessaggioAvvisoRimborso = "";
                    double SpeseGestione = 0;

                    // Refund handling runs only when the booking's weekday has a payment method.
                    // With Nessuno, deletion goes ahead with SpeseGestione at 0 and no second
                    // confirmation.
                    if (App.MetodoPag[Giorno] != MetodoPagamento_.Nessuno)
                    {
                        DialogPage dialog2 = new DialogPage(CmpLingua.Elimino + "...");
                        await PopupNavigation.Instance.PushAsync(dialog2);
                        await Task.Run(async () =>
                        {
                            var diff = dt - DateTime.Now;

                            // 1440 minutes is the cutoff. For example, 30 hours ahead gives 1800
                            // minutes and takes this branch, while exactly 24 hours fails the
                            // strict comparison and goes to the else branch.
                            if (diff.TotalMinutes > (24 * 60))//24 ore
                            {
                                // A fee is read only when something was actually paid (Pge > 0).
                                // It is looked up by the transaction id stored in Ptr.
                                if (App.MetodoPag[Giorno] == MetodoPagamento_.RendiDisponibile && prenotazione.Pge > 0)
                                {
                                    SpeseGestione = SpeseCommessioneStripeGet(prenotazione.Ptr); ;

                                    // SpeseCommessioneStripeGet returns 0 when the lookup fails,
                                    // so 0 is treated as an error here and the deletion is
                                    // cancelled.
                                    if (SpeseGestione == 0)
                                    {
                                        ConfermaPopupPage popconf = new ConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Errore + CmpErrori.SpeseGestione.ToString(), "", 3000);
                                        // The dialog is closed first, as ClosePopup pops the top
                                        // popup. This return only leaves the Task.Run lambda, so
                                        // AnnullaOperazione stops the deletion below.
                                        await dialog2.ClosePopup();
                                        await PopupNavigation.Instance.PushAsync(popconf);
                                        AnnullaOperazione = true;
                                        return;
                                    }

                                    // The fee is shown in currency units with two decimals. For
                                    // example, 1.5 becomes the currency symbol followed by "1.50".
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di + " " + App.Valuta + string.Format("{0:0.00}", SpeseGestione);
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                                {
                                    // Pge equal to Pgt means the full amount has been paid.
                                    // Otherwise only the deposit was paid.
                                    if (prenotazione.Pge == prenotazione.Pgt)
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                                    }
                                    else
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                                    }
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                                {
                                    if (prenotazione.Pge == prenotazione.Pgt)
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                                    }
                                    else
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                                    }
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaTotale)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_non_ti_verrà_addebitato_nessun_importo;
                                }
                            }
                            else //meno di 24 ore
                            {
                                // The under-24-hour branch repeats the fee lookup for
                                // RendiDisponibile. The other methods pick messages that mostly
                                // rule out any refund this close to the slot.
                                if (App.MetodoPag[Giorno] == MetodoPagamento_.RendiDisponibile && prenotazione.Pge > 0)
                                {
                                    SpeseGestione = SpeseCommessioneStripeGet(prenotazione.Ptr); ;

                                    if (SpeseGestione == 0)
                                    {
                                        ConfermaPopupPage erroreSpeseGestione = new ConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Errore + CmpErrori.SpeseGestione.ToString(), "", 3000);
                                        await dialog2.ClosePopup();
                                        await PopupNavigation.Instance.PushAsync(erroreSpeseGestione);
                                        AnnullaOperazione = true;
                                        return;
                                    }
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di + " " + App.Valuta + string.Format("{0:0.00}", SpeseGestione);
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale)
                                {
                                    // Paid in full under ObbligaParziale: the message names the
                                    // fee, which is also passed on to the deletion.
                                    if (prenotazione.Pge == prenotazione.Pgt)
                                    {
                                        SpeseGestione = SpeseCommessioneStripeGet(prenotazione.Ptr);
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_lacconto_e_le_spese_di_gestione_di + " " + App.Valuta + string.Format("{0:0.00}", SpeseGestione);
                                    }
                                    else
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                                    }
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale_e_Totale)
                                {
                                    if (prenotazione.Pge == prenotazione.Pgt)
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                                    }
                                    else
                                    {
                                        MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                                    }
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaParziale_e_Restante24orePrima)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio;
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.ObbligaTotale)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                                }
                                else if (App.MetodoPag[Giorno] == MetodoPagamento_.AddebitaPagamento24orePrima)
                                {
                                    MessaggioAvvisoRimborso = CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio;
                                }
                            }

                            // The fee goes back to minor units for the server. For example, a
                            // Stripe fee of 145 reads as 1.45 and is sent as 145.
                            SpeseGestione = SpeseGestione * 100;

                            // The working dialog is closed before the refund confirmation, so that
                            // confirmation is the popup the user sees.
                            await dialog2.ClosePopup();

                            // An empty message (for example RendiDisponibile with nothing paid)
                            // skips the second confirmation, and deletion proceeds.
                            if (MessaggioAvvisoRimborso.Length > 0)
                            {
                                RichiestaConfermaPopupPage richiesta2 = new RichiestaConfermaPopupPage(CmpLingua.Confermato, MessaggioAvvisoRimborso, CmpLingua.SI, "", CmpLingua.ANNULLA, false, true, false, Keyboard.Default);
                                
                                await PopupNavigation.Instance.PushAsync(richiesta2);

                                await richiesta2.PopupClosedTask;

                                // Anything other than SI, including ANNULLA, cancels the deletion.
                                if (richiesta2.Result != _RES_CONFERMA_.SI)
                                {
                                    AnnullaOperazione = true;
                                }
                            }
                        });
                    }

                    if (AnnullaOperazione)
                    {
                        return;
                    }

                    var dialog = new DialogPage(CmpLingua.Richiesta + "...");
                    await PopupNavigation.Instance.PushAsync(dialog);

                    await Task.Run(async () =>
                    {
                        try
                        {
                            DataReader dataReader = new DataReader();

                            // The weekday's payment method and the fee in minor units go with the
                            // booking. A successful reply starts with "OK".
                            string resultString = dataReader.PrenotazioneDelete(prenotazione, SpeseGestione, App.MetodoPag[Giorno]);

                            if (resultString.StartsWith("OK"))
                            {
                                // The text after the two-character "OK" prefix is JSON with the
                                // updated fidelity data. It replaces App.cmpImpFidelity.
                                App.cmpImpFidelity = JsonConvert.DeserializeObject<CmpImpFidelity>(resultString.Substring(2));

                                try
                                {
                                    // A failure to remove the item from the list is ignored, so
                                    // calendar cleanup still runs.
                                    ElencoPrenotazioniEffettuate.Remove(prenotazione);
                                }
                                catch (Exception ex)
                                {

                                }

                                // A short pause runs before VerificaLayout, after the item has
                                // been removed.
                                await Task.Delay(100);
                                VerificaLayout();

                                int magg = 0;

                                magg = prenotazione.Sl;

                                // Sl is a minute offset from midnight. When it is non-zero, the
                                // calendar event is looked up at date + Sl. For example, Sl 570
                                // gives 09:30 on the booking day. With 0, the time from Or is
                                // used.
                                if (magg == 0)
                                {
                                    dt = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                                }
                                else
                                {
                                    var dtcalendar = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);
                                    dtcalendar = dtcalendar.Date;
                                    dt = dtcalendar.AddMinutes(magg);
                                }

                                // The installed app's package name picks a fallback label when the
                                // selected profile has no shop name.
                                string owner = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
                                string sNegozio = "";

                                try
                                {
                                    // Any failure reading the profile leaves sNegozio empty, so
                                    // the package-name fallback applies.
                                    sNegozio = App.dataStore.ProfiloSelezionato.Negozio;
                                }
                                catch (Exception ex)
                                {

                                }

                                // Each known package maps to a localized generic label. An unknown
                                // package keeps the empty name.
                                if (sNegozio.Length == 0)
                                {
                                    if (owner == "com.zenrevio.dalribex")
                                    {
                                        sNegozio = CmpLingua.Barbiere;
                                    }
                                    else if (owner == "com.zenrevio.barbier")
                                    {
                                        sNegozio = CmpLingua.Barbiere;
                                    }
                                    else if (owner == "com.zenrevio.carwashapp")
                                    {
                                        sNegozio = CmpLingua.Lavaggio;
                                    }
                                    else if (owner == "com.zenrevio.fisioapp")
                                    {
                                        sNegozio = CmpLingua.Attività;
                                    }
                                    else if (owner == "com.zenrevio.beautyapp")
                                    {
                                        sNegozio = CmpLingua.Salone;
                                    }
                                    else if (owner == "com.zenrevio.fitnesstime")
                                    {
                                        sNegozio = CmpLingua.Attività;
                                    }
                                    else if (owner == "com.zenrevio.servicetime")
                                    {
                                        sNegozio = CmpLingua.Attività;
                                    }
                                    else if (owner == "com.jalritra.paddle")
                                    {
                                        sNegozio = CmpLingua.Attività;
                                    }
                                    else if (owner == "com.zenrolin.barbers")
                                    {
                                        sNegozio = CmpLingua.Barbiere;
                                    }
                                    else if (owner == "com.barberia.tellerex")
                                    {
                                        sNegozio = CmpLingua.Barbiere;
                                    }
                                    else if (owner == "com.lorratro.barbers")
                                    {
                                        sNegozio = CmpLingua.Barbiere;
                                    }
                                    else if (owner == "com.dormevia.services")
                                    {
                                        sNegozio = CmpLingua.Attività;
                                    }
                                }

                                // The event title is the label followed by Pa in parentheses.
                                // DeleteEvento uses it together with dt to find the event.
                                sNegozio += " (" + prenotazione.Pa + ")";

                                var res = DependencyService.Get<Interface.ICalendario>().DeleteEvento(sNegozio, dt);
                                
                                // Any result other than "OK" means the calendar could not be
                                // reached. The booking stays deleted on the server either way.
                                if (res != "OK")
                                {
                                    ConfermaPopupPage popconf = new ConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Problemi_di_accesso_al_calendario, "", 3000);
                                    await PopupNavigation.Instance.PushAsync(popconf);
                                }

                                // With no bookings left, the app waits a second on a pool thread
                                // and then switches to the hours tab on the main thread.
                                if (ElencoPrenotazioniEffettuate == null || ElencoPrenotazioniEffettuate.Count == 0)
                                {
                                    await Task.Run(() =>
                                    {
                                        Task.Delay(1000).Wait();

                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            App.mainTabbedPage.SwitchToTabOrari();
                                        });
                                    });
                                }

                                // The same value is set after a note is sent successfully.
                                App.update.CountUpdate = 50;
                            }
                            else
                            {
                                // Replies containing "Ops" or "Oops" are shown as they are. Any
                                // other failure gets the generic deletion error.
                                if (resultString.Contains("Ops") || resultString.Contains("Oops"))
                                {
                                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, resultString, true);
                                    await PopupNavigation.Instance.PushAsync(page);
                                    await page.PopupClosedTask;
                                    return;
                                }
                                else
                                {
                                    ConfermaPopupPage popconf = new ConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.ERRORE_ELIMINAZIONE, "", 3000);
                                    await PopupNavigation.Instance.PushAsync(popconf);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        // The working dialog is closed once the success path or the generic-error
                        // path finishes.
                        await dialog.ClosePopup();
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clearing the selection means a tapped row stays unhighlighted and can be tapped again.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            ListView lv = (ListView)sender;
            lv.SelectedItem = null;
        }

        /// <summary>
        /// Saves the structured note for a booking: every free-text field plus the time and date
        /// pickers, serialized as JSON into Nt and sent through PrenotazioneNotaSet3.
        /// </summary>
        private async void SalvaExpiredNotaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button b = (Button)sender;
                CmpPrenotazioni prenotazione = (CmpPrenotazioni)b.CommandParameter;

                // Null entries become empty strings so the Replace calls below do not throw.
                if (prenotazione.LuogoRitrovoEntry is null)
                {
                    prenotazione.LuogoRitrovoEntry = "";
                }
                if (prenotazione.NomeChiesaEntry is null)
                {
                    prenotazione.NomeChiesaEntry = "";
                }
                if (prenotazione.NomeCimiteroEntry is null)
                {
                    prenotazione.NomeCimiteroEntry = "";
                }
                if (prenotazione.NomeDefuntoEntry is null)
                {
                    prenotazione.NomeDefuntoEntry = "";
                }
                if (prenotazione.NotaExpiredEntry is null)
                {
                    prenotazione.NotaExpiredEntry = "";
                }

                var exp = new CmpExpiredTime();

                exp.OraRitrovo = prenotazione.OraRitrovoTimePicker;
                // Every free-text field has "/" replaced with "-" before it is serialized.
                exp.LuogoRitrovo = prenotazione.LuogoRitrovoEntry.Replace("/", "-");
                exp.OraFunzione = prenotazione.OraFunzioneTimePicker;
                exp.NomeChiesa = prenotazione.NomeChiesaEntry.Replace("/", "-");
                exp.OraCimitero = prenotazione.OraCimiteroTimePicker;
                exp.NomeCimitero = prenotazione.NomeCimiteroEntry.Replace("/", "-");
                exp.NomeDefunto = prenotazione.NomeDefuntoEntry.Replace("/", "-");
                exp.DataNascita = prenotazione.DataNasciaDatePicker;
                exp.DataMorte = prenotazione.DataMorteDatePicker;
                exp.Nota = prenotazione.NotaExpiredEntry.Replace("/", "-");

                prenotazione.Nt = JsonConvert.SerializeObject(exp);

                DataReader dataReader = new DataReader();

                // Besides the booking, which now carries the JSON in Nt, the cleaned note text is
                // passed separately. "OK" means saved, and any other reply is shown as the error
                // text.
                var rit = dataReader.PrenotazioneNotaSet3(prenotazione, exp.Nota);

                if (rit != "OK")
                {
                    AvvisoPopupPage page1 = new AvvisoPopupPage(CmpLingua.Attenzione, rit, true);
                    await PopupNavigation.Instance.PushAsync(page1);
                    await page1.PopupClosedTask;
                }
                else
                {
                    AvvisoPopupPage page1 = new AvvisoPopupPage(CmpLingua.Confermato, CmpLingua.Nota_modificata, true);
                    await PopupNavigation.Instance.PushAsync(page1);
                    await page1.PopupClosedTask;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Appends a client message to a booking's chat. The stored chat is rebuilt as a CmpChat
        /// list with the new entry last, serialized into Nt and sent with PrenotazioneNotaSet3,
        /// while the send button shows a spinning icon.
        /// </summary>
        private async void InserisciNotaButton_Clicked(object sender, EventArgs e)
        {


            // The cast sits outside the try so the catch can re-enable the button.
            ImageButton b = (ImageButton)sender;
            bool animazione = true;

            try
            {
                App.update.TimeoutSicurezza = 3000;

                // The button stays disabled until a reply, an error or the empty-text warning,
                // which blocks repeat sends.
                b.IsEnabled = false;

                CmpPrenotazioni prenotazione = (CmpPrenotazioni)b.CommandParameter;


                // Empty text is rejected with a warning, and the button is enabled again.
                if (prenotazione.NotaEditorAdd.Length == 0)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Inserisci_un_messaggio_da_inviare, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    b.IsEnabled = true;
                    return;
                }

                // The spinner loop keeps running until animazione is set to false, after the
                // reply, as the button is enabled again.
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     b.Source = "ingranaggio.png";
                     b.Padding = new Thickness(0);

                     while (animazione)
                     {
                         await b.RotateTo(360, 2000);
                     }

                     b.Source = "send.png";
                     b.Padding = new Thickness(5);
                 });

                // The new entry is marked as a client message (Cliente 1) and stamped with the
                // current time.
                var nota = new CmpChat();
                nota.Cliente = 1;
                nota.DataChat = DateTime.Now;
                nota.NotaChat = prenotazione.NotaEditorAdd;
                nota.NotaChat = nota.NotaChat.Replace("/", "-");

                var chatList = new ObservableCollection<CmpChat>();

                // Existing messages are copied from NoteChatInterno in order. A Cliente of 0 is
                // rewritten to 1, on the stored item as well as in the copy.
                foreach (CmpChatInterno chatint in prenotazione.NoteChatInterno)
                {
                    CmpChat chat = new CmpChat();

                    if (chatint.Cliente == 0)
                    {
                        chatint.Cliente = 1;
                    }
                    chat.Cliente = chatint.Cliente;
                    chat.DataChat = chatint.DataChat;
                    chat.NotaChat = chatint.NotaChat;

                    chatList.Add(chat);
                }

                // The new note goes last, so the serialized chat keeps its chronological order.
                chatList.Add(nota);

                // Nt holds the whole chat as a JSON array, not just the new message.
                prenotazione.Nt = JsonConvert.SerializeObject(chatList);

                DataReader dataReader = new DataReader();

                // The raw new text is sent alongside the booking. Only "OK" counts as success.
                var rit = dataReader.PrenotazioneNotaSet3(prenotazione, prenotazione.NotaEditorAdd);

                if (rit != "OK")
                {
                    b.IsEnabled = true;
                    animazione = false;
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, rit, true);
                    await PopupNavigation.Instance.PushAsync(page);
                    await page.PopupClosedTask;
                    // Writing the item back at its own index makes the list see a replacement at
                    // that slot, so the row is redrawn. This runs on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ElencoPrenotazioniEffettuateLocal[ElencoPrenotazioniEffettuateLocal.IndexOf(prenotazione)] = prenotazione;
                    });
                }
                else
                {
                    App.update.CountUpdate = 50;
                    // On success, the input is cleared so the editor is empty when the row is
                    // redrawn.
                    prenotazione.NotaEditorAdd = "";
                    b.IsEnabled = true;
                    animazione = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ElencoPrenotazioniEffettuateLocal[ElencoPrenotazioniEffettuateLocal.IndexOf(prenotazione)] = prenotazione;
                    });
                }

            }
            catch (Exception ex)
            {
                animazione = false;
                b.IsEnabled = true;
            }
        }

        /// <summary>
        /// Scrolls a booking's chat list to its last message the first time an item appears. The
        /// EffettuaScrollunaVolta flag on the booking stops later item events from scrolling again.
        /// </summary>
        private void ChatListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            try
            {
                ListView source = (ListView)sender;

                if (source != null)
                {
                    // The list's BindingContext is the booking, which holds the one-time scroll
                    // flag.
                    CmpPrenotazioni prenotazione = (CmpPrenotazioni)source.BindingContext;
                    if (prenotazione != null)
                    {
                        if (prenotazione.EffettuaScrollunaVolta == false)
                        {
                            prenotazione.EffettuaScrollunaVolta = true;

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                try
                                {
                                    // Last() throws on an empty source; the inner catch absorbs
                                    // it.
                                    var lastItem = source.ItemsSource.OfType<Object>().Last();

                                    if (lastItem != null)
                                        source.ScrollTo(lastItem, ScrollToPosition.MakeVisible, false);
                                }
                                catch (Exception ex)
                                {
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Settles a booking's payment. With nothing paid yet (Pge 0), it opens a full payment
        /// through RichiestaPagamento. Otherwise it asks to settle the remainder with the stored
        /// method and then calls SaldaPendenza.
        /// </summary>
        private async void PagamentoSaldoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button b = (Button)sender;
                CmpPrenotazioni prenotazione = (CmpPrenotazioni)b.CommandParameter;

                DateTime dt = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);

                // An upcoming booking whose slot equals the fidelity reward date cannot be settled
                // yet. The user is told to pay after the service.
                if (dt > DateTime.Now && dt == App.cmpImpFidelity.DataPremio)
                {
                    AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.La_prenotazione_ha_un_premio_da_riscuotere_la_potrai_saldare_subito_dopo_aver_effettuato_il_servizio_grazie, false);
                    await PopupNavigation.Instance.PushAsync(page);
                    return;
                }

                // The remainder is in minor units. For example, Pgt 5000 and Pge 2000 give
                // 3000/100, shown as the currency symbol followed by "30.00" in the confirmation
                // title.
                var Saldo = App.Valuta + string.Format("{0:0.00}", (prenotazione.Pgt - prenotazione.Pge).Value / 100);
                string res = "";

                if (prenotazione.Pge == 0)
                {
                    res = await RichiestaPagamento(prenotazione);

                    if (res == "OK")
                    {
                        AvvisoPopupPage page = new AvvisoPopupPage(CmpLingua.Confermato, CmpLingua.Pagamento_effettuato, false);
                        await PopupNavigation.Instance.PushAsync(page);

                        // The booking is marked fully paid locally, so the pay button and the
                        // 24-hour pending state disappear.
                        prenotazione.PgeLocal = "";
                        prenotazione.SaldaPagamentoVisibile = false;
                        prenotazione.InAttesaSaldo24OrePrima = false;
                        prenotazione.Pge = prenotazione.Pgt;

                        // Removing and reinserting at the same index redraws the row in place.
                        var id = ElencoPrenotazioniEffettuateLocal.IndexOf(prenotazione);
                        ElencoPrenotazioniEffettuateLocal.Remove(prenotazione);
                        ElencoPrenotazioniEffettuateLocal.Insert(id, prenotazione);
                    }
                    else if (res != "ESCI")
                    {
                        AvvisoPopupPage NotOk = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare, false);
                        await PopupNavigation.Instance.PushAsync(NotOk);
                    }
                }
                else
                {
                    // Pgi identifies the payment method already stored for this booking. Its
                    // description goes into the confirmation text.
                    string MetodoPagamento = await MetodoPagamentoGet(prenotazione.Pgi);

                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(Saldo, CmpLingua.Procedere_al_saldo_del_pagamento_con + " " + MetodoPagamento + " ?", CmpLingua.SI, "", CmpLingua.ANNULLA, false, false, false, Keyboard.Default);

                    await PopupNavigation.Instance.PushAsync(richiesta);
                    await richiesta.PopupClosedTask;

                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        SaldaPendenza(prenotazione);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the Stripe fee of a balance transaction on the connected account in
        /// App.StripeAccountId. Stripe reports the fee in minor units, so it is divided by 100: a
        /// fee of 145 returns 1.45. Any failure returns 0.
        /// </summary>
        private double SpeseCommessioneStripeGet(string transaction)
        {
            double commissione = 0;

            try
            {
                global::Stripe.RequestOptions requestOptions = new global::Stripe.RequestOptions();
                // Setting StripeAccount makes the lookup run against the connected account rather
                // than the platform account.
                requestOptions.StripeAccount = App.StripeAccountId;

                global::Stripe.BalanceTransactionService servizioTransazioni = new global::Stripe.BalanceTransactionService();
                commissione = ((double)servizioTransazioni.Get(transaction, null, requestOptions).Fee) / 100;
            }
            catch (Exception ex)
            {
            }

            return commissione;
        }

        /// <summary>
        /// Runs the payment page for a booking and records the payment on the server. Returns "OK"
        /// when the server replies with a balance transaction id, "ESCI" when the user leaves, and
        /// an empty string when the weekday has no payment method or the page gives any other
        /// result.
        /// </summary>
        private async Task<string> RichiestaPagamento(CmpPrenotazioni Prenotazione)
        {
            string res = "";

            try
            {

                DateTime dt = DateTime.ParseExact(Prenotazione.Or, "ddMMyyHHmm", CultureInfo.CurrentCulture);

                int Giorno = (int)dt.DayOfWeek;

                // The same weekday lookup as deletion. With Nessuno, no payment page opens and the
                // empty result is returned.
                if (App.MetodoPag[Giorno] != MetodoPagamento_.Nessuno)
                {
                    RichiestaPagamentoPage pagamentopage = new RichiestaPagamentoPage(Prenotazione, true, false);
                    await PopupNavigation.Instance.PushAsync(pagamentopage);

                    await pagamentopage.PopupClosedTask;

                    // All payment details are read from the page after it closes, before its
                    // Risultato is checked.
                    PagamentoStato_ PagamentoStato = PagamentoStato_.Nessuno;
                    string PaymentId = pagamentopage.PaymentId;
                    string PagamentoTotale = pagamentopage.PagamentoTotaleStripe.ToString();
                    PagamentoStato = pagamentopage.PagamentoStato;
                    string PagamentoMetodoId = pagamentopage.PagamentoMetodoId;

                    if (pagamentopage.Risultato == "OK")
                    {
                        DialogPage dialog = new DialogPage(CmpLingua.Attendere + "...");
                        await PopupNavigation.Instance.PushAsync(dialog);

                        DataReader dataReader = new DataReader();
                        // The server gets the connected account, the payment id and status, the
                        // booking's Or and Pa, the method id, and the total in both amount slots.
                        var PagamentoTransactionComp = dataReader.PagamentoSaldoCompleto(App.StripeAccountId, PaymentId, PagamentoStato, Prenotazione.Or, Prenotazione.Pa, PagamentoTotale, PagamentoTotale, PagamentoMetodoId);

                        // A reply starting with "txn_" is a Stripe balance transaction id and
                        // marks success.
                        if (PagamentoTransactionComp.StartsWith("txn_"))
                        {
                            await dialog.ClosePopup();

                            Prenotazione.PgeLocal = "";
                            Prenotazione.SaldaPagamentoVisibile = false;
                            Prenotazione.InAttesaSaldo24OrePrima = false;
                            Prenotazione.Pge = Prenotazione.Pgt;
                            // Storing the transaction id in Ptr lets a later deletion read this
                            // payment's fee.
                            Prenotazione.Ptr = PagamentoTransactionComp;
                            Prenotazione.PagamentoRifiutato = false;
                            res = "OK";
                        }
                        else
                        {
                            await dialog.ClosePopup();

                            if (res.Length == 0)
                            {
                                res = CmpLingua.Errore_prego_riprovare;
                            }
                            AvvisoPopupPage NotOk = new AvvisoPopupPage(CmpLingua.Attenzione, res, false);
                            await PopupNavigation.Instance.PushAsync(NotOk);
                        }
                    }
                    else if (pagamentopage.Risultato == "ESCI")
                    {
                        res = "ESCI";
                    }
                }


            }
            catch (Exception ex)
            {

            }

            return res;
        }


        /// <summary>
        /// Forces a reload of the bookings: it empties both stored booking-list strings in
        /// App.update and sets its timeout and counter to 3000, while a wait dialog shows for about
        /// a second.
        /// </summary>
        private async void AggiornaPageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                DialogPage dialog2 = new DialogPage(CmpLingua.Attendere + "...");
                await PopupNavigation.Instance.PushAsync(dialog2);

                App.update.elencoPrenotazioniEffettuateNew = "";
                App.update.elencoPrenotazioniEffettuateOld = "";
                App.update.TimeoutSicurezza = 3000;
                App.update.CountUpdate = 3000;

                // The delay keeps the wait dialog on screen before it is closed.
                await Task.Delay(1000);

                await dialog2.ClosePopup();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
