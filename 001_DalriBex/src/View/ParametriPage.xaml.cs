/*
 * Shows two startup options as switches backed by string values in DataStore, and hides a server
 * switch behind repeated taps. The constructor reads each stored value into its switch, and the
 * Toggled handlers write any change back. After more than five taps, a numeric code popup opens.
 * Code 111 or 222 resets App's server, port and init flag, then reruns InitSystem on the schedule
 * page. Each line of work inside a try is wrapped so that exceptions are swallowed silently.
 */
using System;
using DalriBex.Data;
using DalriBex.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParametriPage : ContentPage
    {
        /// <summary>
        /// Counts taps for the hidden code prompt; it starts at zero and is only reset when the
        /// prompt opens.
        /// </summary>
        int Conta;
        public ParametriPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the switches it sets are created there.
            CaricaParametri();
        }

        private void CaricaParametri()
        {
            try
            {
                // Writes "0" to this key each time the page is constructed.
                DataStore.ValoreSet("PrimoVoltaPagametriBadge", "0");

                // Ripristina il valore dello switch di mostra scelta servizio all'avvio
                if (DataStore.ValoreGet("AvvioSceltaServizio", "True") == "True")
                {
                    MostraSceltaServizioAvvioSwitch.IsToggled = true;
                }
                else
                {
                    MostraSceltaServizioAvvioSwitch.IsToggled = false;
                }

                // Ripristina il valore dello switch di mostra le mie prenotazioni all'avvio
                if (DataStore.ValoreGet("AvvioMostraPrenotazioni", "True") == "True")
                {
                    MostraPrenotazioniAvvioSwitch.IsToggled = true;
                }
                else
                {
                    MostraPrenotazioniAvvioSwitch.IsToggled = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void MostraPrenotazioniAvvioSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            // Stores the state as the text "True" or "False", which is what CaricaParametri
            // compares against; a missing key reads as "True".
            if (MostraPrenotazioniAvvioSwitch.IsToggled)
            {
                DataStore.ValoreSet("AvvioMostraPrenotazioni", "True");
            }
            else
            {
                DataStore.ValoreSet("AvvioMostraPrenotazioni", "False");
            }
        }

        private void MostraSceltaServizioAvvioSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            if (MostraSceltaServizioAvvioSwitch.IsToggled)
            {
                DataStore.ValoreSet("AvvioSceltaServizio", "True");
            }
            else
            {
                DataStore.ValoreSet("AvvioSceltaServizio", "False");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                Conta++;
                // The sixth tap is the first to pass this check (Conta 6 > 5), and resetting to
                // zero means another six taps are needed next time.
                if (Conta > 5)
                {
                    Conta = 0;
                    RichiestaConfermaPopupPage richiesta = new RichiestaConfermaPopupPage(CmpLingua.Attenzione, CmpLingua.Codice, CmpLingua.OK, CmpLingua.ANNULLA, "", true, true, false, Keyboard.Numeric);
                    await PopupNavigation.Instance.PushAsync(richiesta);
                    // Waits for the popup to close so that Result and CampoEntryResult hold the
                    // user's answer.
                    await richiesta.PopupClosedTask;

                    if (richiesta.Result == _RES_CONFERMA_.SI)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            string Risposta = richiesta.CampoEntryResult;

                            // Code 111 selects the primary server, hides the test grid and blanks
                            // the saved LastServer/LastPort; any code other than 111 or 222
                            // changes nothing.
                            if (Risposta == "111")
                            {
                                App.Server = "primary-server.example";
                                App.Porta = "2806";
                                App.InitEseguito = false;
                                App.mainTabbedPage.orariPage.InitSystem();
                                App.mainTabbedPage.orariPage.ServerTestGridVisibile(false);
                                DataStore.ValoreSet("LastServer", "");
                                DataStore.ValoreSet("LastPort", "");
                                return;
                            }
                            if (Risposta == "222")
                            {
                                // Code 222 selects the test server and saves it as
                                // LastServer/LastPort, unlike 111, which clears them.
                                App.Server = "test-server.example";
                                App.Porta = "2807";
                                App.InitEseguito = false;
                                App.mainTabbedPage.orariPage.InitSystem();
                                App.mainTabbedPage.orariPage.ServerTestGridVisibile(true);
                                DataStore.ValoreSet("LastServer", App.Server);
                                DataStore.ValoreSet("LastPort", App.Porta);
                                return;
                            }

                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }


    }
}
