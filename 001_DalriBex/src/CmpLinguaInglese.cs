/*
 * Holds the English text of the app's user interface as public static string fields of one class.
 * Each field is named by an Italian phrase and holds its English text. Callers read a value
 * directly through the class name. There is no lookup method, and the constructor does nothing, so
 * no instance, setup or order of calls is needed first. The fields are neither const nor readonly,
 * so any code can assign a new value, and later reads return whatever was assigned last. The
 * values cover labels, prompts, validation messages, booking, shop, payment and refund notices,
 * and some pieces of text that end mid-sentence.
 */
using System;
using System.Collections.Generic;

namespace DalriBex
{
    /// <summary>
    /// Every member except the constructor is static, so all the text belongs to the type rather
    /// than to any object. The static field initializers run before any field is first read, so a
    /// reader never sees the default null of a field that has not yet been initialized.
    /// </summary>
    public class CmpLinguaInglese
    {
        /// <summary>
        /// The body is empty and sets nothing. An instance built here carries no state of its own,
        /// and the strings are still read as CmpLinguaInglese.Name rather than through the object.
        /// </summary>
        public CmpLinguaInglese()
        {
        }


        /// <summary>
        /// Ok and OK are separate members because C# names are case-sensitive, and they hold "Ok"
        /// and "OK". Choosing one over the other changes only the capitalisation shown. The same
        /// case-only pairing recurs below, for example Esci "Exit" with ESCI "EXIT". In Mattino "In
        /// the morning" and MATTINO "MORNING" the values differ in wording as well as case.
        /// </summary>
        public static string Ok = "Ok";
        public static string OK = "OK";
        public static string Esci = "Exit";
        /// <summary>
        /// The names are Italian phrases and are not translated word for word; the value, not the
        /// name, is what a user sees. Renaming a field breaks every reader of it, while editing the
        /// value changes the text everywhere at once.
        /// </summary>
        public static string Orari = "Timetable";
        public static string Prenotazioni = "Appointments";
        public static string Account = "Account";
        public static string Menu = "Menu";
        /// <summary>
        /// Names written in capitals, such as SERVIZIO_SCELTO, here hold text in capitals. Mattin
        /// "AM" and Pomerig "PM" show that the case of a name does not always predict the case of
        /// its value.
        /// </summary>
        public static string SERVIZIO_SCELTO = "CHOSEN SERVICE";
        public static string Non_ci_sono_prenotazioni_in_corso = "No appointments available";
        public static string Non_ci_sono_richieste_in_coda = "No requests in line";
        public static string PARAMETRI = "PARAMETERS";
        public static string CONTATTI = "CONTACTS";
        public static string BUONI = "VOUCHERS";
        public static string CONDIVIDI = "SHARE";
        public static string LINGUA = "LANGUAGE";
        /// <summary>
        /// An identifier can contain neither spaces nor apostrophes, so names like this one join
        /// words with underscores and drop apostrophes. The English value is free prose and can be
        /// edited without touching the name.
        /// </summary>
        public static string Mostra_benvenuto_allapertura_dellapp = "Welcome window when opening the app";
        public static string Scegli_servizio_allapertura_dellapp = "Services window when opening the app";
        public static string Mostra_le_mie_prenotazioni_allapertura_dellapp = "Show all appointments when opening the app";
        public static string Elimina_tutte = "Delete all";
        /// <summary>
        /// Inserisci holds the verb "Enter" alone, while several fields below start with Inserire
        /// and hold whole prompts; they are unrelated entries, and changing one does not affect the
        /// others.
        /// </summary>
        public static string Inserisci = "Enter";
        public static string Codice_buono = "Voucher code";
        public static string Descrizione = "Description";
        public static string Messaggio = "Text";
        public static string Scadenza = "Expiry date";
        public static string Elenco_servizi = "List of services";
        public static string Valore = "Value";
        public static string MODIFICA_IL_TUO_ACCOUNT = "EDIT YOUR ACCOUNT";
        public static string ELIMINA = "DELETE";
        public static string SALVA = "SAVE";
        public static string ESCI = "EXIT";
        public static string Nome = "Name";
        public static string Cognome = "Surname";
        public static string Cellulare = "Cellphone number";
        public static string Indirizzo_mail = "Email address";
        /// <summary>
        /// Username and Password hold text identical to their names, as Account, Barcode, Unisex
        /// and Shop do. Callers still read the value, so changing it changes what is shown,
        /// whatever the name says.
        /// </summary>
        public static string Username = "Username";
        public static string Password = "Password";
        /// <summary>
        /// This long consent sentence is one literal with no line breaks, so any wrapping is left
        /// to whatever control shows it. Legal references written inside it are plain text and are
        /// not checked against anything.
        /// </summary>
        public static string Autorizzo_il_trattamento_dei_dati_personali = "I authorize the use of my personal data in accordance to the D.l.g.s. 196/2003 e Reg UE 2016/679";
        public static string leggi = "read";
        public static string Crea_il_tuo_account = "Create your account";
        public static string Scrivi_se_vuoi_cambiare_password = "Change password";
        public static string Conferma_password = "Confirm password";
        public static string DATA_DI_NASCITA = "DATE OF BIRTH";
        public static string CREA_IL_TUO_ACOUNT = "CREATE YOUR ACCOUNT";
        public static string CREA_NUOVO_ACCOUNT = "CREATE NEW ACCOUNT";
        public static string ACCOUNT_ESISTENTE = "EXISTING ACCOUNT";
        /// <summary>
        /// These two prompts describe the two ways in: with a business code, or by choosing a
        /// place. Inserisci_il_codice_attività and Codice_attività_non_valido further down carry
        /// the related short prompt and error.
        /// </summary>
        public static string Se_hai_un_codice_attività_inseriscilo_qui = "Please enter here your business code";
        public static string Se_non_hai_un_codice_attività_seleziona_dove_registrarti = "If you have not a business code please select your country";
        public static string ANNULLA = "CANCEL";
        public static string SELEZIONA_ATTIVITA = "SELECT A BUSINESS";
        public static string Attenzione = "Attention please";
        public static string Inserisci_il_codice_attività = "Enter the business code";
        public static string Inserire_un_cognome = "Enter your surname";
        public static string Inserire_un_nome = "Enter your name";
        public static string Inserire_un_numero_di_cellulare = "Enter your cellphone number";
        public static string Inserire_una_username = "Enter an username";
        public static string Accettare_il_trattamento_dei_dati_personali = "Please enable the processing of personal data";
        /// <summary>
        /// The limit of 6 characters exists here only as text. Nothing in this class enforces it,
        /// so if the rule that checks passwords changes, this string must be edited to match.
        /// </summary>
        public static string Inserire_una_password_di_almento_6_cifre = "Enter a password of at least 6 characters";
        public static string La_conferma_password_deve_essere_uguale_alla_password = "The confirming password must match with the password chosen";
        public static string Imposta_la_tua_data_di_nascita = "Set your date of birth";
        public static string NON_ORA = "NOT NOW";
        public static string La_password_deve_essere_diversa_dalla_username = "Password must be different from your username";
        public static string La_tua_registrazione_è_conclusa = "Your registration is complete";
        public static string grazie_per_esserti_registrato_appena = "Thank you for registering, your account will be activated as soon as possible";
        public static string Vuoi_impostare_una_foto_per_il_tuo_account = "Do you want to set a profile picture?";
        /// <summary>
        /// This is one of several activation messages that differ only in the kind of business
        /// named. The hair salon, car wash, fitness centre and generic versions follow further
        /// down.
        /// </summary>
        public static string Appena_possibile_il_salone_attiverà_il_tuo_account_e_potrai_prenotare = "The hair salon will activate your account as soon as possible";
        public static string non_puoi_modificare_i_tuoi_dati = "You can not modify your account details since your account has not been approved yet. Please try again later";
        public static string Ricezione_orari_liberi = "Loading timetable";
        public static string Servizio_eseguito_da = "Service performed by";
        public static string PRENOTA = "BOOK";
        public static string IMPOSTA_UN_PROMEMORIA_PER_CONFERMARE_LA_TUA_PRENOTAZIONE = "PLEASE SET A REMINDER TO CONFIRM YOUR BOOKING";
        /// <summary>
        /// An identifier cannot begin with a digit, so these reminder labels start with an
        /// underscore. The hour counts 1, 3 and 24 appear both in the names and in the values, so a
        /// change to a count should update both.
        /// </summary>
        public static string _1_ORA_PRIMA="1 HOUR EARLIER";
        public static string _3_ORE_PRIMA="3 HOURS EARLIER";
        public static string _24_ORE_PRIMA= "24 HOURS EARLIER";
        public static string La_tua_prenotazione_è_stata_accettata = "Your booking has been accepted";
        public static string Con = "With";
        public static string invia_messaggio = "Send a message";
        /// <summary>
        /// The value ends with "ON" and no date, so shown alone the question is incomplete.
        /// ELIMINARE_LA_RICHIESTA_DI has the same shape and ends with "OF".
        /// </summary>
        public static string ELIMINARE_LA_PRENOTAZIONE_DI = "DELETE YOUR APPOINTMENT SET ON";
        /// <summary>
        /// The value ends with the verb "make" and no object. The next field, "Please pick another
        /// one", is also a separate value of its own.
        /// </summary>
        public static string In_questo_orario_non_ce_tempo_sufficiente_per_effettuare = "Time slot not available to make";
        public static string prova_a_selezionare_un_altro_servizio = "Please pick another one";
        public static string SONO_AL_COMPLETO = "FULL";
        public static string AVVISAMI_SE_SI_LIBERA_UN_POSTO = "NOTIFY ME IF A TIME SLOT BECOMES AVAILABLE";
        public static string una_notifica_ti_verrà_inviata_non_appena_ci_sarà_un_orario_libero = "A notification will be sent to you as soon as a time slot is available";
        public static string preferenza_orari= "Time preference";
        /// <summary>
        /// These capitalised labels, MORNING, AFTERNOON and ANYTIME, are separate from the
        /// mixed-case Mattino, Pomeriggio and Indifferente further down, which read "In the
        /// morning", "In the afternoon" and "Anytime". Editing one set leaves the other unchanged.
        /// </summary>
        public static string MATTINO= "MORNING";
        public static string POMERIGGIO= "AFTERNOON";
        public static string INDIFFERENTE= "ANYTIME";
        public static string Confermato = "Confirmed";
        public static string richiesta_accettata = "Request approved";
        public static string ELIMINARE_LA_RICHIESTA_DI = "DELETE THE REQUEST OF";
        public static string Prenotazione_rifiutata = "Your booking has been refused";
        public static string ORARIO_NON_PIU_DISPONIBILE = "THIS TIME SLOT IS NO LONGER AVAILABLE";
        /// <summary>
        /// The \r\n escape embeds a carriage return and a line feed, so the text spans two lines
        /// wherever the displaying control honours line breaks. The same pair, sometimes doubled to
        /// leave a blank line, appears in several later values. Removing it joins the lines.
        /// </summary>
        public static string Problemi_di_connessione_riprova_più_tardi_grazie = "Connection problems,\r\nplease try again later. Thank you";
        public static string NON_ESEGUO_QUESTO_SERVIZIO = "THIS SERVICE\r\nIS NOT PERFORMED";
        public static string Mattino = "In the morning";
        public static string Pomeriggio = "In the afternoon";
        public static string Indifferente = "Anytime";
        /// <summary>
        /// This value and Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare hold
        /// exactly the same text, so choosing either shows the same message. They are still
        /// separate fields, and editing one does not update the other.
        /// </summary>
        public static string Appena_possibile_verrà_attivato_il_tuo_account_e_potrai_prenotare = "Your account will be activated as soon as possible so that you can book";
        public static string Appena_possibile_il_lavaggio_attiverà_il_tuo_account_e_potrai_prenotare = "The car wash will activate your account as soon as possible so that you can book";
        public static string Appena_possibile_il_centro_fitness_attiverà_il_tuo_account_e_potrai_prenotare = "The fitness centre will activate your account as soon as possible so that you can book";
        public static string Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare = "Your account will be activated as soon as possible so that you can book";

        /// <summary>
        /// The five Clicca_in_alto prompts share one sentence and differ only in the kind of
        /// business at the end. The capitalised CLICCA_QUI variants below follow the same pattern
        /// with "CLICK HERE".
        /// </summary>
        public static string Clicca_in_alto_e_scegli_un_salone = "Click on the top and choose a hair salon";
        public static string Clicca_in_alto_e_scegli_uno_studio = "Click on the top and choose a medical office";
        public static string Clicca_in_alto_e_scegli_un_lavaggio = "Click on the top and choose a car wash";
        public static string Clicca_in_alto_e_scegli_una_palestra = "Click on the top and choose a gym";
        public static string Clicca_in_alto_e_scegli_un_attività = "Click on the top and choose a business";
        public static string CLICCA_QUI_E_SELEZIONA_UN_SALONE = "CLICK HERE AND SELECT A HAIR SALON";
        public static string CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP = "CLICK HERE AND SELECT A FISIOAPP";
        public static string CLICCA_QUI_E_SELEZIONA_UN_LAVAGGIO = "CLICK HERE AND SELECT A CAR WASH";
        public static string CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA = "CLICK HERE AND SELECT A GYM";
        public static string CLICCA_E_SELEZIONA_DOVE_REGISTRARTI = "CLICK HERE AND SELECT WHERE TO REGISTER";
        public static string MESSAGGIO = "MESSAGE";
        public static string ULTIMO_SERVIZIO_SCELTO = "LAST CHOSEN SERVICE";
        public static string Richieste = "Requests";
        public static string Descrizione_non_disponibile = "Description not available";
        public static string La_fotocamera_non_è_disponibile = "Camera not available";
        public static string Non_è_disponibile_una_connessione_verificare = "Wifi connection not available, please verify";
        public static string Avviso = "Notice";
        public static string È_disponibile_una_versione_più_aggiornata_dellapp_vuoi_aggiornarla = "Updated version of the app available, do you want to install it?";
        public static string SI = "YES";
        public static string Per_ringraziarti_della_tua_recensione = "We thank you for your review. Here a voucher you can use at your next appointment. \r\n Your help improves \u200Bour service!";
        public static string Ti_ringraziamo_per_il_tuo_aiuto_migliorerà_i_nostri_servizi = "We appreciate your help, it improves our service!";
        public static string La_tua_recensione_sarà_pubblicata_sul_nostro_sito_web = "Your review will be published on our website";
        public static string La_tua_recensione_sarà_privata_e_visibile_solo_dal_titolare_dellattività = "Your review is private and can be seen only by the owner of the business";
        public static string Accedi_al_tuo_account = "Log in to your account";
        public static string TITOLO = "TITLE";
        public static string IMPOSTA_UNA_FOTO = "SET A PICTURE";
        public static string CONFERMA = "CONFIRM";
        public static string Ora_ritrovo = "Meeting time";
        /// <summary>
        /// These five labels describe an event with a meeting time, a service hour and a cemetery
        /// hour, plus birth and death dates. They are ordinary entries with no link to the booking
        /// fields around them.
        /// </summary>
        public static string Ora_funzione = "Religious service hour";
        public static string Ora_cimitero = "Cemetery hour";
        public static string Nato_il = "Born on";
        public static string Morto_il = "Died on";
        public static string INVIA = "SEND";
        public static string CAMBIA = "CHANGE";
        public static string SCEGLI_IL_SERVIZIO = "CHOOSE A SERVICE";
        public static string SELEZIONA_UN_NEGOZIO = "SELECT A SHOP";
        public static string ACCEDI = "LOGIN";
        public static string CHIAMA = "CALL";
        public static string PRENOTAZIONI_EFFETTUATE = "BOOKINGS MADE";
        public static string SALVA_NOTA = "SAVE NOTE";
        public static string RICHIESTE_IN_CODA = "PENDING REQUESTS";
        /// <summary>
        /// Con_ holds "With: " with a colon and a trailing space, while Con holds "With" alone.
        /// Text appended after Con_ is already separated by the space, and text appended after Con
        /// is not.
        /// </summary>
        public static string Con_ = "With: ";
        public static string Il_tuo_buono_è_stato_attivato = "Your voucher is now available";
        public static string ATTIVAZIONE_BUONO = "VOUCHER ACTIVATION";
        public static string Inserisci_il_codice_del_buono_ricevuto = "Please enter your voucher code";
        public static string HAI_RICEVUTO_UN_BUONO = "DID YOU RECEIVE A VOUCHER ?";
        public static string Vuoi_cancellare_tutte_le_notifiche = "Do you want to delete all notifications?";
        public static string NOTIFICHE = "NOTIFICATIONS";
        public static string Attendere = "Please wait...";
        public static string Servizio = "Service";
        public static string Non_ci_sono_notifiche = "There are no notifications";
        public static string Libero = "Free";
        public static string AUTO_AL_COMPLETO = "CAR'S FULL";
        public static string Clicca_qui_per_contattarci = "Please click here \r\n\r\n to contact us";
        /// <summary>
        /// IN_FERIE has one space on each side. fino_al starts with four spaces and ends with two
        /// line breaks followed by three spaces. These spaces and breaks are part of the values and
        /// shape the layout when the text is shown, so trimming them changes what is displayed.
        /// </summary>
        public static string IN_FERIE = " ON VACATION ";
        public static string fino_al = "    until \r\n\r\n   ";
        public static string Clicca_qui_se_hai_dimenticato_la_username_o_la_password = "Please click here if you forgot your username or your password";
        /// <summary>
        /// The doubled \r\n leaves an empty line between "Click here" and the rest of the sentence,
        /// as it does in Clicca_qui_per_contattarci.
        /// </summary>
        public static string Clicca_qui_una_notifica_ti_avviserà_se_si_libererà_un_posto = "Click here\r\n\r\nto receive a notification when a spot becomes available";
        public static string Per_questo_servizio_non_ci_sono_orari_disponibili = "No time slots available for this service";
        public static string NO = "NO";
        public static string Connessione_attendere = "Connecting, please wait... ";
        /// <summary>
        /// Mattin and Pomerig hold the AM and PM markers, which are short forms distinct from
        /// Mattino, Pomeriggio, MATTINO and POMERIGGIO.
        /// </summary>
        public static string Mattin = "AM";
        public static string Pomerig= "PM";
        public static string Eliminare_l_account = "Do you want to delete your account?";
        public static string Account_non_trovato = "Account not found!";
        public static string PROBLEMI_DI_ACCESSO = "LOGIN PROBLEMS!";
        public static string MESSAGGIO_DI_SERVIZIO = "SERVICE MESSAGE";
        public static string AVVISO = "NOTICE";
        /// <summary>
        /// DD, MM and YYYY hold exactly their own names. They are still read as values, so a
        /// different placeholder for a date field would be set here.
        /// </summary>
        public static string DD = "DD";
        public static string MM = "MM";
        public static string YYYY = "YYYY";
        public static string Problemi_di_accesso_verifica_username_e_password = "Login problems, incorrect username or password!";
        public static string Problemi_di_accesso_riprova_più_tardi_grazie = "Login problems, please try again later. Thank you !";
        /// <summary>
        /// This value and La_password_non_può_contenere_il_carattere further down look alike, but
        /// that one ends with an extra trailing space. An ordinal string comparison between the two
        /// is therefore false.
        /// </summary>
        public static string La_password_non_deve_contenere_il_carattere = "Password can not contain this character '/'";
        public static string Recupero_password = "Password reset";
        public static string Inserisci_la_tua_mail_per_ricevere = "Please enter your email to receive the procedure to reset your password.";
        public static string Ti_abbiamo_inviato_una_mail_con_un_link = "We have just sent you an email, please click on the link to reset your password.";
        public static string LOGOUT = "LOGOUT";
        public static string Il_tuo_account_è_stato_sospeso_salone = "Your account has been suspended, please contact the salon to have more information.";
        public static string Il_tuo_account_è_stato_sospeso_attività = "Your account has been suspended, please contact the business to have more information.";
        public static string Il_tuo_account_è_stato_sospeso_lavaggio = "Your account has been suspended, please contact the car wash to have more information.";
        public static string Il_tuo_account_è_stato_sospeso_palestra = "Your account has been suspended, please contact the gym to have more information.";
        public static string Vuoi_eliminare_il_tuo_account_o_effettuare_solo_il_logout = "Do you want to delete your account or to logout?";
        /// <summary>
        /// This value is a whole sentence. Nessun "No" and ancora_in_questa_provincia "in this
        /// province yet!" are only its ends. For example, "No" + " " + "Barber" + " " + "in this
        /// province yet!" reads "No Barber in this province yet!", using Barbiere from the nouns
        /// just below.
        /// </summary>
        public static string Nessuna_attività_ancora_in_questa_provincia = "No business in this province yet";
        public static string Barbiere = "Barber";
        public static string Lavaggio = "Car wash";
        public static string Salone = "Salon";
        public static string Attività = "Business";
        public static string Nessun = "No";
        public static string ancora_in_questa_provincia = "in this province yet!";
        public static string SELEZIONA_IL_SALONE = "SELECT A SALON";
        public static string Codice_attività_non_valido = "Business code not valid!";
        public static string ERRORE_ELIMINAZIONE = "ERROR IN DELETING";
        public static string Problemi_di_accesso_al_calendario = "Access problems to the timetable!";
        public static string Nota_modificata = "Note modified";
        public static string Inserisci_un_messaggio_da_inviare = "Please type a message!";
        /// <summary>
        /// The four call prompts differ only in the kind of business named, like the suspension
        /// messages above them.
        /// </summary>
        public static string CHIAMA_IL_SALONE = "CALL THE SALON";
        public static string CHIAMA_L_ATTIVITA= "CALL THE BUSINESS";
        public static string CHIAMA_IL_LAVAGGIO = "CALL THE CAR WASH";
        public static string CHIAMA_LA_PALESTRA = "CALL THE GYM";
        public static string Buongiorno = "Good morning";
        public static string Buonasera = "Good evening";
        /// <summary>
        /// The limit of 5 accounts exists here only as text; this class does not count accounts or
        /// enforce the limit.
        /// </summary>
        public static string Puoi_inserire_al_massimo_5_account = "You can enter up to 5 accounts!";
        public static string Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account="You have to create an account to book!";
        public static string CREA = "CREATE";
        public static string SELEZIONA = "SELECT";
        public static string Inserirci_la_tua_username = "Please enter your username!";
        public static string Inserirsci_la_tua_password = "Please enter your password!";
        public static string ACCOUNT_NON_TROVATO = "ACCOUNT NOT FOUND";
        public static string Inserire_un_indirizzo_mail = "Please enter an email address!";
        /// <summary>
        /// The three username rules (no final period, no spaces, no special characters) are only
        /// messages. The checks that decide when they are shown are not in this class.
        /// </summary>
        public static string La_username_non_può_finire_con_un_punto = "Username can not end with a period!";
        public static string La_username_non_può_contenere_spazi = "Username can not contain spaces!";
        public static string La_username_non_può_contenere_caratteri_speciali = "Username can not contain special characters!";
        public static string La_password_non_può_contenere_il_carattere = "Password can not contain this character '/' ";
        public static string Problemi_con_la_registrazione_riprovare_più_tardi_grazie = "Problems in registering, please try again later. Thank you";
        public static string Vuoi_annullare_la_tua_recensione = "Do you want to cancel your feedback?";
        public static string Clicca_sulle_stelline_che_ci_meritiamo = "Tap stars to rate!";
        public static string Scrivi_una_breve_recensione_grazie = "Please leave a short feedback. Thank you";
        public static string Errore_invio_riprovare = "Sending error, please try again";
        public static string Completato = "Completed";
        public static string Grazie_mille_per_la_tua_recensione = "Thank you for your feedback!";
        public static string Errore_prego_riprovare = "Error, please try again!";
        public static string Prenotazione_di = "Appointment of";
        /// <summary>
        /// Six download prompts differ only in the app name written inside the text.
        /// Scarica_e_prenota further down holds the same prompt with no name at all.
        /// </summary>
        public static string Scarica_e_prenota_con_DalriBex = "Download DalriBex and book now!";
        public static string Scarica_e_prenota_con_BookApp = "Download BookApp and book now!";
        public static string Scarica_e_prenota_con_CarWashApp = "Download CarWashApp and book now!";
        public static string Scarica_e_prenota_con_FisioTime = "Download FisioTime and book now!";
        public static string Scarica_e_prenota_con_FitnessTime= "Download FitnessTime and book now!";
        public static string Scarica_e_prenota_con_TimeBeauty= "Download TimeBeauty and book now!";
        public static string Negozio = "Shop";
        /// <summary>
        /// PREFERITI holds "BOOKMARKS", while Preferito holds "Favourite". Although the names share
        /// a root, they show different words.
        /// </summary>
        public static string PREFERITI = "BOOKMARKS";
        public static string Prezzo = "Price";
        public static string Quantità = "Quantity";
        public static string Minimo = "Minimum";
        public static string Categoria = "Category";
        public static string Fornitore = "Supplier";
        public static string Genere = "Gender";
        public static string Codice = "Code";
        public static string Barcode = "Barcode";
        public static string Informazioni = "Information";
        public static string Contenuto = "Content";
        public static string Nota = "Note";
        public static string Correlati = "Related";
        public static string Immagini = "Pictures";
        public static string Preferito = "Favourite";
        public static string Uomo = "Male";
        public static string Donna = "Female";
        public static string Unisex = "Unisex";
        /// <summary>
        /// From here the values cover the shop and cart. Nessun_prodotto_nel_carrello and
        /// Non_ci_sono_prodotti_in_cassa both report an empty cart in different words and are
        /// separate fields.
        /// </summary>
        public static string Il_prodotto_è_stato_inserito_nel_carrello = "Product added to your cart";
        public static string Errore_inserimento_prodotto_nel_carrello = "Error in adding this product in your cart";
        public static string Nessun_prodotto_nel_carrello = "Your cart is empty";
        public static string Non_è_permesso_l_accesso_alla_galleria_immagini = "You are not authorised to access the gallery!";
        public static string SVUOTA_CARRELLO = "EMPTY CART";
        public static string Il_carrello_è_stato_svuotato = "The cart has been emptied";
        public static string Elimina_il_prodotti_dal_carrello = "Delete the products from the cart?";
        public static string Non_ci_sono_prodotti_in_cassa = "No items in the cart";
        public static string PRODOTTI = "PRODUCTS";
        public static string PRODOTTO = "PRODUCT";
        public static string CATEGORIE = "CATEGORIES";
        public static string VAI_AL_CARRELLO = "VIEW CART";
        public static string Il_tuo_carrello = "Your shopping cart";
        public static string AGGIUNGI_AL_CARRELLO = "ADD TO CART";
        public static string Totale = "Total";
        public static string OFFERTA = "OFFER";
        public static string CONFERMA_CARRELLO = "CONFIRM CART";
        public static string Confermare_il_carrello = "Do you want to confirm your cart?";
        public static string Nessun_ordine_in_corso = "No orders in progress";
        public static string I_tuoi_ordini = "Your orders";
        public static string Ordine_del = "Order of the";
        public static string Il_tuo_ordine = "Your order";
        public static string Hai_un_carrello_non_confermato = "Cart pending";
        public static string Al_momento_non_disponibile = "Currently not available";
        /// <summary>
        /// Esaurito_preordina carries the preorder word inside parentheses, while PREORDINA further
        /// down holds it alone.
        /// </summary>
        public static string Esaurito_preordina = "Out of stock (PREORDER)";
        public static string Pagato = "Paid";
        public static string Da_pagare = "To pay";
        public static string Evaso = "Processed";
        public static string Da_evadere = "To process";
        public static string Eliminare_i_prodotti_dal_carrello = "Remove this product?";
        /// <summary>
        /// The 60-minute limit on cancelling an order appears only in this text, so a change to
        /// that limit elsewhere must be mirrored here by hand.
        /// </summary>
        public static string Il_tuo_ordine_è_stato_ricevuto_potrai_ritirarlo_presso_il_negozio = "Order confirmed. You can pick up and pay your products at the salon whenever. We inform you, that your order can no longer be canceled after 60 minutes.";
        public static string Eliminare_l_ordine = "Do you want to delete the order?";
        public static string CLICCA_E_CAMBIA_SERVIZIO = "CLICK AND CHANGE SERVICE";
        public static string Il_negozio_non_ha_ancora_articoli_in_vendita = "The shop has no items for sale yet";
        public static string Ritira_e_paga_in_negozio = "Pick and pay in store";
        public static string Accetto_i_termini_e_le_condizioni_d_uso = "I agree the terms and conditions";
        public static string Accettare_i_termini_e_le_condizioni_d_uso = "Please accept the terms and conditions";
        public static string PREORDINA = "PREORDER";
        public static string Verrai_avvisato_quando_il_prodotto_sarà_disponibile = "Ou will be notified when this product is available again";
        public static string Preordina_e_verrai_avvisato_appena_sarà_disponibile = "Preorder and you will be notified when it is available";
        public static string SELEZIONA_FONTE = "SELECT THE SOURCE";
        /// <summary>
        /// These entries handle a pass that the user sends and that is validated for the
        /// appointment day. They hold only text, with no link to any check.
        /// </summary>
        public static string Richiesta_Greenpass = "Request GREEN PASS";
        public static string Non_avvisarmi_più = "Don't warn me anymore";
        public static string Vuoi_inviare_ora_il_tuo_GREEN_PASS="Do you want to send your GREEN PASS now?";
        public static string Il_tuo_green_pass_è_stato_validato= "Your green pass has been validated!";
        public static string DA_VALIDARE_NEL_GIORNO_DELL_APPUNTAMENTO="TO VALIDATE ON THE APPOINTMENT DAY";
        public static string Problemi_di_accesso_a_memoria_o_fotocamera_verificare_le_autorizzazioni_dell_app="Problems accessing memory or the camera.\r\n\r\nPlease check your app authorisations ?";
        public static string VALIDATO_PER_LA_DATA_ODIERNA ="VALIDATED FOR TODAY";
        public static string GreenPass_non_riconosciuto_riprovare_con_una_foto_migliore ="GREEN PASS not recognised\r\nPlease point the QR CODE of a picture or try with another one.";
        public static string Modulo_di_verifica_non_disponibile = "Verification_form_not_available";
        public static string Hai_un_attività = "Do you have a business?";
        public static string clicca_qui_e_scarica_il_gestionale = "Click here and download\r\nthe management system";
        public static string Servizio_non_selezionato = "Service not selected";
        public static string Naviga = "NAVIGATE";
        public static string Errore_nella_posizione = "Error Location";
        public static string Ci_piacerebbe_una_tua_opinione= "Give us your feedback!";
        public static string CONTINUA_LO_SHOPPING= "CONTINUE SHOPPING";
        /// <summary>
        /// From here the values cover payment setup, cards, deposits and charges. Imposta_pagamenti
        /// and Elenco_pagamenti are written in capitals although their names are mixed case.
        /// </summary>
        public static string Imposta_pagamenti = "SET PAYMENTS";
        public static string Elenco_pagamenti = "PAYMENT LIST";
        public static string Non_hai_ancora_impostato_il_tuo_metodo_di_pagamento_vuoi_impostarlo_ora = "You have not set up your payment method yet, do you want to set it up now?";
        public static string Rimborsato = "Refunded";
        public static string La_carta_è_stata_aggiunta_correttamente = "The credit card was added successfully";
        public static string cliente_già_presente = "Customer already present";
        public static string Impostazioni_pagamento = "Payment settings";
        public static string Aggiungi_carta = "Add a card";
        public static string Inserire_un_mese_di_scadenza_valido = "Please enter a valid expiration month";
        public static string Inserire_un_anno_di_scadenza_valido = "Please enter a valid expiration year";
        public static string Inserire_un_numero_di_carta_valido = "Please enter a valid card number";
        public static string Inserire_il_codice_Cvc = "Please enter the CVC code";
        public static string Errore_verifica_carta = "Error: check the card";
        public static string Vuoi_effettuare_ora_il_pagamento = "Do you want to pay now?";
        public static string PAGA_TOTALE = "PAY TOTAL";
        public static string PAGA_ACCONTO = "PAY DEPOSIT";
        /// <summary>
        /// This prompt ends with "of the" and no amount, as does Procedi_al_pagamento_di further
        /// down. Shown alone, each sentence is incomplete.
        /// </summary>
        public static string E_richiesto_il_pagamento_del = "It is required the payment of the";
        public static string Acconto = "Deposit";
        public static string Totale_scontato = "Discounted total";
        public static string Orario = "Time";
        public static string Operatore = "Operator";
        public static string Vuoi_impostare_un_metodo_di_pagamento = "Do you want to set a payment method?";
        public static string Devi_prima_impostare_un_metodo_di_pagamento = "You have to set a payment method first";
        public static string Pagamento_effettuato = "Payment made";
        /// <summary>
        /// The 24-hour charge window appears only in text here and in the cancellation notices
        /// below. No field holds it as a number, so each sentence must be edited if the window
        /// changes.
        /// </summary>
        public static string Il_saldo_verrà_addebitato_24_ore_prima_del_servizio = "The balance will be charged 24 hours before the appointment";
        public static string L_importo_verrà_addebitato_24_ore_prima_del_servizio = "The amount will be charged 24 hours before the appointment";
        public static string Pagamento_parziale = "Partial payment";
        public static string Saldo = "Balance";
        public static string Procedere_al_saldo_del_pagamento_con = "Proceed with the settlement of the payment using";
        public static string Prezzo_totale = "Total price";
        public static string Procedi_al_pagamento_di = "Proceed with the payment of the";
        public static string PAGA = "PAY";
        public static string E_stato_effettuato_il_rimborso = "The refund has been made.";
        /// <summary>
        /// The cancellation notices that follow cover different mixes of deposit, balance, full
        /// refund and management costs. Each is a separate literal, even where two wordings differ
        /// only slightly.
        /// </summary>
        public static string E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo = "You can cancel without costs within 24 hours before the appointment, afterwards you will be charged the balance.";
        public static string di_spese_di_gestione = "of management costs";
        public static string COMPLETA_PAGAMENTO = "COMPLETE THE PAYMENT";
        public static string ACCONSENTI = "AGREE";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_l_importo_pagato = "Upon cancellation, the entire amount paid will be refunded.";
        public static string Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto = "Upon cancellation, no refund is provided";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsato_l_acconto = "Upon cancellation within 24 hours before the appointment, the deposit will be refunded.";
        public static string Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo = "Upon cancellation,  the deposit will not be refunded. 24 hours before the appointment, you will be charged the balance of the payment.";
        public static string Con_la_cancellazione_non_è_previsto_alcun_rimborso = "Upon cancellation, no refund is provided.";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Upon cancellation within 24 hours before the appointment, you will be refunded the difference between deposit and total amount of the service.";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_non_sono_previsti_rimborsi = "Upon cancellation 24 hours before the appointment, no refund is provided.";
        /// <summary>
        /// This value and the next two end with "of" or "except for" and no amount, so shown alone
        /// each sentence stops short.
        /// </summary>
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di = "Upon cancellation, you will be refunded the total amount of the service, except for the management costs, up to a maximum of";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di = "Upon cancellation, you will be refunded the total amount of the service, except for the management costs of";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_lacconto_e_le_spese_di_gestione_di = "Upon cancellation, you will be refunded the full amount, except for the deposit and the management costs of";
        public static string Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Upon cancellation, you will be refunded the difference between the deposit and the total amount of the service";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_non_ti_verrà_addebitato_nessun_importo = "Upon cancellation within 24 hours before the appointment, no amount will be charged.";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Upon cancellation 24 hours before the appointment, you will be refunded of the difference between deposit and total amount of the service";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_non_è_previsto_alcun_rimborso = "Upon cancellation 24 hours before the appointment, no refund is provided.";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_l_acconto_meno = "Upon cancellation, you will be refunded the deposit, except for";
        public static string Pagamento = "Payment";
        public static string Verifica_il_tuo_metodo_di_pagamento_in_WALLET = "Please check your payment method in WALLET";
        /// <summary>
        /// This prompt and the one before it are identical except for the wallet service named
        /// inside the text.
        /// </summary>
        public static string Verifica_il_tuo_metodo_di_pagamento_in_Google_Pay = "Please check your payment method in Google Pay";
        public static string Metodo_di_pagamento = "Payment method";
        public static string Errore = "Error ";
        public static string Richiesta = "Request";
        public static string Confermo = "Confirm";
        public static string Elimino = "Delete";
        public static string Tipo = "Type";
        public static string Sconto = "Discount";
        public static string Data = "Date";
        public static string Non_ha_attivato_il_pagamento_con_lapp = "In-app payments are not active yet";
        public static string Mi_spiace = "Sorry";
        public static string Non_puoi_eliminare_una_prenotazione_passata = "You cannot delete a past booking";
        public static string E_richiesto_il_pagamento = "The payment is required";
        public static string Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento = "Please set an email address to receive payment receipts";
        public static string Indirizzo_email_non_valido = "Email address not valid";
        public static string Operazione_annullata = "Operation canceled";
        /// <summary>
        /// The value ends with "than" and no amount, so the minimum payable sum is not part of this
        /// text.
        /// </summary>
        public static string Impossibile_effettuare_il_pagamento_di_un_importo_inferiore_a = "Sorry, it is not possible to pay less than";
        public static string Prenotazione_del = "Booking of the";
        public static string Data_pagamento = "Payment date";
        public static string AGGIORNA = "REFRESH";
        public static string Prima_di_prenotare_devi_selezionare_un_servizio = "Attention please, select a service to book";
        public static string Fidelity = "Fidelity";
        public static string Punti = "Points";
        /// <summary>
        /// BASIS and FIDELITY points are separate labels. Sconto_extra and the GOLD message below
        /// cover the extra discount tier.
        /// </summary>
        public static string Punti_BASE = "BASIS points";
        public static string Punti_FIDELITY = "FIDELITY points";
        public static string Sconto_extra = "Extra discount";
        /// <summary>
        /// Ti_mancano ends before a number, and the two fields after it start with "points". For
        /// example, "You are missing" + " 3 " + "points to get an extra discount" reads as one
        /// sentence.
        /// </summary>
        public static string Ti_mancano = "You are missing";
        public static string punti_per_avere_uno_sconto_extra = "points to get an extra discount";
        public static string punti_per_avere_lo_sconto_fidelity = "points to get the fidelity discount!";
        public static string Sei_un_cliente_GOLD_e_hai_diritto_ad_uno_sconto_extra = "Congrats! You are a GOLD customer and you are entitled to an extra discount!";
        public static string Punti_futuri = "Future points";
        public static string Cambia_giorno_per_avere_il_premio = "Pick another day to get the award!";
        public static string Cambia_giorno_per_avere_punti_doppi = "Pick another day to get double points!";
        public static string CAMBIA_SERVIZIO_PER_AVERE_IL_PREMIO = "PLEASE PICK ANOTHER SERVICE TO GET THE AWARD";
        /// <summary>
        /// Prenota_entro_il "Book by" ends before a date. The next value starts with "in order not
        /// to", so a date placed between them completes the sentence.
        /// </summary>
        public static string Prenota_entro_il = "Book by";
        public static string per_non_perdere_i_tuoi_punti_fidelity = "in order not to lose your fidelity points!";
        public static string Problemi_di_accesso_verifica_la_tua_connessione_o_riprova_più_tardi_grazie = "Access problems: please check your connection or try again later. Thank you";
        public static string Clicca_qui_se_vuoi_lasciare_una_nota = "Click here to leave a note";
        /// <summary>
        /// Unlike its neighbours, carta_img holds an image file name rather than display text.
        /// Changing it changes which file is named, not any visible wording.
        /// </summary>
        public static string carta_img = "carta_eng.png";
        public static string Complimenti_hai_rggiunto_il_premio = "Congrats,\r\nyou won the prize!";
        public static string potrai_pagare_un_acconto_il_saldo_dovrai_effettuarlo_presso_l_attività_il_giorno_del_servizio = "You can leave a deposit but you have to pay the balance on the day of the service at the salon.Thank you";
        public static string La_prenotazione_ha_un_premio_da_riscuotere_la_potrai_saldare_subito_dopo_aver_effettuato_il_servizio_grazie = "This booking has a prize to collect! You will pay after receiving the service, thank you.";
        /// <summary>
        /// CONTINUA holds "FORWARD", not a form of "continue". CONTINUA_LO_SHOPPING is the entry
        /// that reads "CONTINUE SHOPPING".
        /// </summary>
        public static string CONTINUA = "FORWARD";
        public static string Codice_amico_opzionale = "Friend code (optional)";
        public static string Amici_presentati = "REFERRED FRIENDS";
        public static string Elenco_amici_presentati = "List of referred friends";
        /// <summary>
        /// The quoted field label inside this value is plain text. It is not read from
        /// Codice_amico_opzionale, whose own text reads "Friend code (optional)", so the two
        /// wordings can differ.
        /// </summary>
        public static string Non_hai_ancora_presentato_nessun_amico_fai_inserire_la_tua_username_nel_campo_Presentato_da_un_amico_opzionale = "You have not referred a friend yet.\r\n\r\nMake your friends enter your username in the 'Referred by a friend' field during their registration.";
        public static string Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio = "Upon cancellation, no refund is provided: less than 24 hours left before the service";
        public static string Ricevuto_rimborso_di = "Received refund of";
        public static string Presenta_un_amico = "Bring a friend";
        public static string CODICE_AMICO = "FRIEND CODE";
        public static string Autorizza_il_pagamento_di = "Authorise the payment of";
        public static string Oppure = "Or";
        /// <summary>
        /// The payment assurance sentence names the payment circuit inside the literal. Nothing
        /// here checks or selects a provider.
        /// </summary>
        public static string Pagamento_sicuro = "Safe payment with 3D technology Secure 2 and with the circuit guaranteed by Stripe.";
        public static string Accetto_i = "I agree to";
        public static string TERMINI_E_CONDIZIONI = "TERMS AND CONDITIONS";
        public static string di_pagamento = "of payment";
        public static string Accettare_i_termini_e_le_condizioni_di_pagamento = "I agree to terms and conditions of payment";
        public static string Problemi_con_metodo_di_pagamento = "Payment issues. Check your payment method, please.";
        public static string Troppo_tardi_l_orario_non_è_più_disponibile = "Too late, this time slot is no longer available.";
        public static string Eliminare_il_metodo_di_pagamento = "Do you want to delete the payment method?";
        public static string Numero_della_carta = "Card number";
        public static string Pagamento_rifiutato = "Payment declined";
        public static string Shop = "Shop";
        public static string Scarica_e_prenota = "Download and book now!";
        public static string Verifica_richieste = "Check requests";
        public static string Prenotato = "Booked";
        public static string In_attesa = "Pending";
        /// <summary>
        /// The seven two-letter day names start with Monday. Do is a valid member name because C#
        /// keywords are case-sensitive and only lower-case do is reserved. Sa holds the same
        /// letters in both languages.
        /// </summary>
        public static string Lu = "Mo";
        public static string Ma = "Tu";
        public static string Me = "We";
        public static string Gi = "Th";
        public static string Ve = "Fr";
        public static string Sa = "Sa";
        public static string Do = "Su";
        /// <summary>
        /// The friend referral notices end here. The next-day confirmation stated in the text is
        /// not computed anywhere in this class.
        /// </summary>
        public static string L_amico_verrà_confermato_il_giorno_seguente_al_servizio = "The Friend will be confirmed the day following the service";
        public static string L_amico_è_confermato = "Friend confirmed";
        /// <summary>
        /// Caricamento "Loading..." and Attendere "Please wait..." end with three separate periods,
        /// not a single ellipsis character, which matters to any code that compares the text.
        /// </summary>
        public static string Caricamento = "Loading...";

    }
}
