/*
 * Shows a popup with the user's fidelity points, the progress toward the discount threshold and
 * the bookings that earn points. All values are read from shared state on App. The constructor
 * fills the progress bar, labels and booking list once. OnAppearing fills the per-day point labels
 * and creates a new completion source. OnDisappearing completes that source, so code awaiting
 * PopupClosedTask resumes when the popup is gone.
 */
using System;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FidelityPage : PopupPage
    {

        private TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Read this only after OnAppearing has run, because that is where the completion source is
        /// created.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        public FidelityPage()
        {
            InitializeComponent();

            // Tapping outside the frame does not close the popup, so the exit button is the way
            // out.
            CloseWhenBackgroundIsClicked = false;


            FrameContainer.BackgroundColor = App.BackgroundColorGet();

            FidelitySet();

            // Lista delle prenotazioni
            ElencoPrenotazioniFidelitySet();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance gets its own source, so awaiting PopupClosedTask after reopening
            // waits for that opening's close.
            taskCompletionSource = new TaskCompletionSource<bool>();

            try
            {

                // FidelityValGiorno needs at least seven entries (indexes 0 to 6), one per label;
                // a shorter collection throws, and the rethrow below passes the error to the
                // caller.
                PuntiValLabel_1.Text = App.cmpImpFidelity.FidelityValGiorno[1].ToString();
                PuntiValLabel_2.Text = App.cmpImpFidelity.FidelityValGiorno[2].ToString();
                PuntiValLabel_3.Text = App.cmpImpFidelity.FidelityValGiorno[3].ToString();
                PuntiValLabel_4.Text = App.cmpImpFidelity.FidelityValGiorno[4].ToString();
                PuntiValLabel_5.Text = App.cmpImpFidelity.FidelityValGiorno[5].ToString();
                PuntiValLabel_6.Text = App.cmpImpFidelity.FidelityValGiorno[6].ToString();
                PuntiValLabel_0.Text = App.cmpImpFidelity.FidelityValGiorno[0].ToString();

                // Punti valuta
                PuntiValutaLabel.Text = CmpLingua.Punti + " / " + App.Currency;

            }
            catch (Exception)
            {

                throw;
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            taskCompletionSource.SetResult(true);
        }

        private async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        private void FidelitySet()
        {
            // Any exception in this block is swallowed, so the labels after the failing step keep
            // their XAML values.
            try
            {
                // Proggress Bar
                FidelityProgressBar.Progress = App.cmpImpFidelity.FidelityPuntiBase * 100 / App.cmpImpFidelity.FidelitySogliaBase;

                // The operands are integers, so the division truncates: with 30 base points, 15
                // future points and a threshold of 120, Progress is 30*100/120 = 25 and
                // SecondaryProgress is 45*100/120 = 37. A zero threshold throws
                // DivideByZeroException, which the empty catch absorbs.
                FidelityProgressBar.SecondaryProgress = (App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi) * 100 / App.cmpImpFidelity.FidelitySogliaBase;
                
                // Soglia in data
                if (App.cmpImpFidelity.DataPremio.Date > DateTime.Now.Date)
                {
                    // A prize date after today shows the bonus image, the points as "base /
                    // threshold" and the date as weekday plus day/month.
                    FidelityBonusImage.IsVisible = true;
                    FidelityPuntiBaseLabel.Text = App.cmpImpFidelity.FidelityPuntiBase.ToString() + " / " + App.cmpImpFidelity.FidelitySogliaBase.ToString();
                    FidelitySogliaDataBaseLabel.Text = App.cmpImpFidelity.DataPremio.ToString("ddd dd/MM");
                }
                else
                {
                    // Otherwise only the bare base points and threshold are shown.
                    FidelityBonusImage.IsVisible = false;
                    FidelityPuntiBaseLabel.Text = App.cmpImpFidelity.FidelityPuntiBase.ToString();
                    FidelitySogliaDataBaseLabel.Text = App.cmpImpFidelity.FidelitySogliaBase.ToString();
                }

                // Punti futuri
                if (App.cmpImpFidelity.FidelityPuntiFuturi > 0)
                {
                    FidelityPuntiFuturiLabel.Text = App.cmpImpFidelity.FidelityPuntiFuturi.ToString();
                    FidelityPuntiFuturyStackLayout.IsVisible = true;
                }
                else
                {
                    FidelityPuntiFuturyStackLayout.IsVisible = false;
                }

                // Premio
                FidelityPremioLabelLabel.Text = CmpLingua.Sconto + " " + App.cmpImpFidelity.FidelityScontoBase.ToString() + "%";

                // Sottotitolo
                int puntiMancanti = App.cmpImpFidelity.FidelitySogliaBase - (App.cmpImpFidelity.FidelityPuntiBase + App.cmpImpFidelity.FidelityPuntiFuturi);
                // With a threshold of 100, 60 base points and 25 future points, the count is 100 -
                // 85 = 15. It goes negative once the points pass the threshold and is shown as it
                // is.
                FidelityBaseLabel.Text = CmpLingua.Ti_mancano + " " + puntiMancanti + " " + CmpLingua.punti_per_avere_lo_sconto_fidelity;

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// One row of the booking list view, built from a CmpPrenotazioni entry.
        /// </summary>
        public class CmpPrenotazioniFidelity
        {
            public string Orario { get; set; }
            public string Operatore { get; set; }
            public string Servizio { get; set; }
            public int Punti { get; set; }
            public bool PremioVisibile { get; set; }
            public bool PuntiDoppi { get; set; }
        }

        private void ElencoPrenotazioniFidelitySet()
        {
            try
            {

                ObservableCollection<CmpPrenotazioniFidelity> modelPrenotazioni = new ObservableCollection<CmpPrenotazioniFidelity>();

                // Once set, this keeps the prize marker on the first booking that falls on the
                // prize date, even if later bookings share that date.
                bool premio = false;
                foreach(CmpPrenotazioni prenotazione in App.mainTabbedPage.prenotazioniPage.ElencoPrenotazioniEffettuateLocal)
                {
                    CmpPrenotazioniFidelity model = new CmpPrenotazioniFidelity();
                    // Or must be ten digits giving day, month, two-digit year, hours and minutes.
                    // Any other form throws FormatException, and the catch then skips setting
                    // ItemsSource.
                    DateTime dt = DateTime.ParseExact(prenotazione.Or, "ddMMyyHHmm", System.Globalization.CultureInfo.CurrentCulture);

                    model.Orario = dt.ToString("ddd dd/MMM HH:mm");
                    model.Operatore = prenotazione.Pa;
                    // If no service has the booking's ID, FindLast returns null and reading Nome
                    // throws, which abandons the whole list.
                    model.Servizio = App.update.ElencoServiziFoto.FindLast(C => C.ID == prenotazione.Ti).Nome;
                    model.Punti = prenotazione.Pn;

                    // Premio
                    if (!premio)
                    {
                        if (App.cmpImpFidelity.DataPremio.Date == dt.Date)
                        {
                            premio = true;
                            model.PremioVisibile = true;
                        }
                        else
                        {
                            model.PremioVisibile = false;
                        }
                    }
                    else
                    {
                        model.PremioVisibile = false;
                    }

                    // Punti doppi
                    if (prenotazione.Pd.HasValue)
                    {
                        model.PuntiDoppi = true;
                    }
                    modelPrenotazioni.Add(model);
                }

                FidelityPrenotazioniListView.ItemsSource = modelPrenotazioni;

                // Titolo
                if(modelPrenotazioni.Count > 0)
                {
                    // With no bookings, the title keeps its XAML visibility.
                    PrenotazioniLabel.IsVisible = true;
                }

            }
            catch (Exception)
            {

            }
        }
    }
}
