/*
 * Shows the selected profile's notifications as a list in which each message is split into plain
 * text labels and tappable "Link" frames that open in the system browser. Each time the page
 * appears, NotificheGet reads the stored cut-off value and asks DataReader for that profile's
 * notifications from that point. It deserializes the JSON into ElencoNotifiche, builds one
 * ContentView per notification, binds the list, clears the tab badge and stores a count.
 * Elimina_Clicked, after a confirmation popup, stores the current time as the new cut-off and
 * hides the list, so the next load starts from that moment. Tapping a review notification hands
 * its Extra fields to the menu page.
 */
using DalriBex.Data;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotifichePage : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        #region Proririetà
        /// <summary>
        /// Backing list starts empty, so the property is not null before the first load; the
        /// deserializer can still assign null later.
        /// </summary>
        private List<CmpNotifica> _elencoNotifiche = new List<CmpNotifica>();
        /// <summary>
        /// Assigning a new list raises PropertyChanged, so bindings on this page refresh; changes
        /// inside the existing list raise nothing.
        /// </summary>
        public List<CmpNotifica> ElencoNotifiche
        {
            get { return _elencoNotifiche; }
            set
            {
                _elencoNotifiche = value;
                RaisePropertyChanged("ElencoNotifiche");
            }
        }

        #endregion

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call skips raising when nothing has subscribed.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public NotifichePage()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against
            // ElencoNotifiche and the other members here.
            BindingContext = this;           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloads on every appearance, so returning to the page picks up new notifications and
            // any change to the stored cut-off.
            NotificheGet();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


        /// <summary>
        /// Cerca nel messaggio il primo link HTTP (se c'è) e lo apre nel browser
        /// </summary>
        public async void VerificaLink(string Messaggio)
        {
            int startIndex;
            int StatLenght;
            int endIndex;
            int EndLenght;
            int MessaggioLenght;
            string DaStampare;
            try
            {
                // Uppercasing is used only for searching, so the URL passed to the browser keeps
                // its original case; a null message throws and is swallowed by the catch.
                if (Messaggio.ToUpper().Contains("HTTP"))
                {
                    Messaggio = Messaggio.Replace("\r", " ");
                    Messaggio = Messaggio.Replace("\n", " ");
                    //Cerca la zona di testo che ha un link (cerca il primo link)
                    startIndex = Messaggio.ToUpper().IndexOf("HTTP");
                    endIndex = Messaggio.ToUpper().IndexOf(" ", startIndex);
                    if (endIndex == -1) { endIndex = Messaggio.ToUpper().IndexOf("\r", startIndex); }
                    if (endIndex == -1) { endIndex = Messaggio.Length; }

                    StatLenght = 0;
                    if (startIndex > 0)
                    {
                        StatLenght = startIndex;
                        DaStampare = Messaggio.Substring(0, StatLenght);
                    }
                    EndLenght = endIndex - startIndex;
                    MessaggioLenght = Messaggio.Length;

                    string MessaggioLink = Messaggio.Substring(startIndex, EndLenght);

                    // Only the first link is opened. Being async void, callers cannot await this
                    // method or observe its errors.
                    await Xamarin.Essentials.Browser.OpenAsync(MessaggioLink, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recupera la lista delle notifiche di questo profilo
        /// con data e ora maggiore all'ultimo azzeramento delle notifiche perchè queste prima della data dell'ultimo 
        /// azzeramento sono state cancellate dall'utente stesso
        /// </summary>
        private void NotificheGet()
        {
            try
            {
                // The list is emptied before rebuilding, so if anything below throws it stays
                // empty and the visibility flags keep their previous state.
                NotifichelstView.ItemsSource = null;
                                
                // Cut-off written by Elimina_Clicked in "ddMMyyHHmm" form; the second argument is
                // returned when nothing has been stored yet.
                string DataInizioNotifiche = DataStore.ValoreGet("DataInizioNotifiche", "0101190000");

                DataReader dataReader = new DataReader();
                // The reader returns JSON text for this username and cut-off; a null or empty
                // result leads to the "no notifications" branch.
                ElencoNotifiche = JsonConvert.DeserializeObject<List<CmpNotifica>>(dataReader.NotificheGet(App.dataStore.ProfiloSelezionato.Username, DataInizioNotifiche));    //Recupera la lista delle nptofiche 

                #region Costruisce il messaggio separato tra testo e rapporto

                if ((ElencoNotifiche != null) && (ElencoNotifiche.Count > 0))
                {
                    //Costruisce per di testo da visualizzare dentro la view messaggio di ogni Notifica
                    foreach (CmpNotifica notifica in ElencoNotifiche)
                    {
                        int MessaggioLenght;
                        int startIndex;
                        int StatLenght;
                        int endIndex;
                        int EndLenght;
                        string Messaggio;
                        bool ErroreLink = false;

                        StackLayout Contenuto = new StackLayout
                        {
                            Padding = 0,
                            Margin = 0,
                            Spacing = 0
                        };

                        Messaggio = notifica.Notifica;


                        while (Messaggio.ToUpper().Contains("HTTP"))
                        {
                            try
                            {
                                // Newlines become spaces, so a link followed by a line break ends
                                // there and the break never ends up inside the URL.
                                Messaggio = Messaggio.Replace("\r", " ");
                                Messaggio = Messaggio.Replace("\n", " ");

                                //Cerca la zona di testo che ha un link (cerca il primo link)
                                startIndex = Messaggio.ToUpper().IndexOf("HTTP");
                                endIndex = Messaggio.ToUpper().IndexOf(" ", startIndex);
                                if (endIndex == -1) { endIndex = Messaggio.ToUpper().IndexOf("\r", startIndex); }
                                if (endIndex == -1) { endIndex = Messaggio.Length; }

                                StatLenght = 0;
                                // When the remaining text starts with the link, no empty leading
                                // label is added.
                                if (startIndex > 0)
                                {
                                    StatLenght = startIndex;
                                    string DaStampare = Messaggio.Substring(0, StatLenght);
                                    Contenuto.Children.Add(LabelSet(DaStampare));
                                }

                                EndLenght = endIndex - startIndex;
                                MessaggioLenght = Messaggio.Length;

                                string MessaggioLink = Messaggio.Substring(startIndex, EndLenght);
                                Contenuto.Children.Add(FrameSet(MessaggioLink));

                                // Trim drops the space that ended the link, so the next pass
                                // starts at the following word; the original spacing between parts
                                // is not kept.
                                Messaggio = Messaggio.Substring(endIndex).Trim();
                            }
                            catch (Exception)
                            {
                                // On any error the loop stops; parts already added stay, but the
                                // remaining text is not shown, since the final label is skipped.
                                ErroreLink = true;
                                break;
                            }
                        }


                        // The text after the last link, or the whole message when it has no link,
                        // becomes the last label.
                        if (!ErroreLink)
                        {
                            Contenuto.Children.Add(LabelSet(Messaggio));
                        }


                        ContentView MessaggioContent = new ContentView();
                        MessaggioContent.Content = Contenuto;
                        // The built view is kept on the notification object itself, before the
                        // whole list is bound below.
                        notifica.MessaggioContent = MessaggioContent;
                    }

                    // Binds only after every notification has its content built.
                    NotifichelstView.ItemsSource = ElencoNotifiche;

                    NotificheStackLayout.IsVisible = true;
                    MessaggioNessunaNotifica.IsVisible = false;
                    // The delete button gets its text only when there is something to delete; the
                    // empty branch blanks it.
                    EliminaButton.Text = CmpLingua.Elimina_tutte;
                }
                #region Nessuna notiufica per il tecnico
                else
                {
                   
                    NotificheStackLayout.IsVisible = false;
                    MessaggioNessunaNotifica.IsVisible = true;
                    EliminaButton.Text = "";

                }
                #endregion
                #endregion

                //Ripulisce i Badge
                Plugin.Badge.Abstractions.TabBadge.SetBadgeText(App.mainTabbedPage.menuAltroPage, "");
                // Runs in both branches: stores the current count from App.update.CmpServizi under
                // "NotificheCount" right after the badge is cleared.
                DataStore.ValoreSet("NotificheCount", App.update.CmpServizi.NotificheCount.ToString());

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Costruisce il controllo label con il testo da visualizzare all'interno del messaggio
        /// </summary>
        private Label LabelSet(string messaggio)
        {
            Label LabelValore = new Label();
            try
            {
                LabelValore.Text = messaggio;
                LabelValore.LineBreakMode = LineBreakMode.WordWrap;
                LabelValore.FontSize = 16;
                // Android gets negative vertical padding of 3, which pulls stacked labels closer
                // together; other platforms use zero.
                if (Device.RuntimePlatform == "Android")
                {
                    LabelValore.Padding = new Thickness(0, -3, 0, -3);
                }
                else
                {
                    LabelValore.Padding = new Thickness(0);
                }
                LabelValore.Margin = 0;
            }
            catch (Exception)
            {
            }
            return LabelValore;
        }

        /// <summary>
        /// Costruisce il controllo Frame cliccabile con il testo "Link" che apre il collegamento nel browser
        /// </summary>
        private Frame FrameSet(string messaggio)
        {
            Frame FrameLink = new Frame();
            try
            {
                // Label Link
                Label LabelValore = new Label();
                LabelValore.Text = "Link";
                LabelValore.LineBreakMode = LineBreakMode.WordWrap;
                LabelValore.FontSize = 16;
                LabelValore.Margin = new Thickness(15, 2, 15, 0); 
                LabelValore.TextColor = Color.White;
                LabelValore.VerticalTextAlignment = TextAlignment.Center;
                // The tap is recognised on the label, not the frame. The lambda captures
                // messaggio, so each Frame opens its own URL.
                LabelValore.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(async () =>
                    {
                        try
                        {
                            // Errors while opening, such as a malformed URL, are swallowed.
                            await Xamarin.Essentials.Browser.OpenAsync(messaggio, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                        }
                        catch (Exception)
                        {
                        }
                    })
                });
                

                // Frame del Link
                FrameLink.HorizontalOptions = LayoutOptions.Start;
                FrameLink.Padding = 0;
                FrameLink.HasShadow = false;
                FrameLink.CornerRadius = 10;
                FrameLink.BorderColor = Color.Transparent;
                // The background comes from the hex string in CmpColore.ButtonColor; if parsing
                // throws, the catch returns the frame partly configured.
                FrameLink.BackgroundColor = Color.FromHex(CmpColore.ButtonColor);
                FrameLink.Content = LabelValore;
            }
            catch (Exception)
            {
            }
            return FrameLink;
        }

        private void EsciTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The pop task is not awaited, so this catch only sees exceptions thrown
                // synchronously.
                Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }

        private async void MessaggioNessunaNotifica_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Counts taps on the empty-list message across the app. From the eleventh tap on,
                // every tap sets App.Server and shows the test-mode popup again.
                App.ConversioneIpTEST++;
                if (App.ConversioneIpTEST > 10)
                {
                    App.Server = "203.0.113.10";
                    await PopupNavigation.Instance.PushAsync(new Pages.AvvisoPopupPage(CmpLingua.Attenzione, "Modalità test attivata !", true), true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Apre un popup di conferma, se si il valore della Notifiche.DataInizioNotifiche viene 
        /// sostituito con la data di oggi in modo da cancellare quelle da leggere.
        /// </summary>
        private async void Elimina_Clicked(object sender, EventArgs e)
        {
            try
            {
                Pages.RichiestaConfermaPopupPage dialogPrompt = new Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Vuoi_cancellare_tutte_le_notifiche, CmpLingua.SI, CmpLingua.NO, "", false, true, false, Keyboard.Default);
                await PopupNavigation.Instance.PushAsync(dialogPrompt, true);
                // Waits until the user closes the popup before Result is read.
                await dialogPrompt.PopupClosedTask;
                if (dialogPrompt.Result == Pages._RES_CONFERMA_.SI)
                {
                    // Only the stored cut-off changes here; ElencoNotifiche keeps its items until
                    // the next NotificheGet.
                    DataStore.ValoreSet("DataInizioNotifiche", DateTime.Now.ToString("ddMMyyHHmm"));
                    // UI updates are marshalled to the main thread because this runs after awaited
                    // popup work.
                    Device.BeginInvokeOnMainThread(() => {
                        NotifichelstView.ItemsSource = null;
                        NotificheStackLayout.IsVisible = false;
                        MessaggioNessunaNotifica.IsVisible = true;
                        EliminaButton.Text = "";
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the selection so the row does not stay highlighted and can be tapped again.
        /// </summary>
        private void NotifichelstView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Se la notifica è correlata ad una prenotazione lancia la pagina di richiesta di recensione
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Notifica_Tapped(object sender, EventArgs e)
        {
            try
            {
                var notificaStackLayout = (StackLayout)sender;
                // A 30 ms fade to half opacity and back gives tap feedback before the notification
                // is checked.
                await notificaStackLayout.FadeTo(0.5, 30);
                await notificaStackLayout.FadeTo(1, 30);

                TappedEventArgs te = (TappedEventArgs)e;
                // Parameter carries the gesture recognizer's CommandParameter; a value of another
                // type throws and is caught silently.
                CmpNotifica notifica = (CmpNotifica)te.Parameter;
                // Only a review request opens the review page. Other notifications just flash.
                if ( (notifica != null) && (notifica.CodiceNotifica == (int)CodiceNotifica_.Recensione) )
                {
                    Device.BeginInvokeOnMainThread(() => {
                        // The five Extra fields are passed through unchanged.
                        App.mainTabbedPage.menuAltroPage.ApriRecensioni(notifica.Extra1, notifica.Extra2, notifica.Extra3, notifica.Extra4, notifica.Extra5);
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebinds the same list to make the ListView redraw. Setting null first forces it to treat
        /// the list as a new source, since List raises no change notifications.
        /// </summary>
        public void AggiornaElenco()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() => {
                    NotifichelstView.ItemsSource = null;
                    NotifichelstView.ItemsSource = ElencoNotifiche;
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
