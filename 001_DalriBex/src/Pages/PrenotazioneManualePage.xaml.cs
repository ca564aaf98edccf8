/*
 * Shows a popup for confirming a manual booking: it fills in the day, time, service, operator and
 * any promo text, animates them in, and works out the fidelity points the booking would earn. The
 * constructor prepares the fields and starts a blink timer only when a promo exists.
 * OnAppearingAnimationBegin hides the widgets, fills them, and may ask the user to pick another
 * day or may close the popup. OnAppearingAnimationEndAsync then brings the widgets back. OnPrenota
 * closes every popup and opens PromemoriaPage with the edited booking and the FidelityPremio flag
 * set earlier.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
	public partial class PrenotazioneManualePage : PopupPage
    {
        /// <summary>
        /// The booking shown and edited here. Its Ti, Nt and Sl are overwritten before it is passed
        /// on to PromemoriaPage.
        /// </summary>
        private CmpPrenotazioni Prenotazione;
        /// <summary>
        /// When greater than zero, the time label is hidden. The value is also copied into
        /// Prenotazione.Sl and passed on to PromemoriaPage.
        /// </summary>
        private int ServizioUnico;
        /// <summary>
        /// Set to true in OnAppearingAnimationBegin when this booking reaches the fidelity
        /// threshold, and forwarded to PromemoriaPage by OnPrenota.
        /// </summary>
        private bool FidelityPremio = false;
        /// <summary>
        /// Created only when the booking has promo text, so it stays null otherwise. OnDisappearing
        /// uses a null-conditional Stop for that reason.
        /// </summary>
        private System.Timers.Timer aTimer;

        public PrenotazioneManualePage(CmpPrenotazioni prenotazione, int servizioUnico)
        {
			InitializeComponent();
            this.CloseWhenBackgroundIsClicked = false;
            this.Prenotazione = prenotazione;
            NotaEditor.Text = "";
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            // Replaces the service type on the caller's booking object with the globally selected
            // service before any label is filled.
            this.Prenotazione.Ti = App.update.ServizioSelezionato;
            this.ServizioUnico = servizioUnico;
            App.update.TimeoutSicurezza = 300;
            // Any non-null Pm counts as an active promo, an empty string included, and its text is
            // shown as is.
            if(prenotazione.Pm != null) // ci sono promo attive
            {
                PromoStackLayout.IsVisible = true;
                this.PromoLabel.Text = prenotazione.Pm;
                // The timer toggles the promo banner every 500 ms to make it blink, until the popup
                // disappears.
                aTimer = new System.Timers.Timer();
                aTimer.Interval = 500;
                aTimer.Elapsed += TimerCheck;
                aTimer.Start();
            }
            else
            {
                PromoStackLayout.IsVisible = false;
            }
            // Picks the close button image by the running app's package name. For a package not
            // listed here, the image source is left as the page markup sets it.
            string PackageName = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
            if (PackageName == "com.zenrevio.servicetime")
            {
                CloseImage.Source = "close_circle_button_bookapp.png";
            }
            else if (PackageName == "com.zenrevio.beautyapp")
            {
                CloseImage.Source = "close_circle_button_timebeauty.png";
            }
            else if (PackageName == "com.zenrevio.fitnesstime")
            {
                CloseImage.Source = "close_circle_button_fitnesstime.png";
            }
            else if(PackageName == "com.jalritra.paddle")
            {
                CloseImage.Source = "close_circle_button_jalritra.png";
            }
            else if (PackageName == "com.zenrolin.barbers")
            {
                CloseImage.Source = "close_circle_button_zenrolinbarbers.png";
            }
            else if (PackageName == "com.barberia.tellerex")
            {
                CloseImage.Source = "close_circle_button_barberiatellerex.png";
            }
            else if (PackageName == "com.lorratro.barbers")
            {
                CloseImage.Source = "close_circle_button_lorratro.png";
            }
            else if (PackageName == "com.dormevia.services")
            {
                CloseImage.Source = "close_circle_button_dormevia.png";
            }
            App.update.TimeoutSicurezza = 3000;
        }
        private void TimerCheck(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a worker thread, so the visibility toggle is
            // marshalled to the UI thread. Each tick flips PromoImage, giving a 1-second on/off
            // cycle at a 500 ms interval.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (PromoImage.IsVisible)
                {
                    PromoImage.IsVisible = false;
                }
                else
                {
                    PromoImage.IsVisible = true;
                }
            });
        }
        /// <summary>
        /// Start an awesome Rotate Animation
        /// Start an awesome Scale Animation for Close Button
        /// </summary>
        protected override async void OnAppearingAnimationBegin()
        {
            try
            {
                base.OnAppearingAnimationBegin();
                // A HeightRequest of -1 lets the frame size itself to its content again.
                FrameContainer.HeightRequest = -1;
                // Without animation, only the widgets that OnAppearingAnimationEndAsync would
                // animate in the second phase are set to their final values.
                // OnAppearingAnimationEndAsync also returns early in this case.
                if (!IsAnimationEnabled)
                {
                    CloseImage.Rotation = 0;
                    CloseImage.Scale = 1;
                    CloseImage.Opacity = 1;
                    PrenotaButton.Scale = 1;
                    PrenotaButton.Opacity = 1;
                    NotaEditorLabel.Opacity = 1;
                    return;
                }
                // Every widget animated in by OnAppearingAnimationEndAsync starts at 30% scale and
                // fully transparent, so both methods must list the same widgets.
                ServizioImage.Scale = 0.3;
                ServizioImage.Opacity = 0;
                ServizioLabel.Scale = 0.3;
                ServizioLabel.Opacity = 0;
                ServizioConLabel.Scale = 0.3;
                ServizioConLabel.Opacity = 0;
                OperatoreImage.Scale = 0.3;
                OperatoreImage.Opacity = 0;
                OperatoreLabel.Scale = 0.3;
                OperatoreLabel.Opacity = 0;
                PromoStackLayout.Scale = 0.3;
                PromoStackLayout.Opacity = 0;

                // The close button also starts rotated by 30 degrees. RotateTo(0) turns it back
                // upright as it appears.
                CloseImage.Rotation = 30;
                CloseImage.Scale = 0.3;
                CloseImage.Opacity = 0;
                PrenotaButton.Scale = 0.3;
                PrenotaButton.Opacity = 0;

                // The day label uses the current culture, e.g. a date formatted as "dddd d MMMM"
                // in upper case. The same Orario picks the weekday entries in the fidelity arrays
                // below.
                DateTime Orario = MyConvert.ConvertiData(Prenotazione.Or);
                this.GiornoLabel.Text = Orario.ToString("dddd d MMMM").ToUpper();
                
                this.OrarioLabel.Text = Orario.ToString("HH:mm").ToUpper();
                if(ServizioUnico > 0)
                {
                    OrarioLabel.IsVisible = false;
                }
                this.ServizioLabel.Text = MyConvert.ConvertiServizio(Prenotazione.Ti);
                // Labels longer than 25 characters get the 14-point font, shorter ones get 20.
                if (ServizioLabel.Text.Length > 25)
                {
                    ServizioLabel.FontSize = 14;
                }
                else
                {
                    ServizioLabel.FontSize = 20;
                }
                
                this.NotaEditorLabel.Opacity = 0;
                // The stored "UltimoServizio" index, defaulting to "0", sets the service label and
                // image again through ImpostaServizio. A non-numeric stored value throws here and
                // the outer catch skips everything after this line.
                ImpostaServizio(Convert.ToInt16(Data.DataStore.ValoreGet("UltimoServizio", "0")));
                ImpostaOperatore(Prenotazione.Pa);
                // With no photo entry for the selected service, the user is warned, all popups are
                // closed and the fidelity block is skipped.
                if( App.update.ElencoServiziFoto.FindLast(x => x.ID == Prenotazione.Ti) == null)
                {
                    AvvisoPopupPage avvisopp = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Prima_di_prenotare_devi_selezionare_un_servizio, true);
                    await PopupNavigation.Instance.PushAsync(avvisopp);
                    await avvisopp.PopupClosedTask;
                    ClosePopup();
                    return;
                }
                // FIDELITY POINTS
                try
                {
                    // For example, with threshold 100, base points 60 and future points 20, 100 -
                    // 80 = 20 > 0, so the block runs. Once the threshold is already reached, the
                    // points row is hidden instead.
                    if (App.cmpImpFidelity.FidelitySogliaBase - (App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi) > 0) // solo con premio attivo
                    {
                        bool punti2X = false;
                        double ValoreServizio = App.PrezzoServizioGet();
                        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so FidelityValGiorno
                        // needs seven entries. The cast truncates, e.g. 1.5 × 9.99 = 14.985 gives
                        // 14 points. An index error lands in the inner catch and leaves the
                        // fidelity UI partly set.
                        int puntiFedelta = (int)(App.cmpImpFidelity.FidelityValGiorno[(int)Orario.DayOfWeek] * ValoreServizio);
                        // calcolo punti di questo servizio
                        // trovare se ci sono servizi già prenotati per quel giorno
                        bool ServiziPerQuelGiorno = false;
                        // The flag is set by the first booking in the list whose Pd is non-null. A
                        // null list leaves it false, which allows double points.
                        if( App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate != null )
                        {
                            foreach (CmpPrenotazioni pre in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuate)
                            {
                                if (pre.Pd != null)
                                {
                                    ServiziPerQuelGiorno = true;
                                    break;
                                }
                            }
                        }
                        // Hidden first, so the image only shows when one of the two branches below
                        // applies.
                        FidelityImage.IsVisible = false;
                        if (!ServiziPerQuelGiorno && App.cmpImpFidelity.DataBuster >= Orario && App.cmpImpFidelity.FidelityX2Giorno[(int)Orario.DayOfWeek] == true)
                        {   // data buster: punti x2
                            puntiFedelta *= 2;
                            FidelityImage.IsVisible = true;
                            FidelityImage.Source = "fidelitypuntidoppi.png";
                            punti2X = true;
                        }
                        // With the numbers above, 15 doubled to 30 gives 30 + 80 = 110 ≥ 100. The
                        // prize image then replaces the double-points image, and the popup later
                        // forwards FidelityPremio = true.
                        if (puntiFedelta + App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi >= App.cmpImpFidelity.FidelitySogliaBase)
                        {
                            FidelityImage.IsVisible = true;
                            FidelityImage.Source = "fidelityriscuotipremio.png";
                            // Setting punti2X here as well means the suggestion to change day
                            // below is skipped whenever the prize is already reached.
                            punti2X = true;
                            FidelityPremio = true;
                        }
                        // fine data buster + premio
                        FidelityPuntiStackLayout.IsVisible = true;
                        this.FidelityPuntiLabel.Text = puntiFedelta.ToString();

                        // Only when the fidelity programme is on and this booking earns neither
                        // double points nor the prize, the available days are scanned for a better
                        // one.
                        if (App.cmpImpFidelity.Attivata == true && punti2X == false) // esiste premio fidelity
                        {   // verifica per avvertire che cambiando giorno può avere il premio o doppi punti
                            bool ATraguardo = false;
                            bool RaddoppiaPunti = false;
                            foreach (CmpGiorno gio in App.update.ElencoGiorni)
                            {
                                // Each day reuses the service price with that day's weekday rate.
                                // The double-points test comes first, and the scan stops at the
                                // first day meeting either test, so an earlier double-points day
                                // wins over a later prize day.
                                puntiFedelta = (int)(App.cmpImpFidelity.FidelityValGiorno[(int)gio.Giorno.DayOfWeek] * ValoreServizio);
                                if (!ServiziPerQuelGiorno && App.cmpImpFidelity.DataBuster >= gio.Giorno && App.cmpImpFidelity.FidelityX2Giorno[(int)gio.Giorno.DayOfWeek] == true)
                                {   // data buster: punti x2
                                    RaddoppiaPunti = true;
                                    break;
                                }
                                if (puntiFedelta + App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi >= App.cmpImpFidelity.FidelitySogliaBase)
                                {
                                    ATraguardo = true;
                                    break;
                                }
                            }
                            // The prize suggestion takes priority over the double-points
                            // suggestion. In both cases an answer of SI closes all popups so
                            // another day can be chosen, and NO keeps this booking open.
                            if (ATraguardo)
                            {
                                RichiestaConfermaPopupPage rfidelity = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Cambia_giorno_per_avere_il_premio
                                   , CmpLingua.SI, "", CmpLingua.NO, false, false, false, Keyboard.Default);
                                await PopupNavigation.Instance.PushAsync(rfidelity);
                                await rfidelity.PopupClosedTask;
                                if(rfidelity.Result == _RES_CONFERMA_.SI) // no chiudi la prenotazione
                                {
                                    ClosePopup();
                                    return;
                                }
                            }
                            else if(RaddoppiaPunti)
                            {
                                RichiestaConfermaPopupPage rfidelity = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Cambia_giorno_per_avere_punti_doppi
                                   , CmpLingua.SI, "", CmpLingua.NO, false, false, false, Keyboard.Default);
                                await PopupNavigation.Instance.PushAsync(rfidelity);
                                await rfidelity.PopupClosedTask;
                                if (rfidelity.Result == _RES_CONFERMA_.SI) // no chiudi la prenotazione
                                {
                                    ClosePopup();
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        FidelityPuntiStackLayout.IsVisible = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Service files are numbered from one, so index 2 loads "Servizio_3.jpg" from the photo
        /// server under App.Prefisso. Any exception while building the text or source is swallowed.
        /// </summary>
        public void ImpostaServizio(int index)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    this.ServizioLabel.Text = MyConvert.ConvertiServizio(index);
                    this.ServizioImage.Source = App.ServerFoto + "/servizi/" + App.Prefisso + "/Servizio_" + (index + 1).ToString() + ".jpg";
                }
                catch (Exception)
                {
                }
            });
        }
        /// <summary>
        /// The label and photo path come from Prenotazione.Pa, with the photo named
        /// "&lt;Pa&gt;.jpg" under App.Prefisso.
        /// </summary>
        public void ImpostaOperatore(string NomeOperatore)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    this.OperatoreLabel.Text = Prenotazione.Pa;
                    this.OperatoreImage.Source = App.ServerFoto + "/operatori/" + App.Prefisso + "/" + Prenotazione.Pa + ".jpg";
                }
                catch (Exception)
                {

                }
            });
        }
        protected override async Task OnAppearingAnimationEndAsync()
        {
            if (!IsAnimationEnabled)
            {
                return;
            }
            // Two phases of 250 ms. The content widgets fade and spring to full size first, and
            // then the close button, booking button and note label appear together.
            await Task.WhenAll(
                ServizioImage.FadeTo(1, 250),
                ServizioImage.ScaleTo(1, 250, Easing.SpringOut),
                ServizioLabel.FadeTo(1, 250),
                ServizioLabel.ScaleTo(1, 250, Easing.SpringOut),
                ServizioConLabel.FadeTo(1, 250),
                ServizioConLabel.ScaleTo(1, 250, Easing.SpringOut),
                OperatoreImage.FadeTo(1, 250),
                OperatoreImage.ScaleTo(1, 250, Easing.SpringOut),
                OperatoreLabel.FadeTo(1, 250),
                OperatoreLabel.ScaleTo(1, 250, Easing.SpringOut),
                PromoStackLayout.FadeTo(1, 250),
                PromoStackLayout.ScaleTo(1, 250, Easing.SpringOut)
                );
            await Task.WhenAll(
                this.CloseImage.FadeTo(1, 250),
                this.CloseImage.ScaleTo(1, 250, Easing.SpringOut),
                this.CloseImage.RotateTo(0, 250),
                PrenotaButton.ScaleTo(1, 250),
                PrenotaButton.FadeTo(1, 250),
                this.NotaEditorLabel.ScaleTo(1, 250),
                this.NotaEditorLabel.FadeTo(1, 250)
            );
        }

        protected override async Task OnDisappearingAnimationBeginAsync()
        {
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the blink timer so it no longer posts UI updates once the popup is gone.
            aTimer?.Stop();
        }

        private void OnPrenota(object sender, EventArgs e)
        {
            try
            {
                // All popups are popped before the booking is finished, so this page is already
                // closing while the fields below are copied.
                ClosePopup();
                try
                {
                    Prenotazione.Nt = NotaEditor.Text.Trim();
                    // Slashes in the note become dashes, e.g. " 2/3 colore " becomes "2-3 colore"
                    // after the trim. A null editor text throws, and the catch then leaves Nt
                    // unchanged.
                    Prenotazione.Nt = Prenotazione.Nt.Replace("/", "-");
                    Prenotazione.Sl = ServizioUnico;
                }
                catch (Exception)
                {
                }
                // PromemoriaPage is pushed from a background task after 250 ms, the same length as
                // the popup animations here. The push is not awaited.
                Task.Run(async () =>
                {
                    await Task.Delay(250);
                    PopupNavigation.Instance.PushAsync(new DalriBex.Pages.PromemoriaPage(Prenotazione, ServizioUnico, Prenotazione.Pa, FidelityPremio), true);
                });
            }
            catch (Exception)
            {
            }
        }
        private void OnCloseButtonTapped(object sender, EventArgs e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Close this page when the background is clicked
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            // Returning false keeps the plugin from doing its own pop, since ClosePopup already
            // pops the whole popup stack.
            ClosePopup();
            return false;
        }
        private async void ClosePopup()
        {
            // PopAllAsync removes every popup on the stack, not only this one. Being async void,
            // callers continue without waiting for it.
            await PopupNavigation.Instance.PopAllAsync(true);
        }

        private void NotaEditor_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Focusing the note grows the editor to 80 units, pins the layout to the top and
                // hides the operator photo and service block.
                NotaEditor.HeightRequest = 80;
                BaseStackLayout.VerticalOptions = LayoutOptions.Start;
                OperatoreImage.IsVisible = false;
                ServizioStackLayout.IsVisible = false;
            }
            catch (Exception)
            {
            }
        }

        private void NotaTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The tappable label is swapped for the note frame, and the editor takes focus so
                // it can be typed into at once.
                NotaEditorLabel.IsVisible = false;
                NotaFrame.IsVisible = true;
                NotaEditor.Focus();
            }
            catch (Exception)
            {
            }
        }
    }
}
