/*
 * Drives a menu page. Each time it appears, it waits briefly for app initialization and then, on
 * the UI thread, sets badges and shows or hides sections. These decisions come from global App
 * state and locally stored values: voucher count, notification count, license expiry, in-app
 * payment methods and the invite-a-friend feature. Each tap or click handler opens one
 * destination: a pushed navigation page, a popup, the share sheet, a maps app or another tab. The
 * handlers swallow exceptions, so a failure leaves the page as it was instead of crashing the app.
 */
using DalriBex.Interface;
using DalriBex.Stripe;
using DalriBex.View;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuAltroPage : ContentPage
	{
        /// <summary>
        /// A single NotifichePage instance is created with the page and reused by every
        /// ApriNotifiche call, so VerificaLink is called on the same object that was just pushed.
        /// </summary>
        public NotifichePage notifiche = new NotifichePage();
		public MenuAltroPage ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Runs on every appearance, so returning from a pushed page or a popup refreshes the
        /// badges and section visibility.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The wait and UI work are started off the UI thread so OnAppearing returns at once.
            // If App.InitEseguito is still false, it is polled up to 10 times at 100 ms, about one
            // second in all. The code then continues whether or not it became true.
            Task.Run(async () =>
            {
                if (App.InitEseguito == false)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        await Task.Delay(100);
                        if (App.InitEseguito == true)
                            break;
                    }
                }

                // All control changes are marshalled back to the main thread, since Xamarin.Forms
                // views must be changed there. Each section has its own try/catch, so an exception
                // in one leaves that section as it was but does not skip the later ones.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        //Visibilita dei componenti abilitati o non abilitati

                        if (App.update.CmpServizi.NumeroBuoni > 0)
                        {
                            BuoniBadgeFrame.IsVisible = true;
                            // The badge shows the count followed by a plus sign, e.g. NumeroBuoni
                            // 3 gives "3+". A count of zero or less hides the badge.
                            BuoniBadgeLabel.Text = App.update.CmpServizi.NumeroBuoni.ToString() + "+";
                        }
                        else
                        {
                            BuoniBadgeFrame.IsVisible = false;
                        }
                    }
                    catch (Exception){ }

                    try
                    {
                        // The locally stored NotificheCount, which defaults to "0", is compared
                        // with the count in App.update. Any difference, higher or lower, shows the
                        // badge with the fixed text "1+": stored 5 against 7, or against 2, both
                        // show "1+". Equal counts hide the badge, and a non-numeric stored value
                        // throws, leaving the badge unchanged.
                        int NotificheCount = Convert.ToInt32(DalriBex.Data.DataStore.ValoreGet("NotificheCount", "0"));
                        if (NotificheCount != App.update.CmpServizi.NotificheCount)
                        {
                            NotificheBadgeFrame.IsVisible = true;
                            NotificheBadgeLabel.Text = "1+";
                        }
                        else
                        {
                            NotificheBadgeFrame.IsVisible = false;
                        }
                    }
                    catch (Exception){ }


                    try
                    {
                        //Visibilita Pagamenti
                        string primovoltabadge = DalriBex.Data.DataStore.ValoreGet("PrimoVoltaPagametriBadge", "");
                        // Only the exact stored value "0" hides the Parametri badge; an empty or
                        // missing value leaves its visibility as InitializeComponent sets it.
                        if (primovoltabadge == "0")
                        {
                            PagametriBadgeFrame.IsVisible = false;
                        }


                        //Visibilita se scaduta   Non Puo vedere notifiche e buoni
                        if (App.TipoLicenza == TipoLicenza_.ExpiredTime)
                        {
                            // With an expired license, the vouchers and notifications entries and
                            // both their badges are hidden. This block runs after the two badge
                            // blocks above, so it overrides whatever they set.
                            BuoniAbsoluteLayout.IsVisible = false;
                            NotificheAbsoluteLayout.IsVisible = false;
                            BuoniBadgeFrame.IsVisible = false;
                            NotificheBadgeFrame.IsVisible = false;

                        }

                    }
                    catch (Exception)
                    {
                    }


                    // Both payment entries start hidden. They are shown only when PagamentiInApp
                    // is true and at least one entry of App.MetodoPag is neither Nessuno nor
                    // Contanti1. A list holding only Nessuno and Contanti1 keeps them hidden, and
                    // the loop stops at the first qualifying method.
                    try
                    {
                        //Sceglie i metodi di pagamento
                        ImpostaPagamentiAbsoluteLayout.IsVisible = false;
                        ElencoPagamentiAbsoluteLayout.IsVisible = false;
                        if (App.PagamentiInApp == true)
                        {
                            for (int i = 0; i < App.MetodoPag.Count(); i++)
                            {
                                if (App.MetodoPag[i] != MetodoPagamento_.Nessuno && App.MetodoPag[i] != MetodoPagamento_.Contanti1)
                                {
                                    ImpostaPagamentiAbsoluteLayout.IsVisible = true;
                                    ElencoPagamentiAbsoluteLayout.IsVisible = true;
                                    break;
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // The label is cleared first so no earlier code stays visible. When the
                        // feature is on, the label is filled only for a positive
                        // App.MioCodiceAmico, so a code of 0 leaves it empty until
                        // TapGestureRecognizer_Tapped creates one.
                        CodiceAmicoLabel.Text = "";
                        if (App.PresentaAmiciAbilitata == true)
                        {
                            PresentaUnAmicoStackLayout.IsVisible = true;
                            ElencoAmiciPresentatiAbsoluteLayout.IsVisible = true;
                            if (App.MioCodiceAmico > 0)
                                CodiceAmicoLabel.Text = App.MioCodiceAmico.ToString();
                        }
                        else
                        {
                            PresentaUnAmicoStackLayout.IsVisible = false;
                            ElencoAmiciPresentatiAbsoluteLayout.IsVisible = false;
                        }


                    }
                    catch (Exception)
                    {

                    }


                });

            });

        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }

        //****** Eventi Bottoni ********


        private async void BuoniScontoButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The sender is cast to Frame and faded to half opacity and back, 30 ms each way,
                // as press feedback before navigating. If the sender is not a Frame, bt is null,
                // the fade throws and the catch skips ApriBuono.
                var bt = sender as Frame;
                await bt.FadeTo(0.5, 30);
                await bt.FadeTo(1, 30);

                ApriBuono();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Being public, it can be called from outside the page as well as from
        /// BuoniScontoButton_Clicked. It wraps BuoniScontoPage in its own NavigationPage with black
        /// bar text and pushes it with animation.
        /// </summary>
        public async void ApriBuono()
        {
            try
            {
                BuoniScontoPage buoniscontopage = new BuoniScontoPage();
                var pagina = new NavigationPage(buoniscontopage) { BarTextColor = Color.Black };
                await Navigation.PushAsync(pagina, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Pushes the shared notifiche page and, only after the push completes, passes Messaggio to
        /// its VerificaLink. The notifications button passes an empty string.
        /// </summary>
        public async void ApriNotifiche(string Messaggio)
		{
			try
			{
                var pagina = new NavigationPage(notifiche) { BarTextColor = Color.Black };
                await Navigation.PushAsync(pagina, true);

                notifiche.VerificaLink(Messaggio);
            }
            catch (Exception)
			{
			}
        }

		/// <summary>
		/// Opens RecensioniPage as a popup rather than a pushed page, passing the five strings
		/// through unchanged.
		/// </summary>
		public async void ApriRecensioni(string NomeBuono, string Descrizione, string Privata, string Prefisso, string Username)
		{
            try
            {
                RecensioniPage recensionipage = new RecensioniPage(NomeBuono, Descrizione, Privata, Prefisso, Username);
                await PopupNavigation.Instance.PushAsync(recensionipage, true);
            }
            catch (Exception)
            {
            }
        }

		private async void NotificheButton_Clicked(object sender, EventArgs e)
		{
			try
			{
                var bt = sender as Frame;
                await bt.FadeTo(0.5, 30);
                await bt.FadeTo(1, 30);

                ApriNotifiche("");
            }
            catch (Exception)
			{
			}

        }

		private async void ParametriButton_Clicked(object sender, EventArgs e)
		{
			try
			{
                var bt = sender as Frame;
                await bt.FadeTo(0.5, 30);
                await bt.FadeTo(1, 30);

                ParametriPage parametripage = new ParametriPage();
                var pagina = new NavigationPage(parametripage) { BarTextColor = Color.Black };
                await Navigation.PushAsync(pagina, true);
            }
            catch (Exception)
			{
			}

        }

		private async void ContattiButton_Clicked(object sender, EventArgs e)
		{
			try
			{
                // Unlike the other buttons, no fade feedback is played; SocialPage opens straight
                // away as a popup.
                SocialPage socialpage = new SocialPage();
                await PopupNavigation.Instance.PushAsync(socialpage, true);
            }
            catch (Exception)
			{
			}

        }

		private async void CondividiButton_Clicked(object sender, EventArgs e)
		{
			try
			{
                // The share text is chosen by the running app's package name. Each listed package
                // gets a download-and-book line (localized for most), a blank line ("\r\n\r\n")
                // and its own link. An unlisted package leaves mytext empty, and the share sheet
                // still opens with that empty text.
                string mytext = "";

                string packagename = DependencyService.Get<IAppVersionAndBuild>().GetPackageName();
                if (packagename == "com.zenrevio.barbier")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_DalriBex + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/DalriBex.php";
                }
                else if (packagename == "com.zenrevio.dalribex")
                {
                    mytext = "Scarica e prenota da Salone Esempio !" + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/Barbiere.php";
                }
                else if (packagename == "com.zenrevio.servicetime")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_BookApp + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/BookApp.php";
                }
                else if (packagename == "com.zenrevio.carwashapp")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_CarWashApp + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/CarWashApp.php";
                }
                else if (packagename == "com.zenrevio.fisioapp")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_FisioTime + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/FisioTime.php";
                }
                else if (packagename == "com.zenrevio.fitnesstime")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_FitnessTime + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/FitnessTime.php";
                }
                else if (packagename == "com.zenrevio.beautyapp")
                {
                    mytext = CmpLingua.Scarica_e_prenota_con_TimeBeauty + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/TimeBeauty.php";
                }

                else if (packagename == "com.velmetorfields.paddle")
                {
                    mytext = CmpLingua.Scarica_e_prenota + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/VelmetorFields.php";
                }

                else if (packagename == "com.zenrolin.barbers")
                {
                    mytext = CmpLingua.Scarica_e_prenota + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/zenrolinbarbers.php";
                }
                else if (packagename == "com.barberia.tellerex")
                {
                    mytext = CmpLingua.Scarica_e_prenota + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/barberiatellerex.php";
                }
                else if (packagename == "com.lorratro.barbers")
                {
                    mytext = CmpLingua.Scarica_e_prenota + "\r\n\r\n";
                    mytext += "https://www.vendor-app.example/qr/lorratro.php";
                }

                // Opens the platform share sheet with the chosen text and an empty title.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = mytext,
                    Title = ""
                });
            }
            catch (Exception)
			{
			}

        }

		//****************** Eventi Recognizer

		private async void LinguaRecognizer_Tapped(object sender, EventArgs e)
		{
			try
			{
                // App.LinguSet runs only after PopupClosedTask completes, so the language is
                // applied once LinguaPage has closed rather than while it is still open.
                LinguaPage popuppage = new LinguaPage();
                await PopupNavigation.Instance.PushAsync(popuppage, true);
                await popuppage.PopupClosedTask;

                App.LinguSet();
            }
            catch (Exception)
			{
			}
        }
		private void RichiesteCoda_Tapped(object sender, EventArgs e)
		{
			try
			{
                // Switches the main tabbed page to its requests tab instead of pushing a new page.
                App.mainTabbedPage.SwitchToTabRichieste();
            }
            catch (Exception)
			{
			}

        }

		private async void GoogleMapsButton_Tapped(object sender, EventArgs e)
		{
            try
            {
                var dr = new DataReader();
                bool PosizioneOk = false;
                // The stored position is read as JSON through DataReader.PosizioneGet. Only a null
                // deserialization result counts as missing and shows the position-error popup.
                CmpPosizione cmpposizione = JsonConvert.DeserializeObject<CmpPosizione>(dr.PosizioneGet());
                if (cmpposizione != null)
                    PosizioneOk = true;

                if (PosizioneOk == true )
				{
					// Coordinates are used when both strings are non-empty. Commas become dots, so
					// a value stored as "45,123" is written as "45.123". On iOS a directions URL
					// to the point is opened; on Android a geo: URI is opened with the same point
					// as its query. Other platforms open nothing.
					if (cmpposizione.Latitudine.Length > 0 && cmpposizione.Longitudine.Length > 0)
					{
						if (Device.RuntimePlatform == "iOS")
						{
							await Launcher.OpenAsync("http://maps.apple.com/?daddr=" + cmpposizione.Latitudine.Replace(",", ".") + "," + cmpposizione.Longitudine.Replace(",", "."));
						}
						else if (Device.RuntimePlatform == "Android")
							await Launcher.OpenAsync("geo:" + cmpposizione.Latitudine.Replace(",", ".") + "," + cmpposizione.Longitudine.Replace(",", ".") + "?q=" + cmpposizione.Latitudine.Replace(",", ".") + "," + cmpposizione.Longitudine.Replace(",", "."));
					}
					else
					{
						// Without both coordinates, the stored address text is appended as stored
						// as a search query.
						if (Device.RuntimePlatform == "iOS")
						{
							await Launcher.OpenAsync("http://maps.apple.com/?q=" + cmpposizione.Indirizzo);
                        }
                        else if (Device.RuntimePlatform == "Android")
							await Launcher.OpenAsync("geo:0,0?q=" + cmpposizione.Indirizzo);

					}
				}

				else
				{
					AvvisoPopupPage request = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore_nella_posizione, true);
					await PopupNavigation.Instance.PushAsync(request, true);
				}
			}
			catch (Exception)
			{
			}


        }

		private async void ImpostaPagamenti_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The apology naming the selected shop's Negozio is shown only when entries 0
				// through 6 of App.MetodoPag are all Contanti1. Any other combination of those
				// seven opens ImpostaPagamentiPage as a popup.
				if (App.MetodoPag[0] == MetodoPagamento_.Contanti1 && App.MetodoPag[1] == MetodoPagamento_.Contanti1 && App.MetodoPag[2] == MetodoPagamento_.Contanti1 && App.MetodoPag[3] == MetodoPagamento_.Contanti1
					&& App.MetodoPag[4] == MetodoPagamento_.Contanti1 && App.MetodoPag[5] == MetodoPagamento_.Contanti1 && App.MetodoPag[6] == MetodoPagamento_.Contanti1)
				{
					AvvisoPopupPage request = new AvvisoPopupPage(CmpLingua.Mi_spiace,
														App.dataStore.ProfiloSelezionato.Negozio + " " + CmpLingua.Non_ha_attivato_il_pagamento_con_lapp, true);
					await PopupNavigation.Instance.PushAsync(request, true);
				}
				else
				{
                    ImpostaPagamentiPage impostapagamenti = new ImpostaPagamentiPage();
                    await PopupNavigation.Instance.PushAsync(impostapagamenti, true);
                }
            }
            catch (Exception)
			{
			}
		}

		private async void ElencoPagamenti_Tapped(object sender, EventArgs e)
		{
			try
			{
				// The same seven-entry check as ImpostaPagamenti_Tapped. When every entry is
				// Contanti1, the apology is shown and the method returns before the Stripe checks.
				if (App.MetodoPag[0] == MetodoPagamento_.Contanti1 && App.MetodoPag[1] == MetodoPagamento_.Contanti1 && App.MetodoPag[2] == MetodoPagamento_.Contanti1 && App.MetodoPag[3] == MetodoPagamento_.Contanti1
					&& App.MetodoPag[4] == MetodoPagamento_.Contanti1 && App.MetodoPag[5] == MetodoPagamento_.Contanti1 && App.MetodoPag[6] == MetodoPagamento_.Contanti1)
				{
					AvvisoPopupPage request = new AvvisoPopupPage(CmpLingua.Mi_spiace,
														App.dataStore.ProfiloSelezionato.Negozio + " " + CmpLingua.Non_ha_attivato_il_pagamento_con_lapp, true);
					await PopupNavigation.Instance.PushAsync(request, true);
					return;
				}

                // Once the seven-entry check passes, a non-empty StripeClienteId opens the payment
                // list. Otherwise a non-empty StripeAccountId leads to a confirmation prompt. With
                // both identifiers empty, the same apology is shown.
                if (App.StripeClienteId.Length > 0)
				{
                    ElencoPagamentiPage elencopagamenti = new ElencoPagamentiPage();
                    await PopupNavigation.Instance.PushAsync(elencopagamenti, true);
                }
                else if (App.StripeAccountId.Length > 0)
                {
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione,
                                            CmpLingua.Non_hai_ancora_impostato_il_tuo_metodo_di_pagamento_vuoi_impostarlo_ora,
                                            CmpLingua.SI, "", CmpLingua.ANNULLA,
                                            false, true, false, Keyboard.Default);
                    await PopupNavigation.Instance.PushAsync(richiesta, true);
                    // Result is read only after PopupClosedTask completes, so the user's answer is
                    // known. Only SI opens ImpostaPagamentiPage; any other result opens nothing.
                    await richiesta.PopupClosedTask;
                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        ImpostaPagamentiPage impostapagamenti = new ImpostaPagamentiPage();
                        await PopupNavigation.Instance.PushAsync(impostapagamenti, true);
                    }
                }
                else
				{
					AvvisoPopupPage request = new AvvisoPopupPage(CmpLingua.Mi_spiace,
													App.dataStore.ProfiloSelezionato.Negozio + " " + CmpLingua.Non_ha_attivato_il_pagamento_con_lapp, true);
					await PopupNavigation.Instance.PushAsync(request, true);
				}
			}
			catch (Exception)
			{
			}

		}


		private async void ElencoAmiciPresentatiButton(object sender, EventArgs e)
		{
			try
			{
				// Same Frame fade feedback as the other buttons, played before AmiciPage opens as
				// a popup.
				var bt = sender as Frame;
				await bt.FadeTo(0.5, 30);
				await bt.FadeTo(1, 30);

				AmiciPage page = new AmiciPage();
				await PopupNavigation.Instance.PushAsync(page, true);
                await page.PopupClosedTask;
                // The code is read again after the popup closes because AmiciPage may have changed
                // App.MioCodiceAmico; as on loading, a code of 0 shows nothing.
                if (App.MioCodiceAmico > 0)
                    CodiceAmicoLabel.Text = App.MioCodiceAmico.ToString();
            }
            catch (Exception)
			{
			}
		}

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			try
			{
				var dr = new DataReader();

				// A code is requested from DataReader.CreaCodiceAmico only while
				// App.MioCodiceAmico is 0. Later taps reuse the stored code and go straight to the
				// conditions.
				if (App.MioCodiceAmico == 0)
				{
					string res= dr.CreaCodiceAmico();
					// A reply starting with "ER" is treated as an error. It is shown in full after
					// the localized error word, and the method returns without showing the
					// conditions.
					if (res.StartsWith("ER"))
					{
						AvvisoPopupPage request1 = new AvvisoPopupPage(CmpLingua.Attenzione, CmpLingua.Errore + " " + res, false);
						await PopupNavigation.Instance.PushAsync(request1, true);
						return;
					}


					// Any other reply is parsed as the integer code, stored in App and shown in
					// the label. A non-numeric reply throws in Convert.ToInt32, and the catch
					// leaves the code at 0.
					App.MioCodiceAmico =Convert.ToInt32(res);
                    CodiceAmicoLabel.Text = App.MioCodiceAmico.ToString();
                }

                // The conditions text is fetched through DataReader and shown in a popup, whether
                // the code was just created or already existed.
                string testo = dr.PresentaAmiciCondizioniGet();
                AvvisoPopupPage request = new AvvisoPopupPage(CmpLingua.Presenta_un_amico, testo, true);
				await PopupNavigation.Instance.PushAsync(request, true);
            }
            catch (Exception)
			{
			}

		}
    }
}
