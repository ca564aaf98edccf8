/*
 * Draws one bookable time slot in a list and handles taps on it. When the bound item changes, the
 * cell resets its colour, shades slots that can't be booked or are hidden, and for promo items
 * starts a timer that blinks the promo badge. A tap plays a short fade, then either sends a demo
 * user to create an account, warns about a blocked slot, or opens a booking popup. Which booking
 * popup opens depends on the licence type.
 */
using DalriBex.Data;
using DalriBex.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrarioViewCell : ViewCell
    {
        /// <summary>
        /// Passed on to the booking popups opened by a tap.
        /// </summary>
        private int ServizioUnico;
        private System.Timers.Timer timer;
        public OrarioViewCell(int colonna, int servizioUnico)
        {
            InitializeComponent();
            ServizioUnico = servizioUnico;
        }
       
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context gives a null item; a context of any other type throws here.
            var item = (CmpPrenotazioni)BindingContext;

            // The promo timer of the previous item stops with each new binding.
            timer?.Dispose();

            // Reset to the free colour first, so a state from the previous binding doesn't carry
            // over to the new item.
            gradientView.GradientColors = new[] { Color.FromHex(CmpColore.CellaLibera),
                Color.FromHex(CmpColore.CellaLibera) };
            
            if (item != null)
            {
                // Slots that can't be booked and hidden slots get the same colour.
                if (item.NonPrenotabile)
                {
                    gradientView.GradientColors = new[] { Color.FromHex(CmpColore.CellaNonPrenotabile), Color.FromHex(CmpColore.CellaNonPrenotabile) };
                }
                else if (item.Nascosto)
                {
                    gradientView.GradientColors = new[] { Color.FromHex(CmpColore.CellaNonPrenotabile), Color.FromHex(CmpColore.CellaNonPrenotabile) };
                }

                // Each binding with a promo starts a 500 ms timer toggling the badge.
                if (item.Pm != null)
                {
                    PromoContent.IsVisible = true;
                    gradientView.ViewHeight = 45;

                    // Each tick shows the badge if it is hidden and hides it if it is shown, so it
                    // blinks once a second: 500 ms on, 500 ms off.
                    timer = new System.Timers.Timer
                    {
                        Interval = 500
                    };
                    timer.Elapsed += TimerCheck;
                    timer.Start();
                }
                else
                {
                    PromoContent.IsVisible = false;
                    gradientView.ViewHeight = 45;
                }
            }

            gradientView.ViewWidth = 78;

            gradientView.WidthRequest = 80;
            // The height follows ViewHeight, which is 45 in both promo branches; with a null item,
            // ViewHeight keeps its earlier value.
            gradientView.HeightRequest = gradientView.ViewHeight;

            if (Device.RuntimePlatform == "iOS")
            {
                gradientView.CornerRadius = 20;
            }
            else
            {
                gradientView.CornerRadius = 20;
            }
        }

        private void TimerCheck(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so the visibility change is posted to the
            // UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (PromoContent.IsVisible)
                {
                    PromoContent.IsVisible = false;
                }
                else
                {
                    PromoContent.IsVisible = true;
                }
            });
        }
        private async void OrarioStackLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // Two 30 ms fades give about 60 ms of tap feedback before any popup opens.
                await this.gradientView.FadeTo(0.5, 30);
                await this.gradientView.FadeTo(1, 30);

                 
                // The Demo profile can't book; it is offered account creation instead, and the
                // method returns whatever the user picks.
                if (App.dataStore.ProfiloSelezionato.Username == "Demo")
                {
                    var richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione,
                           CmpLingua.Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account,
                             CmpLingua.CREA, CmpLingua.ANNULLA, "");

                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    // Waits until the popup closes, so Result holds the user's choice.
                    await richiesta.PopupClosedTask;

                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        App.mainTabbedPage.SwitchToTabAccount();
                        // After switching to the Account tab, opens that page's new-account form,
                        // passing 0.
                        App.mainTabbedPage.elencoAccountPage.ApriNuovoAccount(0);
                    }

                    return;
                }
                var element = (StackLayout)sender;
                // Expects the tap recognizer to be the first recognizer on the tapped StackLayout,
                // with the slot item as its CommandParameter.
                var tapGestureRecognizer = (TapGestureRecognizer)element.GestureRecognizers[0];
                var tappedItem = (CmpPrenotazioni)tapGestureRecognizer.CommandParameter;

                if (tappedItem.NonPrenotabile || tappedItem.Nascosto)
                {
                    // The warning names the service currently selected, so the user can pick a
                    // shorter one.
                    await PopupNavigation.Instance.PushAsync(new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.In_questo_orario_non_ce_tempo_sufficiente_per_effettuare
                                + "\r\n\r\n" + MyConvert.ConvertiServizio(App.update.ServizioSelezionato) + "\r\n\r\n" + CmpLingua.prova_a_selezionare_un_altro_servizio, true), true);
                    return;
                }

               // An expired licence opens a different booking popup than the manual one.
               if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                {
                    await PopupNavigation.Instance.PushAsync(new PrenotazioneExpiredTimePage(tappedItem, ServizioUnico), true);
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new PrenotazioneManualePage(tappedItem, ServizioUnico), true);
                }
            }
            catch (Exception ex)
            {
                // Any error, including a failed cast above, is only written to the console, and
                // the tap does nothing else.
                Console.WriteLine("Errore OrarioLabel_Click" + ex.Message);
            }
        }
    }
}
