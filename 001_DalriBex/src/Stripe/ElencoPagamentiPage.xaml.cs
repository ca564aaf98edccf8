/*
 * Lists the Stripe charges whose metadata Account matches the selected profile's username in a
 * popup page, ten at a time, and loads more as the list scrolls. When the page appears, a
 * background task waits briefly and shows a wait dialog. It then searches charges on the
 * configured connected account and turns each charge whose metadata Ver is "1" into a CmpPagamenti
 * row, adding it to the bound ObservableCollection on the main thread. The search's NextPage
 * cursor and the Caricamento flag are shared with the scroll handler, which reuses the same
 * ChargeSearchOptions with Page set to that cursor. Tapping a row opens a details popup for it.
 */
using Acr.UserDialogs;
using DalriBex.Data;
using DalriBex.Pages;
using Rg.Plugins.Popup.Services;
using Stripe;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Stripe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElencoPagamentiPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The list's internal row scroll axis, read by reflection in the constructor; its Changed
        /// event is what triggers loading further pages.
        /// </summary>
        private ScrollAxisBase scrollRows;
        /// <summary>
        /// Starts true, so the scroll handler cannot start a page load before the first load has
        /// finished and cleared it.
        /// </summary>
        private bool Caricamento = true;
        /// <summary>
        /// One list row built from a Stripe charge: the strings are preformatted for display, and
        /// the bool properties drive which labels and buttons the row template shows.
        /// </summary>
        public class CmpPagamenti
        {
            public Charge Charge { get; set; }
            public string Id { get; set; }
            public string Esito { get; set; }
            public bool RimborsoVisibile { get; set; }
            public Color Colore { get; set; }
            public DateTime Dt { get; set; }
            public string Totale { get; set; }
            public bool RimborsatoVisibile { get; set; }
            public bool RimborsatoLabelVisibile { get; set; }
            public string Rimborsato { get; set; }
            public string Account { get; set; }
            public string Tipo { get; set; }
            public string Sconto { get; set; }
            public string Operatore { get; set; }
            public string Servizio { get; set; }
            public string Orario { get; set; }
            public bool ScontoVisibile { get; set; }
            public string Prezzo { get; set; }
        }
        /// <summary>
        /// Cursor returned by the last search; empty means no further page is known, or the scroll
        /// handler has already taken it.
        /// </summary>
        string NextPage = "";
        /// <summary>
        /// Shared by every load: Query and Limit are rewritten each time, while Page keeps whatever
        /// cursor the scroll handler last set.
        /// </summary>
        ChargeSearchOptions chargeSearchOptions = new ChargeSearchOptions();
        private ObservableCollection<CmpPagamenti> Pagamenti = new ObservableCollection<CmpPagamenti>();

        /// <summary>
        /// Created once and reused: every load pushes this same dialog and closes it again.
        /// </summary>
        DalriBex.Pages.DialogPage dialog = new Pages.DialogPage(CmpLingua.Attendere + "...");
        public ElencoPagamentiPage()
        {
            InitializeComponent();
            BindingContext = this;
            CloseWhenBackgroundIsClicked = false;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
            // The list view's VisualContainer and its ScrollRows are read through reflection by
            // property name; First throws if either property is not found, so the page cannot be
            // constructed.
            var visualContainer = PagamentiList.GetType().GetRuntimeProperties().First(p => p.Name == "VisualContainer").GetValue(PagamentiList) as VisualContainer;
            scrollRows = visualContainer.GetType().GetRuntimeProperties().First(p => p.Name == "ScrollRows").GetValue(visualContainer) as ScrollAxisBase;
            scrollRows.Changed += ScrollRows_Changed;
            // The list is bound to the collection itself, so rows added later by the loads appear
            // without resetting ItemsSource.
            PagamentiList.ItemsSource = Pagamenti;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Task.Run(async () =>
            {
                // After a 500 ms pause off the main thread, the first page is loaded.
                await Task.Delay(500);
                ElencoPagamentiPrimaApertura(false);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// The rows of the list changed (it grew to its end): the next page of charges, if Stripe
        /// returned one, is appended. Caricamento keeps it to one load at a time.
        /// </summary>
        private void ScrollRows_Changed(object sender, ScrollChangedEventArgs e)
        {
            if (Caricamento || string.IsNullOrEmpty(NextPage))
                return;
            Caricamento = true;
            // The cursor moves into the search options and NextPage is cleared, so further Changed
            // events find nothing to load until the next response supplies a new cursor.
            chargeSearchOptions.Page = NextPage;
            NextPage = "";
            Task.Run(() => ElencoPagamentiPrimaApertura(true));
        }

        private async void ElencoPagamentiPrimaApertura(Boolean next_page)
        {
            try
            {

                // Showing the wait dialog runs on the main thread because this method is called
                // from a background task; it is awaited, so ClosePopup below comes after the push.
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
                });

                // Backslashes and double quotes are escaped so the username fits inside the quoted
                // value of the Stripe search query; for example a"b yields
                // metadata['Account']:"a\"b". A null username becomes empty.
                var username = (App.dataStore.ProfiloSelezionato.Username ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
                chargeSearchOptions.Query = "metadata['Account']:\"" + username + "\"";

                chargeSearchOptions.Limit = 10;
                Caricamento = true;

                // Runs the blocking Stripe search on this background thread; Caricamento is
                // cleared only after it returns, which reopens scroll paging.
                InserisciInElenco(chargeSearchOptions);

                Caricamento = false;
            }
            catch (Exception ess)
            {

            }
            try
            {
                // The wait dialog is closed whether or not the load succeeded.
                await dialog.ClosePopup();
            }
            catch (Exception ess)
            {

            }
        }
        /// <summary>
        /// Runs one Stripe charge search against the connected account in App.StripeAccountId and
        /// queues a row for each usable charge.
        /// </summary>
        void InserisciInElenco(ChargeSearchOptions chargeSearchOptions)
        {
            try
            {
                RequestOptions stripeoptions = new RequestOptions() { StripeAccount = App.StripeAccountId };

                StripeSearchResult<Charge> listcharge = new ChargeService().Search(chargeSearchOptions, stripeoptions);
                // With zero results the method returns before NextPage is touched, so it stays
                // empty and scrolling stops loading.
                if (listcharge.Count() == 0)
                    return;
                NextPage = listcharge.NextPage;
                foreach (var mycharge in listcharge.Data)
                {
                    try
                    {
                        // The metadata indexer throws when a key is missing; the inner catch then
                        // skips only that charge and the loop goes on with the next one.
                        if (mycharge.Metadata["Ver"] == "1")
                        {
                            CmpPagamenti cmpPagamenti = new CmpPagamenti();
                            cmpPagamenti.Charge = mycharge;
                            cmpPagamenti.Account = mycharge.Metadata["Account"];
                            cmpPagamenti.Tipo = mycharge.Metadata["Tipo"];
                            // The language setting defaults to Italiano; any other value swaps the
                            // stored type for a localized label, and every type other than "Saldo"
                            // is shown as a deposit.
                            if (Data.DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) != ((int)Lingua_.Italiano).ToString())
                                if (cmpPagamenti.Tipo == "Saldo")
                                    cmpPagamenti.Tipo = CmpLingua.Saldo;
                                else
                                    cmpPagamenti.Tipo = CmpLingua.Acconto;
                            cmpPagamenti.Operatore = mycharge.Metadata["Operatore"];
                            cmpPagamenti.Servizio = mycharge.Metadata["Servizio"];
                            cmpPagamenti.Orario = mycharge.Metadata["Orario"];
                            cmpPagamenti.Sconto = mycharge.Metadata["Sconto"];

                            // The price is the metadata text exactly as stored, after the currency
                            // code, and is not reformatted.
                            cmpPagamenti.Prezzo = mycharge.Currency + " " + mycharge.Metadata["Prezzo"];

                            // The discount row is shown for any value other than "Nessuno".
                            if (cmpPagamenti.Sconto != "Nessuno")
                                cmpPagamenti.ScontoVisibile = true;

                            cmpPagamenti.Id = mycharge.Id;
                            // Stripe's Created time is UTC; it is converted to the device's local
                            // time for display.
                            cmpPagamenti.Dt = TimeZoneInfo.ConvertTimeFromUtc(mycharge.Created, TimeZoneInfo.Local);
                            // Stripe amounts are in the smallest currency unit: AmountCaptured
                            // 1250 with currency eur shows "eur 12.50", with the decimal separator
                            // taken from the current culture.
                            cmpPagamenti.Totale = mycharge.Currency + " " + String.Format("{0:0.00}", (mycharge.AmountCaptured / 100.0));
                            if (mycharge.AmountRefunded > 0)
                            {
                                cmpPagamenti.Rimborsato = CmpLingua.Rimborsato + " " + mycharge.Currency + " " + String.Format("{0:0.00}", (mycharge.AmountRefunded / 100.0));
                                // The separate refund label is shown only on phones; the refunded
                                // flag is set on every idiom.
                                if (Device.Idiom == TargetIdiom.Phone)
                                    cmpPagamenti.RimborsatoLabelVisibile = true;
                                cmpPagamenti.RimborsatoVisibile = true;
                                cmpPagamenti.Esito = CmpLingua.Rimborsato;
                                cmpPagamenti.Colore = Color.FromHex(CmpColore.VerdeChiaroColor);
                                cmpPagamenti.RimborsoVisibile = false;
                            }
                            else
                            {
                                cmpPagamenti.RimborsoVisibile = true;
                            }
                            // Checked after the refund branch, so an uncaptured charge always ends
                            // red with the cancelled text, overriding any refund colour and text
                            // set above.
                            if (!mycharge.Captured)
                            {
                                cmpPagamenti.Colore = Color.FromHex(CmpColore.RossoColor);
                                cmpPagamenti.Rimborsato = CmpLingua.Operazione_annullata;
                                cmpPagamenti.RimborsatoVisibile = true;
                            }
                            // Pagamenti is bound to the list, so this Add runs on the main thread
                            // rather than the loading task.
                            Device.BeginInvokeOnMainThread(() => Pagamenti.Add(cmpPagamenti));
                        }
                    }
                    catch (Exception exx)
                    {

                    }

                }
            }
            catch (Exception exx)
            {

            }
        }

        /// <summary>
        /// Creates and pushes a new wait dialog only when the dialog field is null.
        /// </summary>
        async void MostraDialogAttesa()
        {
            if (dialog == null)
            {
                dialog = new Pages.DialogPage(CmpLingua.Attendere + "...");
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dialog, true);
            }
        }

        async private void EsciButton_Clicked(object sender, EventArgs e)
        {
            // PopAllAsync removes every popup on the stack, including this page.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

        private async void PagamentiList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                if (e.ItemData == null)
                {
                    return;
                }
                // The details page receives the row object itself, including its Charge.
                DettagliPagamentoPage dettagliPagamento = new DettagliPagamentoPage((CmpPagamenti)e.ItemData);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(dettagliPagamento, true);
            }
            catch (Exception es)
            {

            }

        }
    }
}
