/*
 * A popup page collects the extra details of a booking from its pickers and entries, turns them
 * into JSON on the booking, and submits the booking through DataReader.PrenotazioneAdd. The
 * constructor stores the booking and the service value, and picks a close-button image from the
 * app's package name. The appearing hooks first set the start state and then animate it in, and
 * the disappearing hook shrinks the frame before the page goes. On an "OK" reply the page stores
 * the returned fidelity data, closes every popup, shows a confirmation and switches to the
 * bookings tab; on any other reply, or on an exception, it shows a refusal popup.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using System.Threading.Tasks;

using System.Net.Http.Headers;
using System.Net.Http;
using DalriBex.Interface;

namespace DalriBex.Pages
{
    public partial class PrenotazioneExpiredTimePage : PopupPage
    {
        /// <summary>
        /// Booking passed in by the caller; the constructor sets Ti on it and OnPrenota sets Nt and
        /// Sl before it is sent.
        /// </summary>
        CmpPrenotazioni Prenotazione;
        /// <summary>
        /// Kept only so that OnPrenota can copy it into Prenotazione.Sl at submit time.
        /// </summary>
        int ServizioUnico;

        public PrenotazioneExpiredTimePage(CmpPrenotazioni prenotazione, int servizioUnico)
        {
            InitializeComponent();

            // Background taps are handled by OnBackgroundClicked instead of the plugin's own
            // close.
            CloseWhenBackgroundIsClicked = false;

            Prenotazione = prenotazione;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            // Ti takes the service selected when the page is built; a later change to
            // App.update.ServizioSelezionato does not reach this booking.
            Prenotazione.Ti = App.update.ServizioSelezionato;
            ServizioUnico = servizioUnico;
            // The entries start as empty strings, so the Replace calls in OnPrenota have text to
            // work on even if the user never types in a field.
            LuogoRitrovoEntry.Text = "";
            NomeChiesaEntry.Text = "";
            NomeCimiteroEntry.Text = "";
            NomeDefuntoEntry.Text = "";
            NotaExpiredEntry.Text = "";

            // Only the listed package names change the close image; any other name keeps the image
            // set in XAML.
            string packageNameString = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();

            if(packageNameString == "com.zenrevio.servicetime")
            {
                CloseImage.Source = "close_circle_button_bookapp.png";
            }
            else if (packageNameString == "com.zenrevio.beautyapp")
            {
                CloseImage.Source = "close_circle_button_timebeauty.png";
            }
            else if (packageNameString == "com.zenrevio.fitnesstime")
            {
                CloseImage.Source = "close_circle_button_fitnesstime.png";
            }
            else if (packageNameString == "com.velmetorfields.paddle")
            {
                CloseImage.Source = "close_circle_button_velmetorfields.png";
            }
            else if (packageNameString == "com.zenrolin.barbers")
            {
                CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
            }
            else if (packageNameString == "com.barberia.tellerex")
            {
                CloseImage.Source = "close_circle_button_barberiatellerex.png";
            }
            else if (packageNameString == "com.lorratro.barbers")
            {
                CloseImage.Source = "close_circle_button_lorratro.png";
            }
            else if (packageNameString == "com.dormevia.services")
            {
                CloseImage.Source = "close_circle_button_dormevia.png";
            }

        }

        /// <summary>
        /// Sets every animated view to its start state before the popup shows, so
        /// OnAppearingAnimationEndAsync can animate from there.
        /// </summary>
        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();

            // A HeightRequest of -1 drops the fixed height left by the hide animation, so the
            // frame sizes to its content again when the page is reopened.
            FrameContainer.HeightRequest = -1;

            // With animation off, views go straight to their final state, because
            // OnAppearingAnimationEndAsync returns at once in that case.
            if (IsAnimationEnabled == false)
            {
                CloseImage.Rotation = 0;
                CloseImage.Scale = 1;
                CloseImage.Opacity = 1;

                PrenotaButton.Scale = 1;
                PrenotaButton.Opacity = 1;


                OraRitrovoStackLayout.TranslationX = 0;
                LuogoRitrovoStackLayout.TranslationX = 0;
                OraFunzioneStackLayout.TranslationX = 0;
                NomeChiesaStackLayout.TranslationX = 0;
                OraCimiteroStackLayout.TranslationX = 0;
                NomeCimiteroStackLayout.TranslationX = 0;
                NomeDefuntoStackLayout.TranslationX = 0;
                DataNasciaStackLayout.TranslationX = 0;
                DataMorteStackLayout.TranslationX = 0;
                NotaExpiredStackLayout.TranslationX = 0;

                OraRitrovoStackLayout.Opacity = 1;
                LuogoRitrovoStackLayout.Opacity = 1;
                OraFunzioneStackLayout.Opacity = 1;
                NomeChiesaStackLayout.Opacity = 1;
                OraCimiteroStackLayout.Opacity = 1;
                NomeCimiteroStackLayout.Opacity = 1;
                NomeDefuntoStackLayout.Opacity = 1;
                DataNasciaStackLayout.Opacity = 1;
                DataMorteStackLayout.Opacity = 1;
                NotaExpiredStackLayout.Opacity = 1;

            }
            else
            {
                // These start at scale 0.3 and opacity 0; the end animation brings them to 1.
                OperatoreLabel.Scale = 0.3;
                OperatoreLabel.Opacity = 0;

                CloseImage.Rotation = 30;
                CloseImage.Scale = 0.3;
                CloseImage.Opacity = 0;

                PrenotaButton.Scale = 0.3;
                PrenotaButton.Opacity = 0;

                //////////////////////////////////////////
                //Solo visualizzazione giorno e orario 
                //////////////////////////////////////////

                DateTime dataPrenotazione = MyConvert.ConvertiData(Prenotazione.Or);
                // The day is shown in the current culture, uppercased; for example, a Monday, 5
                // March gives "MONDAY 05 MAR" in an English culture.
                GiornoLabel.Text = dataPrenotazione.ToString("dddd dd MMM").ToUpper();

                // Hours 0 to 11 show Mattino and 12 to 23 show Pomeriggio; 11:59 gives Mattino and
                // 12:00 gives Pomeriggio.
                if (dataPrenotazione.Hour < 12)
                {
                    OrarioLabel.Text = CmpLingua.Mattino;
                }
                else
                {
                    OrarioLabel.Text = CmpLingua.Pomeriggio;
                }

                // The three time pickers are reset to 00:00 each time the page appears with
                // animation.
                OraRitrovoTimePicker.Time = new TimeSpan(0, 0, 0);
                OraFunzioneTimePicker.Time = new TimeSpan(0, 0, 0);
                OraCimiteroTimePicker.Time = new TimeSpan(0, 0, 0);


                // Each row starts 10 units to the left and hidden, then slides to 0 and fades in
                // during the end animation.
                OraRitrovoStackLayout.TranslationX = -10;
                LuogoRitrovoStackLayout.TranslationX = -10;
                OraFunzioneStackLayout.TranslationX = -10;
                NomeChiesaStackLayout.TranslationX = -10;
                OraCimiteroStackLayout.TranslationX = -10;
                NomeCimiteroStackLayout.TranslationX = -10;
                NomeDefuntoStackLayout.TranslationX = -10;
                DataNasciaStackLayout.TranslationX = -10;
                DataMorteStackLayout.TranslationX = -10;
                NotaExpiredStackLayout.TranslationX = -10;

                OraRitrovoStackLayout.Opacity = 0;
                LuogoRitrovoStackLayout.Opacity = 0;
                OraFunzioneStackLayout.Opacity = 0;
                NomeChiesaStackLayout.Opacity = 0;
                OraCimiteroStackLayout.Opacity = 0;
                NomeCimiteroStackLayout.Opacity = 0;
                NomeDefuntoStackLayout.Opacity = 0;
                DataNasciaStackLayout.Opacity = 0;
                DataMorteStackLayout.Opacity = 0;
                NotaExpiredStackLayout.Opacity = 0;

                OperatoreLabel.Text = Prenotazione.Pa;
            }
        }

        /// <summary>
        /// Runs three stages one after another: the operator label, then all rows together, then
        /// the close image and the book button.
        /// </summary>
        protected override async Task OnAppearingAnimationEndAsync()
        {
            if (IsAnimationEnabled == false)
            {
                return;
            }

            await Task.WhenAll(
                OperatoreLabel.FadeTo(1, 250),
                OperatoreLabel.ScaleTo(1, 250, Easing.SpringOut)
                );

            // Only the slides use this duration; the fades stay at 250 ms, so each row is fully
            // visible before its slide settles.
            uint duration = 400;

            await Task.WhenAll(
                OraRitrovoStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                OraRitrovoStackLayout.FadeTo(1, 250),

                LuogoRitrovoStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                LuogoRitrovoStackLayout.FadeTo(1, 250),

                OraFunzioneStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                OraFunzioneStackLayout.FadeTo(1, 250),

                NomeChiesaStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                NomeChiesaStackLayout.FadeTo(1, 250),

                OraCimiteroStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                OraCimiteroStackLayout.FadeTo(1, 250),

                NomeCimiteroStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                NomeCimiteroStackLayout.FadeTo(1, 250),

                NomeDefuntoStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                NomeDefuntoStackLayout.FadeTo(1, 250),

                DataNasciaStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                DataNasciaStackLayout.FadeTo(1, 250),

                DataMorteStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                DataMorteStackLayout.FadeTo(1, 250),

                NotaExpiredStackLayout.TranslateTo(0, 0, duration, Easing.SpringOut),
                NotaExpiredStackLayout.FadeTo(1, 250)
                );

            await Task.WhenAll(
                CloseImage.FadeTo(1, 250),
                CloseImage.ScaleTo(1, 250, Easing.SpringOut),
                CloseImage.RotateTo(0, 250),

                PrenotaButton.ScaleTo(1, 250),
                PrenotaButton.FadeTo(1, 250)
                );
        }

        /// <summary>
        /// Fades out the rows, then animates the frame's height down to a fixed size, and completes
        /// only after that animation plus 300 ms, so the page is removed only after the shrink.
        /// </summary>
        protected override async Task OnDisappearingAnimationBeginAsync()
        {
            if (IsAnimationEnabled == false) { return; }

            // Animate reports its end through a callback; completing this source lets the method
            // await that callback.
            var taskSource = new TaskCompletionSource<bool>();

            // The height is read before the fades so the shrink starts from the frame's real size.
            double currentHeight = FrameContainer.Height;

            await Task.WhenAll(
                OraRitrovoStackLayout.FadeTo(0, 250),
                LuogoRitrovoStackLayout.FadeTo(0, 250),
                OraFunzioneStackLayout.FadeTo(0, 250),
                NomeChiesaStackLayout.FadeTo(0, 250),
                OraCimiteroStackLayout.FadeTo(0, 250),
                NomeCimiteroStackLayout.FadeTo(0, 250),
                NomeDefuntoStackLayout.FadeTo(0, 250),
                DataNasciaStackLayout.FadeTo(0, 250),
                DataMorteStackLayout.FadeTo(0, 250),
                NotaExpiredStackLayout.FadeTo(0, 250)
            );

            // Target height: on iOS it is 105 when the license type is ExpiredTime and 80
            // otherwise; other platforms always use 140.
            int size = 140;

            if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
            {
                if (Device.RuntimePlatform == Device.iOS) { size = 105; }
                else { size = 140; }
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS) { size = 80; }
                else { size = 140; }
            }

            // Every 16 ms for 250 ms the callback sets HeightRequest to a value between
            // currentHeight and size.
            FrameContainer.Animate("HideAnimation", d =>
            {
                FrameContainer.HeightRequest = d;
            },
                   currentHeight, size, 16, 250, null, async (d, b) =>
            {
                await Task.Delay(300);

                // TrySetResult does not throw if the finished callback runs more than once.
                taskSource.TrySetResult(true);
            });


            await taskSource.Task;
        }

        /// <summary>
        /// Packs the form into a CmpExpiredTime, stores it as JSON in Nt, sends the booking, and
        /// shows either a confirmation or a refusal.
        /// </summary>
        async void OnPrenota(object sender, System.EventArgs e)
        {
            try
            {
                CmpExpiredTime expiredTime = new CmpExpiredTime();

                expiredTime.OraRitrovo = OraRitrovoTimePicker.Time;
                // Each text field has every "/" replaced with "-" before it is serialized.
                expiredTime.LuogoRitrovo = LuogoRitrovoEntry.Text.Replace("/", "-");
                expiredTime.OraFunzione = OraFunzioneTimePicker.Time;
                expiredTime.NomeChiesa = NomeChiesaEntry.Text.Replace("/", "-");
                expiredTime.OraCimitero = OraCimiteroTimePicker.Time;
                expiredTime.NomeCimitero = NomeCimiteroEntry.Text.Replace("/", "-");
                expiredTime.NomeDefunto = NomeDefuntoEntry.Text.Replace("/", "-");
                expiredTime.DataNascita = DataNasciaDatePicker.Date;
                expiredTime.DataMorte = DataMorteDatePicker.Date;
                expiredTime.Nota = NotaExpiredEntry.Text.Replace("/", "-");

                // The JSON replaces whatever Nt held before.
                string JsonString = JsonConvert.SerializeObject(expiredTime);

                Prenotazione.Nt = JsonString;
                
                /////////////////////////////////////////////////////////////////////////////////
                //Servizio Unico
                /////////////////////////////////////////////////////////////////////////////////
                Prenotazione.Sl = ServizioUnico;
                /////////////////////////////////////////////////////////////////////////////////
                DataReader dataReader = new DataReader();
                // PrenotazioneAdd returns a string directly, so this call blocks the handler until
                // the reply arrives; the other arguments are empty strings or the "no request" and
                // "none" values.
                string response = dataReader.PrenotazioneAdd(Prenotazione, PromemoriaPage._TipoRichiestaStripe.NessunaRichiesta, "", "", PagamentoStato_.Nessuno, "", "", "", "");

                // A reply such as "OK{...}" counts as success; Substring(2) drops the two-letter
                // prefix and leaves the JSON. If that JSON cannot be read, the catch block shows
                // the refusal.
                if (response.StartsWith("OK"))
                {
                    App.cmpImpFidelity = JsonConvert.DeserializeObject<CmpImpFidelity>(response.Substring(2));
                    
                    App.update.CountUpdate = 50;
                    // ClosePopup pops every popup on the stack, this one included, before the
                    // confirmation is pushed.
                    ClosePopup();
                    
                    string opFoto = MyConvert.ConvertiNomeOperatoreToFotoPath(Prenotazione.Pa);

                    ConfermaPopupPage popUp = new ConfermaPopupPage(CmpLingua.Confermato, CmpLingua.La_tua_prenotazione_è_stata_accettata, opFoto, 3000);

                    await PopupNavigation.Instance.PushAsync(popUp, true);

                    // The one-second wait runs on a worker thread, and the tab switch goes back to
                    // the main thread because views may only be changed there.
                    await Task.Run(() =>
                    {
                        System.Threading.Tasks.Task.Delay(1000).Wait();

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            App.mainTabbedPage.SwitchToTabElencoPrenotazioni();
                        });
                    });
                }
                else
                {
                    // An empty reply is replaced with the generic error text; any other reply that
                    // does not start with "OK" is shown as it stands.
                    if (response == "")
                    {
                        response = CmpLingua.Errore_prego_riprovare;
                    }

                    PrenotazioneRifiutataPage page = new PrenotazioneRifiutataPage(response, true);

                    await PopupNavigation.Instance.PushAsync(page, true);

                    await page.PopupClosedTask;         // wait on modal popup to be dismissed

                    // Runs only after the refusal popup has been dismissed, so this page stays
                    // open behind it until then.
                    ClosePopup();
                }
            }
            catch (Exception)
            {
                // A failed call or an unreadable reply is shown as a refusal too.
                await PopupNavigation.Instance.PushAsync(new PrenotazioneRifiutataPage(CmpLingua.Errore_prego_riprovare, true), true);
            }

        }

        void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Closes through ClosePopup, then returns false so the plugin does not try to close the
        /// page a second time.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            ClosePopup();

            return false;
        }

        /// <summary>
        /// PopAllAsync removes every popup on the stack, not only this one; as an async void method
        /// its callers cannot await it.
        /// </summary>
        async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
