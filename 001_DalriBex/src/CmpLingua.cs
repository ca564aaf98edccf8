/*
 * Holds the app's user-facing Italian text as public static string fields that other code reads by
 * name, so each label is defined once and shared. None of the fields is const or readonly, so any
 * code can overwrite one at runtime and every later read sees the new value. Compiled callers
 * never inline these literals. No lookup, formatting or validation happens here; each field is
 * plain data. Some entries are sentence fragments meant to be joined with other text, some carry
 * embedded CRLF breaks or padding spaces, and one holds an image file name rather than words.
 */
using System;

namespace DalriBex
{
    /// <summary>
    /// Being static, the class has no instances, and all access goes through CmpLingua.Name. The
    /// runtime runs the field initializers in declaration order, at or before the first access to
    /// any field. No initializer reads another field, so reordering entries is harmless, and adding
    /// one is just another declaration.
    /// </summary>
    public static class CmpLingua
    {
        /// <summary>
        /// Ok and OK can coexist because C# identifiers are case-sensitive. Their values also
        /// differ in case, so a caller picks the field whose spelling matches the wanted display.
        /// The same pattern repeats for Esci and ESCI and for the morning and afternoon labels
        /// further down.
        /// </summary>
        public static String Ok = "Ok";
        public static String OK = "OK";
        public static String Esci = "Esci";
        public static String Orari = "Orari";
        public static String Prenotazioni = "Prenotazioni";
        public static String Account = "Account";
        public static String Menu = "Menu";
        /// <summary>
        /// Compare ULTIMO_SERVIZIO_SCELTO further down. The two are separate fields, so changing
        /// this text leaves that one as it is.
        /// </summary>
        public static String SERVIZIO_SCELTO = "SERVIZIO SCELTO";
        public static String Non_ci_sono_prenotazioni_in_corso = "Non ci sono prenotazioni in corso";
        public static String PARAMETRI = "PARAMETRI";
        public static String CONTATTI = "CONTATTI";
        public static String BUONI = "BUONI";
        public static String CONDIVIDI = "CONDIVIDI";
        public static String LINGUA = "LINGUA";
        /// <summary>
        /// Apostrophes in the values, as in dell'app, are dropped from the names because an
        /// apostrophe cannot appear in a C# identifier. The same rule turns spaces into underscores
        /// throughout. A name therefore only approximates its text, and the value is what the user
        /// sees.
        /// </summary>
        public static String Mostra_benvenuto_allapertura_dellapp = "Mostra benvenuto all'apertura dell'app";
        public static String Scegli_servizio_allapertura_dellapp = "Scegli servizio all'apertura dell'app";
        public static String Mostra_le_mie_prenotazioni_allapertura_dellapp = "Mostra le mie prenotazioni all'apertura dell'app";
        public static String Elimina_tutte = "Elimina tutte";
        public static String Inserisci = "Inserisci";
        public static String Codice_buono = "Codice buono";
        public static String Descrizione = "Descrizione";
        public static String Messaggio = "Messaggio";
        public static String Scadenza = "Scadenza";
        public static String Elenco_servizi = "Elenco servizi";
        public static String Valore = "Valore";
        /// <summary>
        /// Upper-case headings such as this one and the button captions that follow are stored
        /// already capitalised. Nothing here converts case, so a lower-case variant, where one
        /// exists, is a separate field with its own literal.
        /// </summary>
        public static String MODIFICA_IL_TUO_ACCOUNT = "MODIFICA IL TUO ACCOUNT";
        public static String ELIMINA = "ELIMINA";
        public static String SALVA = "SALVA";
        public static String ESCI = "ESCI";
        public static String Nome = "Nome";
        public static String Cognome = "Cognome";
        public static String Cellulare = "Cellulare";
        public static String Indirizzo_mail = "Indirizzo mail";
        public static String Username = "Username";
        public static String Password = "Password";
        public static String Autorizzo_il_trattamento_dei_dati_personali = "Autorizzo il trattamento dei dati personali secondo il D.l.g.s. 196/2003 e Reg UE 2016/679";
        public static String leggi = "leggi";
        public static String Crea_il_tuo_account = "Crea il tuo account";
        public static String Scrivi_se_vuoi_cambiare_password = "Scrivi se vuoi cambiare password";
        public static String Conferma_password = "Conferma password";
        public static String DATA_DI_NASCITA = "DATA DI NASCITA";
        /// <summary>
        /// This is independent of Crea_il_tuo_account above. The upper-case variant is a separate
        /// literal, so editing one wording leaves the other unchanged.
        /// </summary>
        public static String CREA_IL_TUO_ACOUNT = "CREA IL TUO ACCOUNT";
        public static String CREA_NUOVO_ACCOUNT = "CREA NUOVO ACCOUNT";
        public static String ACCOUNT_ESISTENTE = "ACCOUNT ESISTENTE";
        /// <summary>
        /// Names here may contain accented letters such as à, which C# accepts as Unicode letters.
        /// Callers must write the name with the same character, because an unaccented spelling is a
        /// different identifier and fails to compile.
        /// </summary>
        public static String Se_hai_un_codice_attività_inseriscilo_qui = "Se hai un codice attività inseriscilo qui";
        public static String Se_non_hai_un_codice_attività_seleziona_dove_registrarti = "Se non hai un codice attività seleziona dove registrarti";
        public static String ANNULLA = "ANNULLA";
        public static String SELEZIONA_ATTIVITA = "SELEZIONA ATTIVITA'";
        public static String Attenzione = "Attenzione";
        public static String Inserisci_il_codice_attività = "Inserisci il codice attività";
        /// <summary>
        /// The validation prompts from here down end with a space and an exclamation mark. They are
        /// text only. The checks they describe, such as the 6-character minimum stated in the
        /// password message, are not performed in this class. If a rule changes, the wording here
        /// keeps stating the old rule until it is edited.
        /// </summary>
        public static String Inserire_un_cognome = "Inserire un cognome !";
        public static String Inserire_un_nome = "Inserire un nome !";
        public static String Inserire_un_numero_di_cellulare = "Inserire un numero di cellulare !";
        public static String Inserire_una_username = "Inserire una username !";
        public static String Accettare_il_trattamento_dei_dati_personali = "Accettare il trattamento dei dati personali !";
        public static String Inserire_una_password_di_almento_6_cifre = "Inserire una password di almeno 6 cifre !";
        public static String La_conferma_password_deve_essere_uguale_alla_password = "La conferma password deve essere uguale alla password !";
        public static String Imposta_la_tua_data_di_nascita = "Imposta la tua data di nascita !";
        public static String NON_ORA = "NON ORA";
        public static String La_password_deve_essere_diversa_dalla_username = "La password deve essere diversa dalla username !";
        public static String La_tua_registrazione_è_conclusa = "La tua registrazione è conclusa";
        /// <summary>
        /// The name stops short, but the value is a full sentence about activation and booking that
        /// begins in lower case. Go by the value when deciding where to show it.
        /// </summary>
        public static String grazie_per_esserti_registrato_appena = "grazie per esserti registrato, appena possibile il tuo account verrà attivato e potrai prenotare.";
        public static String Vuoi_impostare_una_foto_per_il_tuo_account = "Vuoi impostare una foto per il tuo account ?";
        /// <summary>
        /// This is the activation notice for a salon. The fields further down repeat it for other
        /// kinds of business and in a generic form. Each variant is reached only by its own name,
        /// so this class does no choosing among them.
        /// </summary>
        public static String Appena_possibile_il_salone_attiverà_il_tuo_account_e_potrai_prenotare = "Appena possibile il salone attiverà il tuo account e potrai prenotare";
        public static String non_puoi_modificare_i_tuoi_dati = "non puoi modificare i tuoi dati, il tuo account potrebbe non essere ancora stato attivato, riprova più tardi !";
        /// <summary>
        /// The trailing dots are three separate period characters, not one ellipsis symbol. The
        /// same holds for Attendere, Connessione_attendere and Caricamento.
        /// </summary>
        public static String Ricezione_orari_liberi = "Ricezione orari liberi...";
        public static String Servizio_eseguito_da = "Servizio eseguito da";
        public static String Clicca_qui_se_vuoi_lasciare_una_nota = "Clicca qui se vuoi lasciare una nota";
        public static String PRENOTA = "PRENOTA";
        public static String IMPOSTA_UN_PROMEMORIA_PER_CONFERMARE_LA_TUA_PRENOTAZIONE = "IMPOSTA UN PROMEMORIA PER CONFERMARE LA TUA PRENOTAZIONE";
        /// <summary>
        /// These reminder choices carry their hour counts only as text. No numeric value is stored
        /// here, so code that schedules a reminder cannot derive 1, 3 or 24 hours from these
        /// fields.
        /// </summary>
        public static String _1_ORA_PRIMA = "1 ORA PRIMA";
        public static String _3_ORE_PRIMA = "3 ORE PRIMA";
        public static String _24_ORE_PRIMA = "24 ORE PRIMA";
        public static String La_tua_prenotazione_è_stata_accettata = "La tua prenotazione è stata accettata !";
        public static String Con = "Con";
        public static String invia_messaggio= "invia messaggio";
        /// <summary>
        /// The value ends with DI and has no trailing space or colon, so whatever is appended to
        /// name the booking needs its own separator. ELIMINARE_LA_RICHIESTA_DI further down has the
        /// same shape.
        /// </summary>
        public static String ELIMINARE_LA_PRENOTAZIONE_DI = "ELIMINARE LA PRENOTAZIONE DI";
        /// <summary>
        /// This field and the next are two halves of one notice. The first stops without
        /// punctuation or a trailing space, and the second starts in lower case, so joining them
        /// directly would fuse the last and first words. Any service name placed between them also
        /// needs spaces around it.
        /// </summary>
        public static String In_questo_orario_non_ce_tempo_sufficiente_per_effettuare = "In questo orario non c'è tempo sufficiente per effettuare";
        public static String prova_a_selezionare_un_altro_servizio = "prova a selezionare un altro servizio !";
        /// <summary>
        /// From here on the declarations switch between string and String. Both are aliases of
        /// System.String, so the mix has no effect on type or behaviour; String resolves through
        /// the using directive at the top.
        /// </summary>
        public static string SONO_AL_COMPLETO = "SONO AL COMPLETO";
        public static string AVVISAMI_SE_SI_LIBERA_UN_POSTO = "AVVISAMI SE SI LIBERA UN POSTO";
        public static string una_notifica_ti_verrà_inviata_non_appena_ci_sarà_un_orario_libero = "una notifica ti verrà inviata non appena ci sarà un orario libero";
        /// <summary>
        /// Time-of-day labels come in several forms: this lower-case heading, the upper-case
        /// MATTINO, POMERIGGIO and INDIFFERENTE here, the title-case Mattino, Pomeriggio and
        /// Indifferente further down, and the short forms Pomerig and Mattin. Each one is a
        /// separate literal, so a wording change must be made in every form that should follow it.
        /// </summary>
        public static string preferenza_orari = "preferenza orari";
        public static string MATTINO = "MATTINO";
        public static string POMERIGGIO = "POMERIGGIO";
        public static string INDIFFERENTE = "INDIFFERENTE";
        public static string Confermato = "Confermato";
        public static string richiesta_accettata = "Richiesta accettata !";
        public static string ELIMINARE_LA_RICHIESTA_DI = "ELIMINARE LA RICHIESTA DI";
        public static string Prenotazione_rifiutata = "Prenotazione rifiutata !";
        /// <summary>
        /// The embedded \r\n splits the message across two lines. A control that honours line
        /// breaks shows 'Problemi di connessione !' above 'riprova più tardi grazie'.
        /// </summary>
        public static String Problemi_di_connessione_riprova_più_tardi_grazie = "Problemi di connessione !\r\nriprova più tardi grazie";
        /// <summary>
        /// This message is also two lines, broken after NON ESEGUO.
        /// </summary>
        public static string NON_ESEGUO_QUESTO_SERVIZIO = "NON ESEGUO\r\nQUESTO SERVIZIO";
        public static String Mattino = "Mattino";
        public static String Pomeriggio = "Pomeriggio";
        public static String Indifferente = "Indifferente";
        /// <summary>
        /// Four more activation variants follow: generic, car wash, fitness centre, and a second
        /// generic one with reordered wording. They differ only in the text, and nothing ties a
        /// variant to a business kind within this class.
        /// </summary>
        public static String Appena_possibile_verrà_attivato_il_tuo_account_e_potrai_prenotare = "Appena possibile verrà attivato il tuo account e potrai prenotare";
        public static String Appena_possibile_il_lavaggio_attiverà_il_tuo_account_e_potrai_prenotare = "Appena possibile il lavaggio attiverà il tuo account e potrai prenotare";
        public static String Appena_possibile_il_centro_fitness_attiverà_il_tuo_account_e_potrai_prenotare = "Appena possibile il centro fitness attiverà il tuo account e potrai prenotare";
        public static String Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare = "Appena possibile il tuo account verrà attivato e potrai prenotare";
        /// <summary>
        /// Prompts to pick a business come in two families, each with one member per business kind.
        /// One family uses mixed-case 'Clicca in alto' wording and the other upper-case 'CLICCA
        /// QUI' wording. The generic member of the first family is named un_attività while its
        /// value reads un'attività, so go by the value.
        /// </summary>
        public static String Clicca_in_alto_e_scegli_un_salone = "Clicca in alto e scegli un salone";
        public static String Clicca_in_alto_e_scegli_uno_studio = "Clicca in alto e scegli uno studio";
        public static String Clicca_in_alto_e_scegli_un_lavaggio = "Clicca in alto e scegli un lavaggio";
        public static String Clicca_in_alto_e_scegli_una_palestra = "Clicca in alto e scegli una palestra";
        public static String Clicca_in_alto_e_scegli_un_attività = "Clicca in alto e seleziona un'attività";
        public static String CLICCA_QUI_E_SELEZIONA_UN_SALONE = "CLICCA QUI E SELEZIONA UN SALONE";
        public static String CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP = "CLICCA QUI E SELEZIONA UN FISIOAPP";
        public static String CLICCA_QUI_E_SELEZIONA_UN_LAVAGGIO = "CLICCA QUI E SELEZIONA UN LAVAGGIO";
        public static String CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA = "CLICCA QUI E SELEZIONA UNA PALESTRA";
        /// <summary>
        /// This is the upper-case prompt for choosing where to register. It pairs with the two 'Se
        /// hai / Se non hai un codice attività' hints near the account texts above.
        /// </summary>
        public static String CLICCA_E_SELEZIONA_DOVE_REGISTRARTI = "CLICCA E SELEZIONA DOVE REGISTRARTI";
        public static String MESSAGGIO = "MESSAGGIO";
        public static String ULTIMO_SERVIZIO_SCELTO = "ULTIMO SERVIZIO SCELTO";
        public static String  Richieste = "Richieste";
        public static String Descrizione_non_disponibile = "Descrizione non disponibile";
        public static String La_fotocamera_non_è_disponibile = "La fotocamera non è disponibile!";
        public static String Non_è_disponibile_una_connessione_verificare = "Non è disponibile una connessione, verificare!";
        public static String Avviso = "Avviso";
        /// <summary>
        /// A name may begin with an accented capital such as È, since C# treats it as a letter. The
        /// value is a yes/no question, and SI and NO further down are separate upper-case fields.
        /// </summary>
        public static String È_disponibile_una_versione_più_aggiornata_dellapp_vuoi_aggiornarla = "È disponibile una versione più aggiornata dell'app, vuoi aggiornarla?";
        public static String SI = "SI";
        /// <summary>
        /// The value has a space before and after its \r\n and also ends with a space. The second
        /// line therefore starts indented by one space, and any text appended directly follows
        /// after that trailing space.
        /// </summary>
        public static String Per_ringraziarti_della_tua_recensione= "Per ringraziarti della tua recensione avrai un buono da utilizzare sul prossimo appuntamento. \r\n Il tuo aiuto migliorerà i nostri servizi! ";
        public static string Ti_ringraziamo_per_il_tuo_aiuto_migliorerà_i_nostri_servizi = "Ti ringraziamo per il tuo aiuto, migliorerà i nostri servizi!";
        public static String La_tua_recensione_sarà_pubblicata_sul_nostro_sito_web = "La tua recensione sarà pubblicata sul nostro sito web";
        public static String La_tua_recensione_sarà_privata_e_visibile_solo_dal_titolare_dellattività = "La tua recensione sarà privata e visibile solo dal titolare dell'attività";
        public static String Accedi_al_tuo_account = "Accedi al tuo account";
        public static String TITOLO = "TITOLO";
        public static String IMPOSTA_UNA_FOTO = "IMPOSTA UNA FOTO";
        public static String CONFERMA = "CONFERMA";
        /// <summary>
        /// These three time labels, like Nato_il and Morto_il a few fields below, carry no colon or
        /// trailing space. A value shown after any of them needs its own separator.
        /// </summary>
        public static String Ora_ritrovo = "Ora ritrovo";
        public static String Ora_funzione = "Ora funzione";
        public static String Ora_cimitero = "Ora cimitero";
        public static String Nato_il = "Nato il";
        public static String Morto_il = "Morto il";
        public static String INVIA = "INVIA";
        public static String CAMBIA = "CAMBIA";
        public static String SCEGLI_IL_SERVIZIO = "SCEGLI IL SERVIZIO";
        public static String SELEZIONA_UN_NEGOZIO = "SELEZIONA UN NEGOZIO";
        public static String ACCEDI = "ACCEDI";
        public static String CHIAMA = "CHIAMA";
        public static String PRENOTAZIONI_EFFETTUATE = "PRENOTAZIONI EFFETTUATE";
        public static String SALVA_NOTA = "SALVA NOTA";
        public static String RICHIESTE_IN_CODA = "RICHIESTE IN CODA";
        public static String Non_ci_sono_richieste_in_coda = "Non ci sono richieste in coda";
        /// <summary>
        /// Con_ holds 'Con: ' with a colon and a trailing space, while Con above is the bare word.
        /// Appending a name X to Con_ gives 'Con: X' with no extra separator; appending to Con
        /// needs one.
        /// </summary>
        public static String Con_ = "Con: ";
        public static String Il_tuo_buono_è_stato_attivato = "Il tuo buono è stato attivato";
        public static String ATTIVAZIONE_BUONO = "ATTIVAZIONE BUONO";
        public static String Inserisci_il_codice_del_buono_ricevuto = "Inserisci il codice del buono ricevuto";
        public static String HAI_RICEVUTO_UN_BUONO = "HAI RICEVUTO UN BUONO ?";
        public static String Vuoi_cancellare_tutte_le_notifiche = "Vuoi cancellare tutte le notifiche?";
        public static String NOTIFICHE = "NOTIFICHE";
        public static String Attendere = "Attendere...";
        public static String Servizio = "Servizio";
        public static String Non_ci_sono_notifiche = "Non ci sono notifiche";
        public static String Libero = "Libero";
        public static String AUTO_AL_COMPLETO = "AUTO AL COMPLETO";
        /// <summary>
        /// The double \r\n inserts an empty line, so the text renders as three lines: 'Clicca qui
        /// ', an empty line, and ' per contattarci' with one leading space. The
        /// Clicca_qui_una_notifica_ti_avviserà value a few fields below uses the same layout.
        /// </summary>
        public static String Clicca_qui_per_contattarci = "Clicca qui \r\n\r\n per contattarci";
        /// <summary>
        /// IN_FERIE and fino_al are padded with spaces and line breaks. Tracing IN_FERIE + fino_al
        /// + X: the first line is '   IN FERIE      fino al ', with six spaces in the middle (two
        /// trailing plus four leading). An empty line follows, then '   X' indented three spaces.
        /// Trimming either value changes that layout.
        /// </summary>
        public static String IN_FERIE = "   IN FERIE  ";
        public static String fino_al = "    fino al \r\n\r\n   ";
        public static String Clicca_qui_se_hai_dimenticato_la_username_o_la_password = "Clicca qui se hai dimenticato la username o la password";
        public static String Clicca_qui_una_notifica_ti_avviserà_se_si_libererà_un_posto = "Clicca qui \r\n\r\n una notifica ti avviserà se si libererà un posto";
        public static String Per_questo_servizio_non_ci_sono_orari_disponibili = "Per questo servizio \r\n non ci sono orari disponibili";
        public static String NO = "NO";
        public static String Connessione_attendere = "Connessione, attendere... ";
        /// <summary>
        /// Pomerig is a shortened afternoon label ending in a period. Mattin holds the full word
        /// 'Mattino', identical to Mattino above, so short and long morning labels render the same.
        /// </summary>
        public static String Pomerig = "Pomerig.";
        public static String Mattin = "Mattino";
        public static String Eliminare_l_account = "Elminare l'account?";
        public static String Account_non_trovato = "Account non trovato!";
        public static String PROBLEMI_DI_ACCESSO = "PROBLEMI DI ACCESSO!";
        public static String MESSAGGIO_DI_SERVIZIO = "MESSAGGIO DI SERVIZIO";
        public static String AVVISO = "AVVISO";
        /// <summary>
        /// These are date-field placeholders. The names follow English day, month and year letters,
        /// but the values are Italian initials: DD holds 'GG' and YYYY holds 'AAAA'. Only MM has a
        /// value equal to its name. Nothing in this class treats them as format patterns.
        /// </summary>
        public static String DD = "GG";
        public static String MM = "MM";
        public static String YYYY = "AAAA";
        public static String Problemi_di_accesso_verifica_username_e_password = "Problemi di accesso, verifica username e password !";
        public static String Problemi_di_accesso_riprova_più_tardi_grazie = "Problemi di accesso riprova più tardi grazie !";
        /// <summary>
        /// This field and La_password_non_può_contenere_il_carattere further down are separate
        /// literals with near-identical wording. The later one uses 'può' instead of 'deve' and
        /// adds a trailing space after the quoted '/'. Editing one leaves the other as it was.
        /// </summary>
        public static string La_password_non_deve_contenere_il_carattere = "La password non deve contenere il carattere '/'";
        public static String Recupero_password = "Recupero password";
        public static String Inserisci_la_tua_mail_per_ricevere = "Inserisci la tua mail per ricevere la procedura di variazione della tua password.";
        public static String Ti_abbiamo_inviato_una_mail_con_un_link = "Ti abbiamo inviato una mail con un link per effettuare la variazione della password.";
        public static String LOGOUT = "LOGOUT";
        /// <summary>
        /// The suspension notice is repeated per business kind: salon, generic business, car wash
        /// and gym. The variants differ only in whom the user is told to contact, mirroring the
        /// activation and picker families above.
        /// </summary>
        public static String Il_tuo_account_è_stato_sospeso_salone = "Il tuo account è stato sospeso, per maggiori informazioni contatta il salone.";
        public static String Il_tuo_account_è_stato_sospeso_attività = "Il tuo account è stato sospeso, per maggiori informazioni contatta l'attività.";
        public static String Il_tuo_account_è_stato_sospeso_lavaggio = "Il tuo account è stato sospeso, per maggiori informazioni contatta il lavaggio.";
        public static String Il_tuo_account_è_stato_sospeso_palestra = "Il tuo account è stato sospeso, per maggiori informazioni contatta la palestra.";
        public static String Vuoi_eliminare_il_tuo_account_o_effettuare_solo_il_logout = "Vuoi eliminare il tuo account o effettuare solo il logout ?";
        public static String Nessuna_attività_ancora_in_questa_provincia  = "Nessuna attività ancora in questa provincia";
        public static String Salone = "Salone";
        public static String Lavaggio = "Lavaggio";
        public static String Attività = "Attività";
        public static String Barbiere = "Barbiere";
        /// <summary>
        /// Nessun and ancora_in_questa_provincia are sentence pieces without edge spaces. With
        /// single spaces around a kind word such as Salone, they read 'Nessun Salone ancora in
        /// questa provincia !'. Nessuna_attività_ancora_in_questa_provincia above is the ready-made
        /// full sentence.
        /// </summary>
        public static String Nessun = "Nessun";
        public static String ancora_in_questa_provincia = "ancora in questa provincia !";
        public static String SELEZIONA_IL_SALONE = "SELEZIONA IL SALONE";
        public static String Codice_attività_non_valido = "Codice attività non valido !";
        public static String ERRORE_ELIMINAZIONE = "ERRORE ELIMINAZIONE";
        public static String Problemi_di_accesso_al_calendario = "Problemi di accesso al calendario !";
        public static String Nota_modificata = "Nota modificata";
        public static String Inserisci_un_messaggio_da_inviare = "Inserisci un messaggio da inviare !";
        /// <summary>
        /// These call-button captions come one per business kind, matching the suspension and
        /// picker families.
        /// </summary>
        public static String CHIAMA_IL_SALONE = "CHIAMA IL SALONE";
        public static String CHIAMA_L_ATTIVITA = "CHIAMA L'ATTIVITA'";
        public static String CHIAMA_IL_LAVAGGIO = "CHIAMA IL LAVAGGIO";
        public static String CHIAMA_LA_PALESTRA = "CHIAMA LA PALESTRA";
        public static String Buongiorno = "Buongiorno";
        public static String Buonasera = "Buonasera";
        /// <summary>
        /// The limit of 5 accounts lives only in this text. No count is kept or enforced in this
        /// class.
        /// </summary>
        public static String Puoi_inserire_al_massimo_5_account = "Puoi inserire al massimo 5 account !";
        public static String Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account = "Per effettuare una prenotazione devi prima creare il tuo account!";
        public static String CREA = "CREA";
        public static String SELEZIONA  = "SELEZIONA";
        /// <summary>
        /// The prompts for missing username and password end with ' !' like the other validation
        /// messages. The password rule about '/' appears twice, as two independent literals.
        /// </summary>
        public static String Inserirci_la_tua_username = "Inserirci la tua username !";
        public static String Inserirsci_la_tua_password = "Inserirsci la tua password !";
        public static String ACCOUNT_NON_TROVATO = "ACCOUNT NON TROVATO";
        public static String Inserire_un_indirizzo_mail = "Inserire un indirizzo mail !";
        public static String La_username_non_può_finire_con_un_punto = "La username non può finire con un punto !";
        public static String La_username_non_può_contenere_spazi = "La username non può contenere spazi !";
        public static String La_username_non_può_contenere_caratteri_speciali = "La username non può contenere caratteri speciali !";
        public static String La_password_non_può_contenere_il_carattere = "La password non può contenere il carattere '/' ";
        public static String Problemi_con_la_registrazione_riprovare_più_tardi_grazie = "Problemi con la registrazione, riprovare più tardi grazie";
        public static String Vuoi_annullare_la_tua_recensione = "Vuoi annullare la tua recensione ?";
        public static String Clicca_sulle_stelline_che_ci_meritiamo = "Clicca sulle stelline che ci meritiamo !";
        public static String Scrivi_una_breve_recensione_grazie = "Scrivi una breve recensione, grazie.";
        public static String Errore_invio_riprovare = "Errore invio, riprovare !";
        public static String Completato = "Completato";
        public static String Grazie_mille_per_la_tua_recensione = "Grazie mille per la tua recensione !";
        public static String Errore_prego_riprovare = "Errore, prego riprovare !";
        public static String Prenotazione_di = "Prenotazione di";
        /// <summary>
        /// These share lines differ only in the app name they promote. The shorter
        /// Scarica_e_prenota further down has no name and no trailing ' !'.
        /// </summary>
        public static String Scarica_e_prenota_con_DalriBex = "Scarica e prenota con DalriBex !";
        public static String Scarica_e_prenota_con_BookApp = "Scarica e prenota con BookApp !";
        public static String Scarica_e_prenota_con_CarWashApp = "Scarica e prenota con CarWashApp !";
        public static String Scarica_e_prenota_con_FisioTime = "Scarica e prenota con FisioTime !";
        public static String Scarica_e_prenota_con_FitnessTime = "Scarica e prenota con FitnessTime !";
        public static String Scarica_e_prenota_con_TimeBeauty = "Scarica e prenota con TimeBeauty !";
        /// <summary>
        /// Shop vocabulary begins here: catalogue field labels, then cart, order and availability
        /// messages.
        /// </summary>
        public static String Negozio = "Negozio";
        public static String PREFERITI = "PREFERITI";
        public static String Prezzo = "Prezzo";
        public static String Quantità = "Quantità";
        public static String Minimo = "Minimo";
        public static String Categoria = "Categoria";
        public static String Fornitore = "Fornitore";
        /// <summary>
        /// Genere is the field label, and Uomo, Donna and Unisex below are its three value texts.
        /// </summary>
        public static String Genere = "Genere";
        public static String Codice = "Codice";
        public static String Barcode = "Barcode";
        public static String Informazioni = "Informazioni";
        public static String Contenuto = "Contenuto";
        public static String Nota = "Nota";
        public static String Correlati = "Correlati";
        public static String Immagini = "Immagini";
        public static String Preferito = "Preferito";
        public static String Uomo = "Uomo";
        public static String Donna = "Donna";
        public static String Unisex = "Unisex";
        /// <summary>
        /// The cart confirmations and the two removal questions are separate fields. The
        /// single-product question asks about 'il prodotto', while the empty-cart question asks
        /// about 'i prodotti'.
        /// </summary>
        public static String Il_prodotto_è_stato_inserito_nel_carrello = "Il prodotto è stato inserito nel carrello.";
        public static String Errore_inserimento_prodotto_nel_carrello= "Errore inserimento prodotto nel carrello";
        public static String Elimina_il_prodotto_dal_carrello = "Elimina il prodotto dal carrello ?";
        public static String Nessun_prodotto_nel_carrello = "Nessun prodotto nel carrello";
        public static String Non_è_permesso_l_accesso_alla_galleria_immagini = "Non è permesso l'accesso alla galleria immagini!";
        public static String SVUOTA_CARRELLO = "SVUOTA CARRELLO";
        public static String Eliminare_i_prodotti_dal_carrello = "Eliminare i prodotti dal carrello ?";
        public static String Il_carrello_è_stato_svuotato = "Il carrello è stato svuotato";
        public static String Non_ci_sono_prodotti_in_cassa = "Non ci sono prodotti in cassa";
        public static String PRODOTTI = "PRODOTTI";
        public static String PRODOTTO = "PRODOTTO";
        public static String CATEGORIE = "CATEGORIE";
        public static String VAI_AL_CARRELLO = "VAI AL CARRELLO";
        public static String Il_tuo_carrello = "Il tuo carrello";
        public static String AGGIUNGI_AL_CARRELLO = "AGGIUNGI AL CARRELLO";
        public static String Totale = "Totale";
        public static String OFFERTA = "OFFERTA";
        public static String CONFERMA_CARRELLO = "CONFERMA CARRELLO";
        public static String Confermare_il_carrello = "Confermare il carrello?";
        public static String Nessun_ordine_in_corso = "Nessun ordine in corso";
        public static String I_tuoi_ordini = "I tuoi ordini";
        public static String Ordine_del = "Ordine del";
        public static String Il_tuo_ordine = "Il tuo ordine";
        public static String Hai_un_carrello_non_confermato = "Hai un carrello non confermato";
        public static String Al_momento_non_disponibile = "Al momento non disponibile";
        /// <summary>
        /// This sold-out label embeds PREORDINA in parentheses. The standalone PREORDINA button
        /// text is a separate field, so editing one does not update the other.
        /// </summary>
        public static String Esaurito_preordina = "Esaurito (PREORDINA)";
        /// <summary>
        /// These are two pairs of order-state labels: paid and unpaid, fulfilled and unfulfilled.
        /// </summary>
        public static String Pagato = "Pagato";
        public static String Da_pagare = "Da pagare";
        public static String Evaso = "Evaso";
        public static String Da_evadere = "Da evadere";
        /// <summary>
        /// The name speaks of an order received, but the value is a two-line confirmation. It also
        /// states a 60-minute window after which the order can no longer be cancelled. That
        /// duration exists only as text; nothing in this class measures it.
        /// </summary>
        public static String Il_tuo_ordine_è_stato_ricevuto_potrai_ritirarlo_presso_il_negozio = "Ordine confermato. Potrai ritirare e pagare i prodotti in negozio quando preferisci.\r\nTi ricordiamo che dopo 60 minuti l'ordine non sarà più annullabile.";
        public static String CLICCA_E_CAMBIA_SERVIZIO = "CLICCA E CAMBIA SERVIZIO";
        public static String Eliminare_l_ordine = "Eliminare l'ordine?";
        public static String Il_negozio_non_ha_ancora_articoli_in_vendita = "Il negozio non ha ancora articoli in vendita";
        public static string Accetto_i_termini_e_le_condizioni_d_uso = "Accetto i termini e le condizioni d'uso";
        public static string Accettare_i_termini_e_le_condizioni_d_uso = "Accettare i termini e le condizioni d'uso";
        public static string Ritira_e_paga_in_negozio = "Ritira e paga in negozio";
        public static string PREORDINA = "PREORDINA";
        public static string Verrai_avvisato_quando_il_prodotto_sarà_disponibile = "Verrai avvisato quando il prodotto sarà disponibile";
        public static string Preordina_e_verrai_avvisato_appena_sarà_disponibile = "Preordina e verrai avvisato appena sarà disponibile";
        public static string SELEZIONA_FONTE = "SELEZIONA LA FONTE";
        /// <summary>
        /// These are scan and validation messages for a QR-code certificate. The first one breaks
        /// onto a second line after 'non riconosciuto'.
        /// </summary>
        public static String GreenPass_non_riconosciuto_riprovare_con_una_foto_migliore = "GREEN PASS non riconosciuto\r\ninquadra un immagine con il solo QR CODE o riprova con una foto migliore";
        public static String Il_tuo_green_pass_è_stato_validato = "Il tuo green pass è stato validato";
        public static string Vuoi_inviare_ora_il_tuo_GREEN_PASS = "Vuoi inviare ora il tuo GREEN PASS?";
        public static string Non_avvisarmi_più = "Non avvisarmi più";
        public static string VALIDATO_PER_LA_DATA_ODIERNA= "VALIDATO PER LA DATA ODIERNA";
        public static string DA_VALIDARE_NEL_GIORNO_DELL_APPUNTAMENTO = "DA VALIDARE NEL GIORNO DELL'APPUNTAMENTO";
        /// <summary>
        /// The double \r\n leaves a blank line between the access problem and the question about
        /// permissions.
        /// </summary>
        public static String Problemi_di_accesso_a_memoria_o_fotocamera_verificare_le_autorizzazioni_dell_app = "Problemi di accesso a memoria o fotocamera.\r\n\r\nVerificare le autorizzazioni dell'app?";
        public static String Modulo_di_verifica_non_disponibile = "Modulo di verifica non disponibile";
        public static String Hai_un_attività = "Hai un' attività?";
        public static String clicca_qui_e_scarica_il_gestionale = "Clicca qui e scarica il gestionale";
        public static String Servizio_non_selezionato = "Servizio non selezionato";
        public static String Naviga = "NAVIGA";
        public static String Errore_nella_posizione = "Errore nella posizione!";
        /// <summary>
        /// The names are mixed case, but both values are upper case. Go by the value when matching
        /// other headings.
        /// </summary>
        public static String Imposta_pagamenti = "IMPOSTA PAGAMENTI";
        public static String Elenco_pagamenti = "ELENCO PAGAMENTI";
        public static String Non_hai_ancora_impostato_il_tuo_metodo_di_pagamento_vuoi_impostarlo_ora = "Non hai ancora impostato il tuo metodo di pagamento, vuoi impostarlo ora?";
        public static String Rimborsato = "Rimborsato";
        public static String La_carta_è_stata_aggiunta_correttamente = "La carta è stata aggiunta correttamente";
        public static String cliente_già_presente = "cliente già presente";
        public static String Impostazioni_pagamento = "Impostazioni pagamento";
        public static String Aggiungi_carta = "Aggiungi carta";
        /// <summary>
        /// These are card-entry validation prompts. As with the account checks, the rules they name
        /// (valid month, year, card number, CVC) are not checked in this class.
        /// </summary>
        public static String Inserire_un_mese_di_scadenza_valido = "Inserire un mese di scadenza valido";
        public static String Inserire_un_anno_di_scadenza_valido = "Inserire un anno di scadenza valido";
        public static String Inserire_un_numero_di_carta_valido = "Inserire un numero di carta valido";
        public static String Inserire_il_codice_Cvc = "Inserire il codice Cvc";
        public static String Errore_verifica_carta = "Errore verifica carta";
        public static string Vuoi_effettuare_ora_il_pagamento = "Vuoi effettuare ora il pagamento?";
        public static string PAGA_TOTALE = "PAGA TOTALE";
        public static string PAGA_ACCONTO = "PAGA ACCONTO";
        /// <summary>
        /// The value ends with 'del' and has no trailing space, so an amount or percentage appended
        /// after it needs a separator. E_richiesto_il_pagamento further down is the shorter form
        /// that stops at 'pagamento'.
        /// </summary>
        public static string E_richiesto_il_pagamento_del = "É richiesto il pagamento del";
        public static string Acconto = "Acconto";
        public static string Totale_scontato = "Totale scontato";
        public static string Orario = "Orario";
        public static string Operatore = "Operatore";
        public static string Vuoi_impostare_un_metodo_di_pagamento = "Vuoi impostare un metodo di pagamento?";
        public static string Devi_prima_impostare_un_metodo_di_pagamento = "Devi prima impostare un metodo di pagamento";
        public static string Pagamento_effettuato = "Pagamento effettuato";
        public static string Il_saldo_verrà_addebitato_24_ore_prima_del_servizio = "Il saldo verrà addebitato 24 ore prima del servizio";
        public static string L_importo_verrà_addebitato_24_ore_prima_del_servizio = "L'importo verrà addebitato 24 ore prima del servizio";
        public static string Pagamento_parziale = "Pagamento parziale";
        public static string Saldo = "Saldo";
        /// <summary>
        /// This value ends with 'con' and has no trailing space. Procedi_al_pagamento_di, two
        /// fields below, does end with a space, so the two behave differently when text is appended
        /// directly.
        /// </summary>
        public static string Procedere_al_saldo_del_pagamento_con = "Procedere al saldo del pagamento con";
        public static string Prezzo_totale = "Prezzo totale";
        public static string Procedi_al_pagamento_di = "Procedi al pagamento di ";
        public static string PAGA = "PAGA";
        public static string E_stato_effettuato_il_rimborso = "É stato effettuato il rimborso";
        /// <summary>
        /// Cancellation-policy texts follow, up to the Pagamento field. Most are full sentences
        /// without a final period. Four end mid-phrase, at 'un massimo di', 'di', 'meno' and 'di',
        /// with no trailing space, so anything appended to them, such as an amount, needs a
        /// separating space.
        /// </summary>
        public static string E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo = "E' possibile la cancellazione senza costi fino a 24 ore prima del servizio, successivamente ti verrà addebitato il saldo";
        /// <summary>
        /// The value begins in lower case with no leading space, so text placed before it needs its
        /// own separator.
        /// </summary>
        public static string di_spese_di_gestione = "di spese di gestione";
        public static string COMPLETA_PAGAMENTO = "COMPLETA PAGAMENTO";
        public static string Ci_piacerebbe_una_tua_opinione = "Ci piacerebbe una tua opinione";
        public static string CONTINUA_LO_SHOPPING = "CONTINUA LO SHOPPING";
        public static string ACCONSENTI = "ACCONSENTI";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_l_importo_pagato = "Con la cancellazione ti verrà rimborsato l'importo pagato";
        public static string Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto = "Con la cancellazione non è previsto il rimborso dell'acconto";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsato_l_acconto = "Con la cancellazione fino a 24 ore prima del servizio ti verrà rimborsato l'acconto";
        public static string Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo = "Con la cancellazione non è previsto il rimborso dell'acconto, 24 ore prima del servizio ti verrà addebitato il saldo";
        public static string Con_la_cancellazione_non_è_previsto_alcun_rimborso = "Con la cancellazione non è previsto alcun rimborso";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Con la cancellazione fino a 24 ore prima del servizio ti verrà rimborsata la differenza tra acconto e totale";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_non_sono_previsti_rimborsi = "Con la cancellazione 24 ore prima del servizio non sono previsti rimborsi";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di = "Con la cancellazione ti verrà rimborsato il totale meno le spese di gestione fino ad un massimo di";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di = "Con la cancellazione ti verrà rimborsato l'importo totale meno le spese di gestione di";
        public static string Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_non_ti_verrà_addebitato_nessun_importo = "Con la cancellazione fino a 24 ore prima del servizio non ti verrà addebitato nessun importo";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Con la cancellazione 24 ore prima del servizio ti verrà rimborsata la differenza tra acconto e totale";
        public static string Con_la_cancellazione_24_ore_prima_del_servizio_non_è_previsto_alcun_rimborso = "Con la cancellazione 24 ore prima del servizio non è previsto alcun rimborso";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_l_acconto_meno = "Con la cancellazione ti verrà rimborsato l'acconto meno";
        public static string Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_lacconto_e_le_spese_di_gestione_di = "Con la cancellazione ti verrà rimborsato il totale meno l'acconto e le spese di gestione di";
        public static string Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = "Con la cancellazione del servizio ti verrà rimborsata la differenza tra acconto e totale";
        public static string Pagamento = "Pagamento";
        /// <summary>
        /// These two payment-verification prompts name a different mobile payment service each.
        /// Each is a separate literal.
        /// </summary>
        public static string Verifica_il_tuo_metodo_di_pagamento_in_WALLET = "Verifica il tuo metodo di pagamento in WALLET";
        public static string Verifica_il_tuo_metodo_di_pagamento_in_Google_Pay = "Verifica il tuo metodo di pagamento in Google Pay";
        public static string Metodo_di_pagamento = "Metodo di pagamento";
        /// <summary>
        /// Errore, Richiesta, Confermo and Elimino each end with a space, so more text can follow
        /// directly: Errore + "42" yields "Errore 42". Trimming the value would fuse the words.
        /// Tipo, Sconto and Data just below have no such space.
        /// </summary>
        public static String Errore = "Errore ";
        public static String Richiesta = "Richiesta ";
        public static String Confermo = "Confermo ";
        public static String Elimino = "Elimino ";
        public static String Tipo = "Tipo";
        public static String Sconto = "Sconto";
        public static String Data = "Data";
        /// <summary>
        /// The value starts with a lower-case 'non' and no leading space, so it reads as a
        /// predicate. A subject X placed before it needs a space: X + " " + value gives 'X non ha
        /// ancora attivato il pagamento con l' app'.
        /// </summary>
        public static string Non_ha_attivato_il_pagamento_con_lapp = "non ha ancora attivato il pagamento con l' app";
        public static string Mi_spiace = "Mi spiace";
        public static string Non_puoi_eliminare_una_prenotazione_passata = "Non puoi eliminare una prenotazione passata";
        public static string E_richiesto_il_pagamento = "É richiesto il pagamento";
        public static string Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento = "Imposta un indirizzo email per le ricevute di pagamento";
        public static string Indirizzo_email_non_valido = "Indirizzo email non valido";
        public static string Operazione_annullata = "Operazione annullata";
        /// <summary>
        /// The value ends with 'a' and has no trailing space, so an appended amount needs a
        /// separating space.
        /// </summary>
        public static string Impossibile_effettuare_il_pagamento_di_un_importo_inferiore_a = "Impossibile effettuare il pagamento di un importo inferiore a";
        public static string Prenotazione_del = "Prenotazione del";
        public static string Data_pagamento = "Data pagamento";
        public static string AGGIORNA = "AGGIORNA";
        public static string Prima_di_prenotare_devi_selezionare_un_servizio = "Prima di prenotare devi selezionare un servizio!";
        public static string Fidelity = "Fidelity";
        public static string Punti = "Punti";
        public static string Punti_BASE = "Punti BASE";
        public static string Punti_FIDELITY = "Punti FIDELITY";
        public static string Sconto_extra = "Sconto extra";
        /// <summary>
        /// Ti_mancano and either punti_per_avere_uno_sconto_extra or
        /// punti_per_avere_lo_sconto_fidelity form two halves with a number between them, and none
        /// has edge spaces. Joined with single spaces around 30, they read 'Ti mancano 30 punti per
        /// avere uno sconto extra'. Prenota_entro_il and per_non_perdere_i_tuoi_punti_fidelity pair
        /// the same way around a date.
        /// </summary>
        public static string Ti_mancano = "Ti mancano";
        public static string punti_per_avere_uno_sconto_extra = "punti per avere uno sconto extra";
        public static string punti_per_avere_lo_sconto_fidelity = "punti per avere lo sconto fidelity!";
        public static string Sei_un_cliente_GOLD_e_hai_diritto_ad_uno_sconto_extra = "Sei un cliente GOLD e hai diritto ad uno sconto extra!";
        public static string Punti_futuri = "Punti futuri";
        public static string Cambia_giorno_per_avere_il_premio = "Cambia giorno per avere il premio!";
        public static string Cambia_giorno_per_avere_punti_doppi = "Cambia giorno per avere punti doppi!";
        public static string CAMBIA_SERVIZIO_PER_AVERE_IL_PREMIO = "CAMBIA SERVIZIO PER AVERE IL PREMIO";
        public static string Prenota_entro_il = "Prenota entro il";
        public static string per_non_perdere_i_tuoi_punti_fidelity = "per non perdere i tuoi punti fidelity!";
        public static string Problemi_di_accesso_verifica_la_tua_connessione_o_riprova_più_tardi_grazie = "Problemi di accesso: verifica la tua connessione o riprova più tardi grazie.";
        /// <summary>
        /// The line break puts 'Complimenti' on its own line above 'hai raggiunto il premio!'.
        /// </summary>
        public static string Complimenti_hai_rggiunto_il_premio = "Complimenti\r\nhai raggiunto il premio!";
        public static string potrai_pagare_un_acconto_il_saldo_dovrai_effettuarlo_presso_l_attività_il_giorno_del_servizio = "Potrai pagare un acconto, il saldo dovrai effettuarlo presso l'attività il giorno del servizio, grazie.";
        public static string La_prenotazione_ha_un_premio_da_riscuotere_la_potrai_saldare_subito_dopo_aver_effettuato_il_servizio_grazie = "La prenotazione ha un premio da riscuotere, la potrai saldare subito dopo aver effettuato il servizio, grazie.";
        public static string CONTINUA = "CONTINUA";
        /// <summary>
        /// Codice_amico_opzionale, CODICE_AMICO and the friends-list texts below all belong to the
        /// referral wording. Each is an independent literal.
        /// </summary>
        public static string Codice_amico_opzionale = "Codice amico (opzionale)";
        public static string Amici_presentati = "AMICI PRESENTATI";
        public static string Elenco_amici_presentati = "Elenco amici presentati";
        /// <summary>
        /// The name mentions an optional field, while the value quotes it as 'Presentato da un
        /// amico' in single quotes and contains a blank line made by a double \r\n. Go by the
        /// value.
        /// </summary>
        public static string Non_hai_ancora_presentato_nessun_amico_fai_inserire_la_tua_username_nel_campo_Presentato_da_un_amico_opzionale = "Non hai ancora presentato nessun amico.\r\n\r\nFai inserire la tua username nel campo 'Presentato da un amico' durante la registrazione";
        public static string Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio = "Con la cancellazione non è previsto alcun rimborso perchè mancano meno di 24 ore al servizio.";
        public static string Ricevuto_rimborso_di = "Ricevuto rimborso di";
        public static string Presenta_un_amico = "Presenta un amico";
        public static string CODICE_AMICO = "CODICE AMICO";
        public static string Autorizza_il_pagamento_di = "Autorizza il pagamento di";
        public static string Oppure = "Oppure";
        public static string Pagamento_sicuro = "Pagamento sicuro con tecnologia 3D Secure 2 e circuito garantito da Stripe.";
        /// <summary>
        /// Accetto_i, TERMINI_E_CONDIZIONI and di_pagamento are three pieces without edge spaces.
        /// Joined with single spaces they read 'Accetto i TERMINI E CONDIZIONI di pagamento.', with
        /// the period coming from the last piece. Accettare_i_termini_e_le_condizioni_di_pagamento
        /// is the complete prompt.
        /// </summary>
        public static string Accetto_i = "Accetto i";
        public static string TERMINI_E_CONDIZIONI = "TERMINI E CONDIZIONI";
        public static string di_pagamento = "di pagamento.";
        public static string Accettare_i_termini_e_le_condizioni_di_pagamento = "Accettare i termini e le condizioni di pagamento";
        /// <summary>
        /// This holds an image file name rather than words, and it is the only value in this class
        /// ending in .png. It is still a plain mutable string like every other entry.
        /// </summary>
        public static string carta_img = "carta_ita.png";
        public static string Problemi_con_metodo_di_pagamento = "Problemi con metodo di pagamento";
        public static string Troppo_tardi_l_orario_non_è_più_disponibile = "Troppo tardi, l'orario non è più disponibile";
        public static string Eliminare_il_metodo_di_pagamento = "Eliminare il metodo di pagamento?";
        public static string Numero_della_carta = "Numero della carta";
        public static string Pagamento_rifiutato = "Pagamento rifiutato";
        public static string Shop = "Shop";
        public static string Scarica_e_prenota = "Scarica e prenota";
        public static string Verifica_richieste = "Verifica richieste";
        /// <summary>
        /// These are two booking-status labels: booked, and waiting.
        /// </summary>
        public static string Prenotato = "Prenotato";
        public static string In_attesa = "In attesa";
        /// <summary>
        /// These are two-letter weekday labels declared Monday first. They are separate fields, not
        /// an array. System.DayOfWeek numbers Sunday as 0, so mapping from it by position into this
        /// order would be off; Sunday must be mapped to Do explicitly.
        /// </summary>
        public static string Lu = "Lu";
        public static string Ma = "Ma";
        public static string Me = "Me";
        public static string Gi = "Gi";
        public static string Ve = "Ve";
        public static string Sa = "Sa";
        public static string Do = "Do";
        /// <summary>
        /// These are the referral confirmation states: pending until the day after the service,
        /// then confirmed. The one-day delay exists only in this text.
        /// </summary>
        public static string L_amico_verrà_confermato_il_giorno_seguente_al_servizio = "L'amico verrà confermato il giorno seguente al servizio";
        public static string L_amico_è_confermato = "L'amico è confermato";
        /// <summary>
        /// This is the last entry, another loading text ending in three separate period characters
        /// like Attendere and Ricezione_orari_liberi.
        /// </summary>
        public static string Caricamento = "Caricamento...";
    }


}
