/*
 * Shows one order's cart lines in a popup, fills each line's name and first photo from the shop's
 * product list, and totals price times quantity. The order can be deleted from here, or a product
 * opened. OnAppearing creates the completion source that OnDisappearing completes, so
 * PopupClosedTask must be read after the popup has appeared. A successful delete sets RISULTATO to
 * "CANCELLATO" for the caller to read after awaiting the close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.ComponentModel;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace DalriBex.Shop
{
	public partial class OrdinePage : PopupPage, INotifyPropertyChanged
	{
		List<CmpCarrelloProdotto> elencoCarrello;
		public List<CmpCarrelloProdotto> ElencoCarrello
		{
			get
			{
				return elencoCarrello;
			}
			set
			{
				elencoCarrello = value;
				this.OnPropertyChanged("ElencoCarrello");
			}
		}
		TaskCompletionSource<bool> taskCompletionSource;



		protected virtual void RaisePropertyChanged(string propertyName)
		{
			//Avoid null refrences when event fired
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		public event PropertyChangedEventHandler PropertyChanged;

		CmpDettagliOrdini Ordine;
		public OrdinePage(CmpDettagliOrdini ordine)
		{
			InitializeComponent();
			BindingContext = this;
			FrameContainer.BackgroundColor = App.BackgroundColorGet();
			CloseWhenBackgroundIsClicked = false;
			Ordine = ordine;
			ElencoCarrello = ordine.ElencoCarrello;
			CaricaCarrello();
			CalcolaTotale();
			// Delete is offered only while the order is neither Evaso nor Pagato and its Data is
			// within the last hour: placed at 10:00, it shows at 10:45 and is hidden at 11:05.
			if (!ordine.Evaso && !ordine.Pagato && ordine.Data > System.DateTime.Now.AddMinutes(-(60)))
				ElininaButton.IsVisible = true;
			else
				ElininaButton.IsVisible = false;
		}

		private void CaricaCarrello()
		{
			try
			{
				// Each cart line is matched to the first shop product with the same Id; lines with
				// no match keep their own name and photo.
				foreach (CmpCarrelloProdotto Prodotto in ElencoCarrello)
				{
					foreach (CmpProdotto item in App.mainTabbedPage.shopPage.ElencoProdotti)
					{
						if (item.Id == Prodotto.ProdottoId)
						{
							Prodotto.NomeProdotto = item.nome;
							Prodotto.UrlFoto = item.UrlFoto[0];
							break;
						}
					}
				}
				ElencoOrdineListView.ItemsSource = ElencoCarrello;
			}
			catch (Exception ex)
			{
			}
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// A fresh source each time the popup appears, completed once in OnDisappearing.
			taskCompletionSource = new TaskCompletionSource<bool>();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// set result when popup is closed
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

		void CalcolaTotale()
		{
			try
			{
				double Tot = 0;
				foreach (CmpCarrelloProdotto Prodotto in elencoCarrello)
				{
					Tot += Prodotto.Prezzo * Prodotto.Quantità;
				}
				TotaleLabel.Text = CmpLingua.Totale + " " + App.Valuta + String.Format("{0:0.00}", Tot);
			}
			catch (Exception ex)
			{
			}
		}
		public Task PopupClosedTask
		{
			get
			{
				return taskCompletionSource.Task;
			}
		}
		public string RISULTATO = "";
		private async void EliminaButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				var Richiesta = new DalriBex.Pages.RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Eliminare_l_ordine, CmpLingua.SI, "", CmpLingua.ANNULLA);
				await PopupNavigation.Instance.PushAsync(Richiesta);
				await Richiesta.PopupClosedTask;
				// Only a SI answer deletes; any other result leaves the order untouched.
				if (Richiesta.Result == DalriBex.Pages._RES_CONFERMA_.SI)
				{
					DataReader dataReader = new DataReader();
					// Any reply other than "OK" shows an error and keeps this popup open.
					if (dataReader.OrdineDelete(Ordine.id, Ordine.Username) != "OK")
					{
						await PopupNavigation.Instance.PushAsync(new DalriBex.Pages.AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_prego_riprovare));
						return;
					}
					else
						RISULTATO = "CANCELLATO";
					// Waits 200 ms on a worker thread, then closes this popup on the main thread.
					await System.Threading.Tasks.Task.Run(() =>
					{
						System.Threading.Tasks.Task.Delay(200).Wait();
						Device.BeginInvokeOnMainThread(() =>
						{
						ClosePopup();
					});
					});
				}
			}
			catch (Exception ex)
			{
			}
		}

		private async void Prodotto_Tapped(object sender, EventArgs e)
		{
			try
			{
				var t = (TappedEventArgs)e;
				var CarrelloProdotto = (CmpCarrelloProdotto)t.Parameter;
				if (CarrelloProdotto == null)
				{
					return;
				}
				// Nothing opens if the product is no longer in the shop list.
				var ProdottoDaAprire = App.mainTabbedPage.shopPage.ElencoProdotti.FirstOrDefault(x => x.Id == CarrelloProdotto.ProdottoId);
				if (ProdottoDaAprire != null)
				{
					var prodottoPage = new ProdottoPage(ProdottoDaAprire);
					await PopupNavigation.Instance.PushAsync(prodottoPage);
					await prodottoPage.PopupClosedTask;
				}
			}
			catch (Exception ex)
			{
			}
		}
	}
}
