 /*
  * Shows the user's queued (suspended) reservation requests from
  * App.update.ElencoPrenotazioniSospese, or a message when the list is empty, and lets the user
  * delete one after confirming. VerificaLayout rebinds the list and sets which of the list or the
  * message is visible, along with the tab badge. The delete handler calls it after removing an
  * item. OnAppearing shows a "checking" text and starts a five-second timer. The timer's handler
  * swaps that text for the no-requests text, once per appearance.
  */
 using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using DalriBex.Pages;
using DalriBex.Converter;
using FFImageLoading.Forms;
using System.Runtime.CompilerServices;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RichiestePage : ContentPage, System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Stopped inside its own handler, so each start fires it only once.
        /// </summary>
        System.Timers.Timer timer;

        public RichiestePage() {
            InitializeComponent();
            BindingContext = this;
            // Starts in the empty state until VerificaLayout finds items.
            Device.BeginInvokeOnMainThread(() => {
                RichiesteStackLayout.IsVisible = false;
                MessaggioNessunaPrenotazione.IsVisible = true;
            });

            timer = new Timer();
            timer.Interval = 5000;
            timer.Elapsed += timerCheck;

        }
        /// <summary>
        /// System.Timers raises Elapsed on a pool thread, so the label change is sent to the main
        /// thread, and stopping first keeps it from repeating every 5 s.
        /// </summary>
        private void timerCheck(object sender, ElapsedEventArgs e) {
            try {
                timer.Stop();
                Device.BeginInvokeOnMainThread(async () => {
                    MessaggioNessunaPrenotazioneLabel.Text = CmpLingua.Non_ci_sono_richieste_in_coda;
                });
            } catch (Exception) {
            }
        }
        protected override void OnAppearing() {
            base.OnAppearing();
            timer.Start();
            MessaggioNessunaPrenotazioneLabel.Text = CmpLingua.Verifica_richieste + "...";
        }
        protected override void OnDisappearing() {
            base.OnDisappearing();
        }

        public void VerificaLayout() {
            try {

                // All view changes run on the main thread, so callers on other threads are
                // covered.
                Device.BeginInvokeOnMainThread(() => {
                    // Setting null first makes the ListView rebind even when the same collection
                    // instance is assigned again.
                    RichiestelstView.ItemsSource = null;
                    System.Threading.Tasks.Task.Delay(100).Wait();
                    RichiestelstView.ItemsSource = App.update.ElencoPrenotazioniSospese;
                    MessaggioNessunaPrenotazioneLabel.Text = CmpLingua.Non_ci_sono_richieste_in_coda;
                    int totRichiesta = 0;
                    // A null list makes this comparison false, so it goes to the empty branch;
                    // e.g. 3 items gives badge "3+", while 0 or null gives an empty badge and
                    // shows the message.
                    if (App.update.ElencoPrenotazioniSospese?.Count > 0) {
                        RichiesteStackLayout.IsVisible = true;
                        totRichiesta += App.update.ElencoPrenotazioniSospese.Count;
                    } else {
                        RichiesteStackLayout.IsVisible = false;
                    }

                    if (RichiesteStackLayout.IsVisible == false) {
                        MessaggioNessunaPrenotazione.IsVisible = true;
                       Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.richiestePage, "");
                    } else {
                        MessaggioNessunaPrenotazione.IsVisible = false;
                        Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.richiestePage, totRichiesta.ToString() + "+");
                    }

                });
            } catch (Exception) {
            }
        }
        private async void ElimiaRichiestaButton_Clicked(object sender, EventArgs e) {
            try {
                // Expects an Image tapped through a gesture whose parameter is the reservation; a
                // failed cast throws and is swallowed by the catch below.
                Image image = (Image)sender;
                TappedEventArgs er = (TappedEventArgs)e;
                CmpPrenotazioniSospese prenotazione = (CmpPrenotazioniSospese)er.Parameter;
                await image.FadeTo(0.5, 30);
                await image.FadeTo(1, 30);
                ConverterGiornoOr converter = new ConverterGiornoOr();
                // Confirmation text is the delete prompt plus the request's Or value formatted by
                // ConverterGiornoOr.
                RichiestaConfermaPopupPage conferma = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.ELIMINARE_LA_RICHIESTA_DI + "\r\n" + converter.Convert(prenotazione.Or, null, null, null)?.ToString(), CmpLingua.SI, CmpLingua.NO, "", false, true, false);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(conferma);
                await conferma.PopupClosedTask;
                // Any result other than SI leaves the list unchanged.
                if (conferma.Result == _RES_CONFERMA_.SI) {
                    DataReader dataReader = new DataReader();
                    // The local list is changed only when the delete returns exactly "OK", so it
                    // stays in step with the stored data.
                    if (dataReader.PrenotazioneSospesaDelete(prenotazione.No, prenotazione.Or) == "OK") {
                        App.update.ElencoPrenotazioniSospese.Remove(prenotazione);
                        await System.Threading.Tasks.Task.Delay(100);
                        VerificaLayout();
                        // After the last request is removed, wait about 1 s off the UI thread,
                        // then leave this pushed page and switch tabs on the main thread.
                        if (App.update.ElencoPrenotazioniSospese.Count == 0) {
                            await System.Threading.Tasks.Task.Run(() => {
                                System.Threading.Tasks.Task.Delay(1000).Wait();
                                Device.BeginInvokeOnMainThread(() => {
                                    Navigation.PopAsync();
                                    App.mainTabbedPage.SwitchToTabOrari();
                                });
                            });
                        }
                    } else {
                        // On failure the item stays in the list and only an error popup is shown.
                        ConfermaPopupPage avvisoErrore = new ConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.ERRORE_ELIMINAZIONE, "");
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(avvisoErrore);
                        return;
                    }
                }
            } catch (Exception) {
            }

        }
        /// <summary>
        /// Clearing the selection removes the row highlight and lets the same row raise selection
        /// again.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs args) {
            var list = (ListView)sender;
            list.SelectedItem = null;
        }
        /// <summary>
        /// Returns false and raises nothing when the values are equal; otherwise it stores the
        /// value, runs onChanged, then notifies with the caller's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null) {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Because the class lists INotifyPropertyChanged again, the interface maps to this hiding
        /// event, so bindings subscribe here and OnPropertyChanged below raises it.
        /// </summary>
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected new void OnPropertyChanged([CallerMemberName] string propertyName = "") {
            // A local copy keeps the null check and the invoke on the same delegate even if a
            // handler unsubscribes in between.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
