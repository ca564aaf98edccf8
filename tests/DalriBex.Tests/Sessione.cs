/*
 * Drives a simulated phone against a local test server through sign-in scenarios: an account
 * waiting for activation, status texts from the server, the update prompt, opening and service
 * messages, the birth-date question, pushes, switching shop, the hidden server code, language and
 * package variants, and polling across sleep and resume. Each test opens a Telefono in a using
 * block, so Dispose runs even when an assertion fails. Shop data is changed through
 * Server.ImpostaNegozio, then the app is restarted or resumed so that the next sign-in reads the
 * change. AlServizio is the shared last step of a sign-in, and Richieste counts server requests by
 * difference.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalriBex.Tests
{
    // Area 4: the sign-in to the shop's server and what it brings (J17-J24)
    public class Sessione
    {
        /// <summary>
        /// Ends every sign-in the same way: the test takes the first service on the service list
        /// and waits for an operator name, so callers carry on from the operator grid.
        /// </summary>
        static void AlServizio(Telefono t)
        {
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca("Taglio uomo");
            t.Attendi("Marco");
        }

        [Fact]
        public void LuigiWaitsForActivationAndReachesTheGridOnceTheShopActivatesHim()
        {
            using (var t = new Telefono())
            {
                // The luigi account signs in before the shop has activated it, so the app stops on
                // the waiting message rather than on the service list.
                t.Accedi("luigi", "luigi123");
                // the waiting message comes without a call button (the code asks for none)
                string schermo = t.Attendi("will be activated as soon as possible");
                // The waiting screen must offer no call button, checked on the screen text that
                // Attendi returned.
                Assert.DoesNotContain("CALL", schermo);
                // Activation happens on the server while the phone still waits, and AttivaCliente
                // must report success. AlServizio then expects the app to move on without a
                // restart, which depends on the retry loop that the polling test counts.
                Assert.True(t.Server.AttivaCliente("luigi"));
                AlServizio(t);
            }
        }

        [Fact]
        public void AMessageReplyAnUnknownAccountAndAStoppedServerEachShowTheirText()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                AlServizio(t);

                // A Stato value starting with MSG makes the app show the rest of the text. The
                // restart makes the app sign in again and read it.
                t.Server.ImpostaNegozio(n => n.ClienteDi("mario").Stato = "MSGThe salon is closed until Monday");
                t.Riavvia();
                t.Attendi("The salon is closed until Monday");
                t.Tocca("CALL THE BUSINESS");
                // The call button dials the shop's number, which the test reads from the phone's
                // log lines and not from the screen.
                Assert.Contains("[phone] dials 0323 401234", t.Phone.Lines);

                // Removing the customer makes the next sign-in answer with an unknown account,
                // whose screen still has the call button.
                t.Server.ImpostaNegozio(n => n.Clienti.RemoveAll(c => c.Username == "mario"));
                t.Riavvia();
                Assert.Contains("CALL THE BUSINESS", t.Attendi("Account not found!"));

                // With the server stopped the sign-in cannot connect; the longer wait of 30 leaves
                // room for the connection attempt to give up.
                t.Server.Ferma();
                t.Riavvia();
                t.Attendi("Access problems: please check your connection", 30);
            }
        }

        [Fact]
        public void AMinimumVersionAboveTheAppsAsksToUpdateAndYesOpensTheStore()
        {
            using (var t = new Telefono())
            {
                // the app is version 1: the same minimum asks nothing
                t.Server.ImpostaNegozio(n => n.VersioneApp = 1);
                t.Accedi();
                AlServizio(t);
                // A second's wait gives the app time to raise a prompt, and the returned screen
                // must not contain one when the minimum equals the app's version.
                Assert.DoesNotContain("Updated version", t.Do("wait 1"));

                // A minimum one above the app's version makes the next sign-in raise the update
                // prompt.
                t.Server.ImpostaNegozio(n => n.VersioneApp = 2);
                t.Riavvia();
                t.Attendi("Updated version of the app available");
                t.Tocca("YES");
                // The predicate ignores the screen and checks the phone's log for the store page
                // being opened within 10.
                t.AttendiChe(s => t.Phone.Lines.Contains("[phone] opens market://details?id=com.zenrevio.dalribex"), 10);
            }
        }

        [Fact]
        public void TheOpeningMessageWaitsForTheSecondLaunchAndOpensItsLinks()
        {
            using (var t = new Telefono())
            {
                // The opening message is stored as a JSON object with a title, text, logo and
                // gallery. This object form shows the message page with its carousel, unlike the
                // plain string value in the next test.
                t.Server.ImpostaNegozio(n => n.MessaggioApertura = JObject.FromObject(new
                {
                    Titolo = "Summer hours",
                    Messaggio = "From June we open at 8, see https://salonedemo.example/orari\nfor the details",
                    NomeLogo = "logo.png",
                    Gallery = new[] { "estate1.jpg", "estate2.jpg" }
                }));
                t.Accedi();
                AlServizio(t);
                // On the first launch the message is not shown: a second after the grid it is
                // still absent.
                Assert.DoesNotContain("Summer hours", t.Do("wait 1"));

                // Only the second launch shows the message page.
                t.Riavvia();
                string schermo = t.Attendi("Summer hours");
                Assert.Contains("From June we open at 8, see", schermo);
                // Two gallery images give the count 1/2, and the carousel must reach the second
                // image within 6.
                Assert.Contains("carousel 1/2", schermo);
                t.AttendiChe(s => s.Contains("estate2.jpg"), 6);
                // The address inside the message text becomes a link, and the phone's log must
                // show that it is opened.
                t.Tocca("Link");
                t.AttendiChe(s => t.Phone.Lines.Contains("[phone] opens https://salonedemo.example/orari"), 10);
                // tapping the box hides the text and leaves the gallery
                schermo = t.Tocca("logo.png");
                Assert.DoesNotContain("Summer hours", schermo);
                t.Tocca("FORWARD");
                // FORWARD leaves the message page; a second later no carousel is left on the
                // screen.
                Assert.DoesNotContain("carousel", t.Do("wait 1"));
            }
        }

        [Fact]
        public void TheServiceMessageTheStarsNoticeAndTheSignInNoticeShowInTurn()
        {
            using (var t = new Telefono())
            {
                // All three notices are set at once so the test can check their order after
                // sign-in: the service message first, then the stars, then the sign-in notice.
                t.Server.ImpostaNegozio(n =>
                {
                    // A plain string value instead of a JSON object makes the app show it as a
                    // popup with OK.
                    n.MessaggioApertura = new JValue("MANUTENZIONE: app offline sunday night");
                    n.StellineMsg = "Leave us five stars";
                    n.AvvisoAccesso = "Bring your card";
                });
                t.Accedi();
                t.Attendi("app offline sunday night");
                t.Tocca("OK");
                t.Attendi("Leave us five stars");
                t.Tocca("OK");
                t.Attendi("Bring your card");
                t.Tocca("OK");
                AlServizio(t);

                // on resume the sign-in runs again: the stars notice waits 6 hours, the others come back
                t.Do("sleep");
                t.Do("resume");
                // After the resume the stars notice is expected to stay away, so the service
                // message leads straight to the sign-in notice.
                t.Attendi("app offline sunday night");
                t.Tocca("OK");
                t.Attendi("Bring your card");
                t.Tocca("OK");

                // a service message that is plain text, not the opening message's JSON, shows as it is
                t.Server.ImpostaNegozio(n => n.MessaggioApertura = new JValue("Closed for holidays until the 20th"));
                // The changed text is read on the next resume, so no restart is needed to pick it
                // up.
                t.Do("sleep");
                t.Do("resume");
                t.Attendi("Closed for holidays until the 20th");
                t.Tocca("OK");
                t.Attendi("Bring your card");
            }
        }

        [Fact]
        public void ACustomerWithoutBirthDateIsAskedAtEachSignInUntilTheFormSetsIt()
        {
            using (var t = new Telefono())
            {
                // A null birth date makes the app ask for one. The first sign-in's question is
                // closed by the service choice, so the test restarts to see it.
                t.Server.ImpostaNegozio(n => n.ClienteDi("mario").DataNascita = null);
                // the first service choice closes every popup, the question with it
                t.Accedi();
                AlServizio(t);
                t.Riavvia();
                t.Attendi("Set your date of birth");
                // NOT NOW only dismisses the question for this launch; the next restart asks
                // again.
                t.Tocca("NOT NOW");
                t.Riavvia();
                t.Attendi("Set your date of birth");
                t.Tocca("YES");
                // The field starts at 01/01/2000, and the test types the new date into it.
                t.Tocca("date 01/01/2000", "date", "12/05/1990");
                t.Tocca("SAVE");
                // The save is checked on the server: 12/05/1990 is read day first, so it must be
                // stored as 12 May 1990.
                t.AttendiChe(s => t.Server.Clienti().Single(c => c.Username == "mario").DataNascita == new DateTime(1990, 5, 12), 10);

                t.Riavvia();
                t.Attendi("Marco");
                // Once the date is set, three seconds after the grid no question has appeared.
                Assert.DoesNotContain("Set your date of birth", t.Do("wait 3"));
            }
        }

        [Fact]
        public void APushOpensTheNotificationsTheReviewOrTheAppointmentsWhenTheAppComesBack()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                AlServizio(t);
                // tapping the push brings the app back: the sign-in runs again and acts on it once
                t.Do("sleep");
                // Code 1 carries a body containing an address; on resume the app is expected to
                // open the notifications page and also that address.
                t.Do("push code=1;title=Salone Demo;body=New offers at https://salonedemo.example/offerte today");
                t.Do("resume");
                t.Attendi("(NotifichePage)");
                t.AttendiChe(s => t.Phone.Lines.Contains("[phone] opens https://salonedemo.example/offerte"), 10);
                // back returns to the grid, so the next push starts from the same place.
                t.Do("back");

                t.Do("sleep");
                // Code 2 raises the review prompt, and its extra fields carry further data for it.
                t.Do("push code=2;body=How was it?;extra1=Voucher;extra2=5 euro on your next cut;extra3=0;extra4=salonedemo;extra5=mario");
                t.Do("resume");
                t.Attendi("Give us your feedback!");
                t.Tocca("CANCEL");

                // a code the app does not know opens nothing; Chat on a cold start opens the appointments
                t.Do("push code=x;body=?");
                // A push with the unknown code x leaves the app on the Timetable tab after the
                // restart.
                t.Riavvia();
                Assert.Contains("*1 Timetable*", t.Attendi("Marco"));
                t.Do("push code=3;body=New message");
                // Code 3 on a cold start opens the Appointments tab rather than the timetable.
                t.Riavvia();
                t.Attendi("*2 Appointments*");
            }
        }

        [Fact]
        public void PickingTheAssociatedShopInTheHeaderSignsInThereAndShowsItsOperators()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                AlServizio(t);
                // Tapping the shop name in the header shows the shop's details. CANCEL closes them
                // and leaves the same operators on screen.
                Assert.Contains("Corso Garibaldi 10", t.Tocca("Salone Demo"));
                t.Tocca("CANCEL");
                Assert.Contains("Marco", t.Do("wait 1"));

                // one sign-in runs there: its notice comes once
                t.Server.ImpostaNegozio(n => n.AvvisoAccesso = "Welcome to Pallanza", "1234567891");
                t.Tocca("Salone Demo");
                t.Tocca("Salone Demo Pallanza");
                t.Attendi("Welcome to Pallanza");
                t.Tocca("OK");
                string schermo = t.Attendi("Sara");
                // Six seconds later the notice has not come back, which shows that the switch ran
                // one sign-in and not two.
                Assert.DoesNotContain("Welcome to Pallanza", t.Do("wait 6"));
                Assert.Contains("Via Vittorio Veneto 5", schermo);
                // The grid now lists the other shop's operator and none of the first shop's.
                Assert.DoesNotContain("Marco", schermo);

                // the account now belongs to the other shop
                t.Riavvia();
                // After a restart the notice comes again and the header names the other shop, so
                // the switch holds for later launches.
                t.Attendi("Welcome to Pallanza");
                t.Tocca("OK");
                Assert.Contains("Salone Demo Pallanza", t.Attendi("Sara"));
            }
        }

        [Fact]
        public void TheHiddenCodeInTheSettingsMovesTheAppToTheTestServerAndAWrongCodeChangesNothing()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                AlServizio(t);
                // The first pass enters 333, which must change nothing; the second enters 222,
                // after which the sign-in can no longer connect.
                foreach (string codice in new[] { "333", "222" })
                {
                    // Tab 5 holds the settings, where parametri.png opens the page with the hidden
                    // field.
                    t.Do("tab 5");
                    t.Tocca("parametri.png");
                    // six taps on the page itself ([1], around the switches)
                    for (int i = 0; i < 6; i++)
                        t.Do("tap 1");
                    // The code goes into the field that the six taps reveal, and OK applies it.
                    t.Tocca("entry", "type", codice);
                    t.Tocca("OK");
                    t.Do("back");
                    t.Do("tab 1");
                    if (codice == "333")
                        Assert.DoesNotContain("Connecting", t.Do("wait 8"));
                }
                // the test server (test-server.example:2807) is not there: the sign-in fails
                t.Attendi("Access problems: please check your connection", 30);
            }
        }

        // J11-J12, J02-J04: language, brand, licence variant, sleep and resume

        /// <summary>Signs in as mario where the package has no shop of its own: the shop comes from its code.</summary>
        static void AccediConCodice(Telefono t)
        {
            // Without a shop of its own, the existing-account path first asks for the business
            // code before the usual credentials.
            t.ScegliAccount("EXISTING ACCOUNT");
            // a finger on the code field (the phone does not act on the app's Focus())
            t.Attendi("business code");
            // The first tap only puts a finger on the field; the second tap types into it.
            t.Tocca("entry");
            t.Tocca("entry", "type", "DEMO01");
            t.Tocca("CONFIRM");
            t.Tocca("(Username)", "type", "mario");
            t.Tocca("(Password)", "type", "mario123");
            t.Tocca("(LOGIN)");
            AlServizio(t);
        }

        [Fact]
        public void TheFirstLaunchTakesItalianFromThePhoneAndKeepsIt()
        {
            // The phone starts with Italian as its language, so the Italian labels are expected
            // from the chooser onward.
            using (var t = new Telefono(true, "--lang", "it"))
            {
                t.ScegliAccount("ACCOUNT ESISTENTE");
                t.Attendi("Acconciature Altetix");
                t.Tocca("(Username)", "type", "mario");
                t.Tocca("(Password)", "type", "mario123");
                t.Tocca("(ACCEDI)");
                t.Attendi("SCEGLI IL SERVIZIO");
                t.Tocca("Taglio uomo");
                Assert.Contains("*1 Orari*", t.Attendi("Marco"));
                // The server records the language the app sent: "0" here for Italian, and "1"
                // below for English.
                Assert.Equal("0", t.Server.Lingua);
                // chosen once: the phone now in German keeps Italian
                t.Phone.Stop();
                using (var p = Phone.PhoneHost.Start(new[] { "--server", "127.0.0.1:" + t.Server.Porta, "--data", t.Dati, "--lang", "de" }))
                    Assert.Contains("*1 Orari*", p.WaitFor("Marco"));
            }
            // a first launch in any language but Italian gives English
            using (var t = new Telefono(true, "--lang", "de"))
            {
                // A German phone gets the English texts, so the English helpers Accedi and
                // AlServizio work unchanged.
                t.Accedi();
                AlServizio(t);
                Assert.Equal("1", t.Server.Lingua);
            }
        }

        [Fact]
        public void ABrandedPackageShowsItsImagesAndIgnoresTheExpiredTimeLicence()
        {
            using (var t = new Telefono(true, "--package", "com.zenrevio.beautyapp"))
            {
                // Licence type 1 is set for the shop, and this package is expected to ignore it
                // and keep the hourly grid.
                t.Server.ImpostaNegozio(n => n.TipoLicenza = 1);
                // The choice screen already uses the package's own images before sign-in.
                Assert.Contains("close_circle_button_timebeauty.png", t.ApriScelta());
                AccediConCodice(t);
                string schermo = t.Attendi("fasciabottom_timebeauty.png");
                // An hour label such as 09:00 shows that the grid is the ordinary one.
                Assert.Contains("] 09:00", schermo);
            }
        }

        [Fact]
        public void TheExpiredTimeLicenceShowsMorningOrAfternoonAndHidesVouchersAndNotifications()
        {
            using (var t = new Telefono(true, "--package", "com.zenrevio.servicetime"))
            {
                // With the same licence type, this package shows the grid as morning and afternoon
                // rows.
                t.Server.ImpostaNegozio(n => n.TipoLicenza = 1);
                AccediConCodice(t);
                string schermo = t.Attendi("fasciabottom_bookapp.png");
                // Each half of the day is its own row label, and no hourly label appears.
                Assert.Matches(@"\] AM\n", schermo);
                Assert.Matches(@"\] PM\n", schermo);
                Assert.DoesNotContain("] 09:00", schermo);
                // Under this licence the settings tab drops the vouchers and notifications
                // entries.
                schermo = t.Do("tab 5");
                Assert.DoesNotContain("VOUCHERS", schermo);
                Assert.DoesNotContain("NOTIFICATIONS", schermo);

                // a licence number outside 0-6 gives the ordinary app
                t.Server.ImpostaNegozio(n => n.TipoLicenza = 7);
                // After a restart with type 7, the hourly grid and the vouchers come back.
                t.Riavvia();
                t.Attendi("] 09:00");
                t.Do("tab 5");
                t.Attendi("VOUCHERS");
            }
        }

        /// <summary>The requests of the command the server gets while the phone waits the seconds.</summary>
        static int Richieste(Telefono t, string comando, int secondi)
        {
            // Counting by difference keeps requests made before the wait, such as during sign-in,
            // out of the result.
            int prima = t.Server.Chiamate(comando);
            t.Do("wait " + secondi);
            return t.Server.Chiamate(comando) - prima;
        }

        [Fact]
        public void SleepStopsThePollingAndEachResumeLeavesOneLoopPolling()
        {
            using (var t = new Telefono())
            {
                t.Accedi();
                AlServizio(t);
                t.Do("sleep");
                // A second's wait before counting lets any request already under way finish, so
                // the count covers only the sleeping app.
                t.Do("wait 1");
                // Eight seconds of sleep must bring no poll at all.
                Assert.Equal(0, Richieste(t, "LastUpdateGet", 8));
                // one poll about every 5 s
                t.Do("resume");
                // At one poll about every 5 s, 16 s give about three. The range 2-4 allows for
                // timing, and a count above 4 would mean two loops running after the resume.
                Assert.InRange(Richieste(t, "LastUpdateGet", 16), 2, 4);
            }
            // luigi's sign-in is retried every 5 s; a resume while the loop sleeps between tries
            // must not leave that loop running beside the new one
            using (var t = new Telefono())
            {
                // luigi is never activated here, so the sign-in keeps retrying with InitGet.
                t.Accedi("luigi", "luigi123");
                t.Attendi("will be activated as soon as possible");
                t.Do("sleep");
                t.Do("resume");
                // 16 s at one try every 5 s give about 3; a loop left over from before the sleep
                // would roughly double that.
                Assert.InRange(Richieste(t, "InitGet", 16), 2, 4);
            }
        }
    }
}
