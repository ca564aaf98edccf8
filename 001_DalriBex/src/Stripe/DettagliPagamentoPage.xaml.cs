/*
 * Fills a popup's labels with one Stripe charge from a payments list row, then fetches that
 * charge's balance transaction from Stripe to show the fee and net amount. All of this runs in one
 * try whose catch ignores any exception, so labels after a failing step are not filled. The close
 * button pops the popup.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Stripe;


namespace DalriBex.Stripe
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DettagliPagamentoPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		/// <summary>
		/// Shows the Stripe charge of a row of ElencoPagamentiPage. Fee and net come from the
		/// charge's balance transaction; if it cannot be read they stay empty.
		/// </summary>
		public DettagliPagamentoPage(ElencoPagamentiPage.CmpPagamenti pagamento)
		{
			InitializeComponent();
			// Tapping outside the frame does not close the popup, so the close button is the only
			// way out.
			CloseWhenBackgroundIsClicked = false;
			FrameContainer.BackgroundColor = App.BackgroundColorGet();

			try
			{
				Charge charge = pagamento.Charge;
				string valuta = charge.Currency.ToUpper() + " ";

				// Amounts are in the currency's smallest unit and are divided by 100: currency
				// "eur" with Amount 1234 shows "EUR 12.34". The row's Esito is shown in place of
				// the charge status when it is not null.
				PaymentLabel.Text = valuta + String.Format("{0:0.00}", charge.Amount / 100.0) + "  " + (pagamento.Esito ?? charge.Status);
				LastUpdateLabel.Text = pagamento.Dt.ToString("dd/MM/yy HH:mm");
				CustomerLabel.Text = pagamento.Account;
				RiskEvaluetionLabel.Text = charge.Outcome == null ? "" : charge.Outcome.RiskLevel;
				StatementDescriptorLabel.Text = charge.CalculatedStatementDescriptor ?? charge.StatementDescriptor;
				AmountLabel.Text = valuta + String.Format("{0:0.00}", charge.Amount / 100.0);
				StatusLabel.Text = charge.Status;
				DescriptionLabel.Text = charge.Description;
				PaymentMethodIDLabel.Text = charge.PaymentMethod;

				if (charge.PaymentMethodDetails != null)
				{
					PaymentMethodTypeLabel.Text = charge.PaymentMethodDetails.Type;
					ChargePaymentMethodDetailsCard card = charge.PaymentMethodDetails.Card;
					if (card != null)
					{
						PaymentMethodLabel.Text = card.Brand + " **** " + card.Last4;
						PaymentMethodNumberLabel.Text = "**** **** **** " + card.Last4;
						PaymentMethodFingerprintLabel.Text = card.Fingerprint;
						// A month of 3 is padded to "03" before the year.
						PaymentMethodExpiresLabel.Text = card.ExpMonth.ToString("00") + "/" + card.ExpYear;
						PaymentMethodIssuerLabel.Text = card.Issuer ?? card.Country;
					}
				}

				// The lookup runs on the connected account in App.StripeAccountId rather than the
				// platform account.
				RequestOptions requestOptions = new RequestOptions() { StripeAccount = App.StripeAccountId };
				BalanceTransaction transazione = new BalanceTransactionService().Get(charge.BalanceTransactionId, null, requestOptions);
				FeeLabel.Text = valuta + String.Format("{0:0.00}", transazione.Fee / 100.0);
				NetLabel.Text = valuta + String.Format("{0:0.00}", transazione.Net / 100.0);
			}
			catch (Exception)
			{
			}
		}

		async void EsciButton_Clicked(System.Object sender, System.EventArgs e)
		{
			await Navigation.PopPopupAsync();
		}
	}
}
