/*
 * Shows a popup list of orders taken from a CmpOrdini. Each order's JSON cart is deserialized and
 * its price-times-quantity sum is stored in Totale before the list is bound to the list view.
 * Tapping an order flashes its row, opens an OrdinePage popup and waits for it to close. If that
 * page reports "CANCELLATO", the order is removed from the list. PopupClosedTask lets a caller
 * wait for this page to close; it is recreated in OnAppearing and completed in OnDisappearing.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using DalriBex.Converter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Shop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdiniPage : PopupPage, INotifyPropertyChanged
    {

        /// <summary>
        /// Public auto-property behind ElencoOrdini; assigning it directly raises no
        /// PropertyChanged.
        /// </summary>
        public List<CmpDettagliOrdini> elencoOrdini { get; set; } = new List<CmpDettagliOrdini>();

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Visibility
        public List<CmpDettagliOrdini> ElencoOrdini
        {
            get { return elencoOrdini; }
            set
            {
                elencoOrdini = value;
                RaisePropertyChanged(nameof(ElencoOrdini));
            }
        }

        #endregion

        TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// taskCompletionSource is null until OnAppearing runs, so reading this before the page
        /// appears throws.
        /// </summary>
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }

        public OrdiniPage(CmpOrdini ordini)
        {
            InitializeComponent();

            BindingContext = this;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            CloseWhenBackgroundIsClicked = false;


            ElencoOrdini = ordini.ElencoOrdini;
            CaricaOrdini();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new source on each appearance gives every showing its own close task, so SetResult
            // is never called twice on the same one.
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            taskCompletionSource.SetResult(true);
        }

        #region Code
        async void CloseAllPopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

        void CaricaOrdini()
        {
            try
            {
                foreach (CmpDettagliOrdini o in ElencoOrdini)
                {
                    try
                    {
                        // A parse failure is swallowed, leaving ElencoCarrello as it was, and the
                        // order keeps its existing Totale if ElencoCarrello is null.
                        o.ElencoCarrello = JsonConvert.DeserializeObject<List<CmpCarrelloProdotto>>(o.ElencoOrdiniJsn);
                    }
                    catch (Exception)
                    {

                    }

                    if (o.ElencoCarrello != null)
                    {
                        double totale = 0;

                        foreach (CmpCarrelloProdotto c in o.ElencoCarrello)
                        {
                            // For example, Prezzo 2.5 and Quantità 4 add 10 to the total.
                            totale = totale + (c.Prezzo * c.Quantità);
                        }
                        o.Totale = totale;
                    }
                }
                // Bound only after every total is computed, so rows show the summed values.
                ElencoOrdiniListView.ItemsSource = ElencoOrdini;
            }
            catch (Exception)
            {
                
            }
        }

        async private void Ordine_Tapped(object sender, EventArgs e)
        {
            try
            {
                StackLayout Stack = (StackLayout)sender;

                // Task.Run only schedules the flash on the main thread, so the order page opens
                // without waiting for the 10 ms colour changes to finish.
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(10);
                        Stack.BackgroundColor = Color.FromHex(CmpColore.ButtonColor);
                        await Task.Delay(10);
                        Stack.BackgroundColor = Color.Transparent;
                    });
                });
                
                TappedEventArgs t = (TappedEventArgs)e;
                CmpDettagliOrdini dettagliOrdine = (CmpDettagliOrdini)t.Parameter;

                OrdinePage ordinePage = new OrdinePage(dettagliOrdine);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(ordinePage);
                await ordinePage.PopupClosedTask;

                // Any other result leaves the list unchanged.
                if (ordinePage.RISULTATO == "CANCELLATO")
                {
                    ElencoOrdini.Remove(dettagliOrdine);
                    // Clearing and reassigning ItemsSource forces a refresh, because a List raises
                    // no change notification on Remove.
                    ElencoOrdiniListView.ItemsSource = null;
                    ElencoOrdiniListView.ItemsSource = ElencoOrdini;
                }
            }
            catch (Exception)
            {
                
            }
        }
        #endregion
        #region riallocare
        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            // Pops every open popup, not only this page.
            CloseAllPopup();
        }
        #endregion
    }
}
