using System;
using System.Linq;
using Xunit;

namespace DalriBex.Tests
{
    public class Account
    {
        [Fact]
        public void TheAccountTabListsTheAccountsMarksTheActiveOneAndTappingAnotherSwitchesTheGrid()
        {
            using (var t = new Telefono())
            {
                Mario(t);
                Registra(t, "anna.b");
                // Tab 4 is the Account tab, and Do returns its screen text one line per row, which
                // Attivo and the row counts below split on newlines.
                string schermo = t.Do("tab 4");
                Assert.Equal("anna.b", Attivo(schermo));
                Assert.Equal(2, schermo.Split('\n').Count(r => r.Contains("Acconciature Altetix")));
                // Tapping another account's row makes it the active one: mario's grid shows its
                // Marco column, while anna.b, still waiting for approval, only gets the activation
                // notice.
                t.Tocca("mario");
                t.Attendi("Marco");
                Assert.Equal("mario", Attivo(t.Do("tab 4")));
                t.Tocca("anna.b");
                t.Attendi("activated as soon as possible");

                // the associated shop chosen over mario's grid is the one a new account registers at
                t.Do("tab 4");
                t.Tocca("mario");
                t.Attendi("Marco");
                t.Tocca("Salone Demo");
                t.Tocca("Salone Demo Pallanza");
                t.Attendi("Sara");
                Registra(t, "carla.v");
                // The logout test pairs shop code 1234567891 with Pallanza's account topic, so
                // carla.v is looked up among Pallanza's customers.
                Assert.Contains(t.Server.Clienti("1234567891"), c => c.Username == "carla.v");
            }
        }

        [Fact]
        public void AddingOpensTheNewOrExistingChoiceAndIsRefusedOfflineOrAtFiveAccounts()
        {
            // With no server, Telefono points the app at port 1 on loopback, so every request
            // fails.
            using (var t = new Telefono(conServer: false))
            {
                t.Attendi("tabs:");
                // The app is given two seconds to settle on its start screen before Add is tapped.
                t.Do("wait 2");
                t.Tocca("Add.png");
                t.Attendi("connection not available");
            }
            using (var t = new Telefono())
            {
                // Five registered accounts reach the limit, so a sixth Add is refused on the
                // phone.
                for (int i = 1; i <= 5; i++)
                    Registra(t, "cliente" + i);
                Assert.Contains("cliente5", t.Do("tab 4"));
                t.Tocca("Add.png");
                t.Attendi("up to 5 accounts");
            }
        }

        [Fact]
        public void RegisteringSendsClienteAddStoresThePhotoAndWaitsForActivation()
        {
            using (var t = new Telefono())
            {
                Nuovo(t);
                // A friend code the server does not accept stops the registration; clearing the
                // field by typing an empty text lets the same form go through.
                Compila(t, "anna.b", amico: "4711");
                t.Attendi("Il codice amico 4711 non è valido");
                t.Tocca("(OK)");
                t.Tocca("(Friend code", "type", "");
                t.Tocca("(SAVE)");
                t.Attendi("registration is complete");
                t.Tocca("(OK)");
                t.Attendi("profile picture");
                // Answering YES and taking a camera picture stores it under the username with a _1
                // suffix, as the phone's log line shows.
                t.Tocca("(YES)");
                t.Tocca("camera.png");
                t.Attendi("activated as soon as possible");
                Assert.Contains(t.Phone.Lines, l => l.Contains("camera takes anna.b_1.jpg"));

                var anna = t.Server.Clienti("1234567890").Single(c => c.Username == "anna.b");
                Assert.Equal("ATTESA ATTIVAZIONE", anna.Stato);
                // The date picked in Compila, 15/03/1990, comes back from the server as this date,
                // and the phone number is Compila's default.
                Assert.Equal(new DateTime(1990, 3, 15), anna.DataNascita);
                Assert.Equal("3331234567", anna.Cellulare);
                Assert.NotEmpty(t.Server.Foto("anna.b"));
                // a waiting account cannot load its data for editing yet
                t.Do("tab 4");
                t.Tocca("edit2.png");
                t.Attendi("has not been approved yet");
                t.Tocca("(OK)");
                t.Attendi("anna.b");
            }
        }

        [Fact]
        public void TheRegistrationFormRefusesEachBadFieldBeforeAskingTheServer()
        {
            using (var t = new Telefono())
            {
                Nuovo(t);
                // An eight-digit number is refused before anything is sent; the nine-digit one
                // typed next passes, since SAVE then stops on the privacy switch instead.
                Assert.Contains("Enter your cellphone number", Compila(t, "anna.b", cellulare: "33312345"));
                t.Tocca("(OK)");
                t.Tocca("(Cellphone number)", "type", "333123456");
                // Turning one of the two switches Compila turned on back off makes SAVE ask for
                // consent to the processing of personal data.
                t.Tocca("switch on", "toggle");
                Assert.Contains("processing of personal data", t.Tocca("(SAVE)"));
                t.Tocca("(OK)");
                t.Tocca("switch off", "toggle");
                // Each row holds a field, the text typed into it and a piece of the expected
                // message. An empty message means the row only sets up the next case and SAVE is
                // not tapped. The order matters: username anna.b and confirmation anna.b are set
                // silently. Then segreta1 fails "must match" against that confirmation, and
                // password anna.b matches the confirmation but equals the username.
                string[,] casi =
                {
                    { "(Username)", "anna_b", "special characters" }, { "(Username)", "anna.", "end with a period" },
                    { "(Username)", "anna.b", "" }, { "(Confirm password)", "anna.b", "" },
                    { "(Password)", "ab/cdef", "this character '/'" }, { "(Password)", "abc12", "at least 6" },
                    { "(Password)", "segreta1", "must match" }, { "(Password)", "anna.b", "different from your username" },
                };
                for (int i = 0; i < casi.GetLength(0); i++)
                {
                    t.Tocca(casi[i, 0], "type", casi[i, 1]);
                    if (casi[i, 2] != "")
                    {
                        Assert.Contains(casi[i, 2], t.Tocca("(SAVE)"));
                        t.Tocca("(OK)");
                    }
                }
                // without a birth date the app asks for it; YES goes back to the form
                t.Tocca("(Password)", "type", "segreta1");
                t.Tocca("(Confirm password)", "type", "segreta1");
                t.Tocca("DATE OF BIRTH");
                // 01/01/1900 is put in the date picker, and SAVE treats it as no birth date.
                t.Tocca("date 01/01/2000", "date", "01/01/1900");
                Assert.Contains("Set your date of birth", t.Tocca("(SAVE)"));
                Assert.Contains("(SAVE)", t.Tocca("(YES)"));
                Assert.DoesNotContain(t.Server.Clienti(), c => c.Username == "anna.b");
            }
        }

        [Fact]
        public void FindingTheShopByListsSortedByThePhonesPositionOrByTheActivityCode()
        {
            // The options start the app as another package, with the phone placed at a fixed
            // position so the province's shops can be sorted by distance.
            using (var t = new Telefono(true, "--package", "com.zenrevio.beautyapp", "--position", "45.9230,8.5500"))
            {
                Nuovo(t);
                t.Attendi("business code");
                t.Tocca("Italia");
                // The province list of Piemonte opens with the back action "<" as action number 1.
                Assert.Contains("[1] <", t.Tocca("Piemonte"));
                t.Tocca("Verbania");
                // Estetica Intra is the nearer one, though it comes second by name
                string schermo = t.Attendi("Beauty Stresa");
                // The shops are ordered by where their names first appear on the screen.
                Assert.True(schermo.IndexOf("Estetica Intra") < schermo.IndexOf("Beauty Stresa"));
                t.Tocca("<");
                t.Tocca("Verbania");
                t.Tocca("Beauty Stresa");
                t.Attendi("(Beauty Stresa)");

                // The first two codes are refused with a message. BEAU01 is accepted and ends the
                // loop, and the form then names Estetica Intra, the shop that code belongs to.
                foreach (string codice in new[] { "BEAU0", "ZZZ999", "BEAU01" })
                {
                    t.Tocca("(Beauty Stresa)");
                    // The code entry is tapped once to focus it, then typed into.
                    t.Tocca("] entry");
                    t.Tocca("] entry", "type", codice);
                    schermo = t.Tocca("(CONFIRM)");
                    if (codice == "BEAU01")
                        break;
                    Assert.Contains("Business code not valid", schermo);
                    t.Tocca("(OK)");
                }
                t.Attendi("(Estetica Intra)");
            }
        }

        [Fact]
        public void SigningInWithAWrongPasswordIsRefusedThenTheRightOneLoadsTheGrid()
        {
            using (var t = new Telefono())
            {
                // A too-short password is refused on the phone. The wrong one that follows reaches
                // the server, whose refusal names both username and password.
                Assert.Contains("Please enter your password", t.Accedi("mario", "ab"));
                t.Tocca("(OK)");
                t.Tocca("(Password)", "type", "mario999");
                string schermo = t.Tocca("(LOGIN)");
                Assert.Contains("username", schermo);
                Assert.Contains("password", schermo);
                t.Tocca("(OK)");
                t.Tocca("(Password)", "type", "mario123");
                t.Tocca("(LOGIN)");
                t.Attendi("CHOOSE A SERVICE");
                t.Tocca("Taglio uomo");
                t.Attendi("Marco");
                // the refused attempt stored nothing
                Assert.Single(t.Do("tab 4").Split('\n'), r => r.Contains("edit2.png"));
            }
        }

        [Fact]
        public void APresetPackagesHiddenShopChooserClosesByItselfAndLoginWithoutAShopIsRefused()
        {
            // the chooser looks up the preset province's shops out of sight; the seed has none there
            using (var t = new Telefono(true, "--package", "com.jalritra.paddle"))
            {
                // The existing-account choice is opened without waiting for a shop, so the popup
                // about the empty province comes up first.
                t.ScegliAccount();
                t.Attendi("No Business in this province yet");
                t.Tocca("(OK)");
                t.Tocca("(Username)", "type", "mario");
                t.Tocca("(Password)", "type", "mario123");
                // With no shop chosen, LOGIN only asks the user to choose a hair salon.
                Assert.Contains("Click on the top and choose a hair salon", t.Tocca("(LOGIN)"));
            }
        }

        [Fact]
        public void PasswordRecoverySendsTheMailOnlyForAMailTheShopKnows()
        {
            using (var t = new Telefono())
            {
                t.ScegliAccount();
                t.Tocca("HAIR SALON");
                t.Tocca("forgot your username");
                t.Tocca("(OK)");
                t.Tocca("(mail)", "type", "nessuno@example.it");
                // A mail unknown to Salone Demo is refused with a message naming the shop; a known
                // one is confirmed.
                Assert.Contains("non risulta registrata presso Salone Demo", t.Tocca("(SEND)"));
                t.Tocca("(OK)");
                t.Tocca("(mail)", "type", "mario.rossi@example.it");
                Assert.Contains("Confirmed", t.Tocca("(SEND)"));
                t.Tocca("(OK)");
                // the server cannot be reached
                t.Server.Ferma();
                t.Tocca("forgot your username");
                t.Tocca("(OK)");
                t.Tocca("(mail)", "type", "mario.rossi@example.it");
                Assert.Contains("Error, please try again", t.Tocca("(SEND)"));
            }
        }

        [Fact]
        public void TheDemoProfileBrowsesTheGridButASlotAsksToCreateAnAccountFirst()
        {
            using (var t = new Telefono())
            {
                // the app may open the account choice by itself on a first launch
                try { t.Attendi("EXISTING ACCOUNT", 3); t.Tocca("close_circle_button.png"); }
                catch (TimeoutException) { }
                t.Do("tab 1");
                // The demo profile shows a bookable grid, but tapping a 09:00 slot asks for an
                // account, and CREATE leads to the registration page.
                t.Attendi("] 09:00");
                Assert.Contains("create an account to book", t.Tocca("] 09:00"));
                t.Tocca("(CREATE)");
                t.Attendi("CREATE NEW ACCOUNT");
            }
        }

        [Fact]
        public void EditingTheAccountLoadsTheServersDataChecksItAndSavesItWithClienteUpdate()
        {
            using (var t = new Telefono())
            {
                Mario(t);
                t.Do("tab 4");
                t.Tocca("edit2.png");
                // The quoted number is the field's value loaded from the server, so the form has
                // finished loading.
                t.Attendi("\"3331234567\"");
                t.Tocca("(Cellphone number)", "type", "3339");
                Assert.Contains("Enter your cellphone number", t.Tocca("(SAVE)"));
                t.Tocca("(OK)");
                t.Tocca("(Cellphone number)", "type", "3339876543");
                t.Tocca("(Name)", "type", "Mariolino");
                // Changing the password without confirming it is refused with "must match"; once
                // the confirmation is typed, SAVE sends name, number and password together.
                t.Tocca("(Change password)", "type", "nuova12");
                Assert.Contains("must match", t.Tocca("(SAVE)"));
                t.Tocca("(OK)");
                t.Tocca("(Confirm password)", "type", "nuova12");
                t.Tocca("(SAVE)");
                t.Attendi("Marco");

                var mario = t.Server.Clienti().Single(c => c.Username == "mario");
                // The three stored fields are compared as one tuple, so any mismatch shows all
                // three values.
                Assert.Equal(("Mariolino", "3339876543", "nuova12"), (mario.Nome, mario.Cellulare, mario.Password));
                // the phone keeps the new password: the form loads again from the server
                t.Do("tab 4");
                t.Tocca("edit2.png");
                t.Attendi("\"Mariolino\"");
                t.Tocca("(EXIT)");
                // no phone number stored: SAVE asks for one
                t.Server.ImpostaNegozio(n => n.ClienteDi("mario").Cellulare = null);
                t.Tocca("edit2.png");
                t.Attendi("\"Mariolino\"");
                Assert.Contains("Enter your cellphone number", t.Tocca("(SAVE)"));
            }
        }

        [Fact]
        public void TheAccountPhotoFromTheGalleryIsSentWithAccountImgSetAndStored()
        {
            using (var t = new Telefono())
            {
                Mario(t);
                t.Do("tab 4");
                t.Tocca("edit2.png");
                t.Attendi("\"Mario\"");
                // the page empties the app's image cache, then shows the photo
                t.Attendi("image mario_1.jpg");
                // The close button in the photo menu removes the photo, and the server then has
                // none for mario.
                t.Tocca("matita.png");
                t.Tocca("close_circle_button.png");
                Assert.Null(t.Server.Foto("mario"));
                t.Tocca("matita.png");
                t.Tocca("gallery.png");
                // The condition ignores the screen and polls the server until the upload from the
                // gallery has arrived.
                t.AttendiChe(s => t.Server.Foto("mario") != null);
                Assert.Contains(t.Phone.Lines, l => l.Contains("gallery picks"));
                Assert.NotEmpty(t.Server.Foto("mario"));
                t.Attendi("image mario_1.jpg");
            }
        }

        [Fact]
        public void LogoutRemovesTheAccountFromThePhoneOnlyAndDeleteAlsoFromTheServerWithItsTopic()
        {
            using (var t = new Telefono())
            {
                Mario(t);
                // mario's first account moves to the associated shop; the same username signs in again at Salone Demo
                t.Tocca("Salone Demo");
                t.Tocca("Salone Demo Pallanza");
                t.Attendi("Sara");
                t.Accedi();
                t.Attendi("Fidelity");
                // the topics are armed again on resume
                t.Do("sleep");
                t.Do("resume");
                // The log line is checked with EndsWith so that any prefix on the phone's log
                // lines is ignored.
                t.AttendiChe(s => t.Phone.Lines.Any(l => l.EndsWith("firebase subscribes 1234567890_mario")));
                t.Do("tab 4");
                // SAVE on Pallanza's account (not shown) loads the grid again for that shop alone
                t.Tocca("edit2.png");
                t.Attendi("\"Mario\"");
                t.Tocca("(SAVE)");
                // The wait lasts until Pallanza's Sara column shows and Salone Demo's Marco column
                // is gone.
                t.AttendiChe(s => s.Contains("Sara") && !s.Contains("Marco"));
                t.Do("tab 4");
                t.Tocca("edit2.png");
                t.Attendi("\"Mario\"");
                // CANCEL keeps the account and the form
                t.Tocca("(DELETE)");
                t.Tocca("(CANCEL)");
                t.Attendi("EDIT YOUR ACCOUNT");
                t.Tocca("(DELETE)");
                // LOGOUT, unlike DELETE, removes the account only from the phone: mario is still
                // on the server afterwards.
                t.Tocca("(LOGOUT)");
                // the account edited (Pallanza's) leaves the phone, the one at Salone Demo stays
                string schermo = t.AttendiChe(s => s.Contains("Add.png") && !s.Contains("Salone Demo Pallanza"));
                Assert.Single(schermo.Split('\n'), r => r.Contains("edit2.png"));
                Assert.Contains(t.Phone.Lines, l => l.EndsWith("firebase unsubscribes 1234567891_mario"));
                Assert.Contains(t.Server.Clienti(), c => c.Username == "mario");
                // the Timetable now shows the shop that is left, without Pallanza's columns
                t.Do("tab 1");
                t.AttendiChe(s => s.Contains("Marco") && !s.Contains("Sara"));

                t.Do("tab 4");
                t.Tocca("edit2.png");
                t.Attendi("\"Mario\"");
                t.Tocca("(DELETE)");
                // The second DELETE is the popup's confirmation; it unsubscribes Salone Demo's
                // topic and removes mario from the server.
                t.Tocca("(DELETE)");
                Assert.DoesNotContain("edit2.png", t.Attendi("Add.png"));
                Assert.Contains(t.Phone.Lines, l => l.EndsWith("firebase unsubscribes 1234567890_mario"));
                Assert.DoesNotContain(t.Server.Clienti(), c => c.Username == "mario");
            }
        }

        /// <summary>
        /// Signs in as mario, picks the first service and waits for the grid's Marco column, which
        /// leaves mario the active account.
        /// </summary>
        static void Mario(Telefono t)
        {
            t.Accedi();
            t.Attendi("CHOOSE A SERVICE");
            t.Tocca("Taglio uomo");
            t.Attendi("Marco");
        }

        static void Nuovo(Telefono t)
        {
            // The popup may already be open on a first launch; otherwise ScegliAccount opens it
            // from the Account tab.
            t.ScegliAccount("CREATE NEW ACCOUNT");
        }

        /// <summary>Fills the registration form (the dalribex package fixes its shop) and taps SAVE.</summary>
        static string Compila(Telefono t, string utente, string cellulare = "3331234567", string amico = "")
        {
            // the dalribex package fixes its shop; an account with associated shops shows them instead
            t.AttendiChe(s => s.Contains("(Acconciature Altetix)") || s.Contains("Verbania VB"));
            t.Tocca("(Name)", "type", "Anna");
            t.Tocca("(Surname)", "type", "Bianchi");
            t.Tocca("(Cellphone number)", "type", cellulare);
            t.Tocca("(Email address)", "type", utente + "@example.it");
            t.Tocca("(Username)", "type", utente);
            t.Tocca("(Password)", "type", "segreta1");
            t.Tocca("(Confirm password)", "type", "segreta1");
            t.Tocca("(Friend code", "type", amico);
            t.Tocca("DATE OF BIRTH");
            // The date field shows 01/01/2000 until a date is set.
            t.Tocca("date 01/01/2000", "date", "15/03/1990");
            // Tocca acts on the first line holding the text, so the first toggle turns the first
            // switch on and the second reaches the other switch, which is then the first still
            // off: both end up on.
            t.Tocca("switch off", "toggle");
            t.Tocca("switch off", "toggle");
            // The screen after SAVE is returned so callers can check the message it shows.
            return t.Tocca("(SAVE)");
        }

        /// <summary>
        /// Registers a new account with Compila's defaults, declines the profile photo and waits
        /// for the activation notice, leaving the new account waiting for approval.
        /// </summary>
        static void Registra(Telefono t, string utente)
        {
            Nuovo(t);
            Compila(t, utente);
            t.Attendi("registration is complete");
            t.Tocca("(OK)");
            t.Attendi("profile picture");
            t.Tocca("(NO)");
            t.Attendi("activated as soon as possible");
        }

        /// <summary>The username the Account tab marks as the active one.</summary>
        static string Attivo(string schermo)
        {
            // The marker pagato.png is on the line just before the active account's username; with
            // no marker the result is null.
            string[] righe = schermo.Split('\n');
            int i = Array.FindIndex(righe, r => r.Contains("pagato.png"));
            return i < 0 ? null : righe[i + 1].Trim();
        }
    }
}
