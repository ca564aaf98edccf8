/*
 * Starts the app and holds much of its shared state in public static fields: server and port,
 * payment settings, licence type, fidelity and referral data, and flags read by other code. The
 * constructor picks brand colours from the installed package name, seeds the stored language from
 * the device on first launch, and registers the Syncfusion licence. It then loads App.xaml, runs
 * Init to build a fresh DataStore and Update, and shows MainTabbedPage inside a NavigationPage.
 * Init runs again on every resume and from ReInit_Main; OnSleep calls StopAll, which raises
 * _stopAll and empties an image cache folder, and the next Init lowers the flag. LinguSet copies
 * English texts into CmpLingua when English is stored, and PrezzoServizioGet prices the selected
 * service after the current discount.
 */
using DalriBex.Data;
using Syncfusion.Licensing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalriBex
{
    public partial class App : Application
    {
        //IP Server
        public static string IndirizzoADSL1 = "appserver.example";
        /// <summary>
        /// Default port, kept as a string and paired with IndirizzoADSL1. Init falls back to this
        /// pair whenever no "LastServer" value is stored.
        /// </summary>
        public static string Porta1 = "2806";

        public static string ServerFoto = "";


        /// <summary>
        /// Init does not touch this flag, so a value set here lasts across OnResume and ReInit_Main
        /// for the life of the process.
        /// </summary>
        public static bool RichiestaCreazioneAccountFlag = false;
        /// <summary>
        /// Root page shown under the NavigationPage. The constructor and ReInit_Main rebuild it,
        /// and ReInit_Main sets it to null before calling Init. OnResume also calls Init but keeps
        /// this page and its navigation stack.
        /// </summary>
        public static MainTabbedPage mainTabbedPage;

        /// <summary>
        /// Static initializers run in textual order, so IndirizzoADSL1 and Porta1 must stay
        /// declared above Server and Porta; if they were moved below, these two would start as
        /// null. Init overwrites both on every run, from the stored last server or from the
        /// defaults.
        /// </summary>
        public static string Server = IndirizzoADSL1;
        /// <summary>
        /// Follows the same order rule as Server. It can become the empty fallback when a last
        /// server is stored without a last port (see Init).
        /// </summary>
        public  static string Porta = Porta1;

        /// <summary>
        /// StopAll raises this flag when the app goes to sleep, and every Init lowers it again. It
        /// is therefore true only between OnSleep and the next OnResume or ReInit_Main.
        /// </summary>
        public static bool _stopAll = false;
        public static bool Tablet = false;
        public static int ConversioneIpTEST = 0;

        /// <summary>
        /// Each Init resets this flag to false; nothing in this class sets it to true.
        /// </summary>
        public static bool InitEseguito = false;

        /// <summary>
        /// Unlike InitEseguito, RichiestaInit and ProblemiDiConnessione are not reset by Init, so
        /// their values carry over a resume or a ReInit_Main.
        /// </summary>
        public static bool RichiestaInit = false;
        public static bool ProblemiDiConnessione = false;
        /// <summary>
        /// DateTime.MinValue marks that no time has been recorded yet. Init leaves both values
        /// alone, so they last for the whole process, across resume and ReInit_Main.
        /// </summary>
        public static DateTime AvvisoMostratoServizio = DateTime.MinValue;
        public static DateTime AvvisoMostratoStellina = DateTime.MinValue;

        /// <summary>
        /// Every Init replaces update and dataStore with new instances. Code that kept a reference
        /// to the previous Update or DataStore still points at the old object afterwards.
        /// </summary>
        public static Update update;
        public static DataStore dataStore;
        /// <summary>
        /// Each Init sets both flags back to true.
        /// </summary>
        public static bool AggiornaTopic = true;
        public static bool AggiornaGruppi = true;
        /// <summary>
        /// Init clears this flag, so every init starts again from the first attempt.
        /// </summary>
        public static bool SecondoTentativo = false; // primo tentativo con IP
        /// <summary>
        /// Starts as DalriBex. Only ImpostaTipoLicenza changes it, and Init does not reset it.
        /// </summary>
        public static TipoLicenza_ TipoLicenza = TipoLicenza_.DalriBex;
        public static string Valuta = "?.";
        public static string Prefisso = "";
        public static string StripePrivateApiKey = "";//Chiave server stripe
        public static string StripePublicApiKey = "";//Chiave pubblica stripe
        public static string StripeAccountId = ""; //Conto collegato associato ad un codice Stripe
        public static string StripeClienteId = ""; //Cliente associato ad un conto Stripe connesso

        //Metodi di pagamento
        public static MetodoPagamento_[] MetodoPag = new MetodoPagamento_[7];

        public static int AccontoRichiesto = 0;
        public static string Fee = "";
        /// <summary>
        /// Discount text read by PrezzoServizioGet. Its last two characters are always dropped
        /// before parsing. If it contains "%", the rest is read as a whole-number percentage;
        /// otherwise it is read as a fixed amount whose decimal mark may be "." or ",". An empty
        /// string means no discount.
        /// </summary>
        public static string Sconto = "";
        public static string Currency = "???";
        public static string PaymentMethodId = "";
        public static bool PagamentiInApp = false;
        public static bool SandBox = false;
        public static string MerchantId_APPLE = "";
        public static string MerchantId_GOOGLE = "";
        public static string ReceiptEmail = "";
        public static string AppName = "BookApp";

        /// <summary>
        /// Both objects are created once, when the type is initialized, and Init never recreates
        /// them, so their contents persist across resume and ReInit_Main.
        /// </summary>
        public static CmpImpFidelity cmpImpFidelity = new CmpImpFidelity();
        public static CmpLinkSito cmpLinkSito = new CmpLinkSito();

        //Presenta un amico
        public static bool PresentaAmiciAbilitata = false;
        public static int MioCodiceAmico = 0;
        public static int PremioPresentaAmici = 0;

        /// <summary>
        /// Starts as an empty list rather than null, so callers can iterate it before any entries
        /// are added.
        /// </summary>
        public static List<CmpLicenzeAssociate> LicenzeAssociate = new List<CmpLicenzeAssociate>();

        /// <summary>
        /// Starts as a new empty object, not as an element of LicenzeAssociate, so it is non-null
        /// from type load even before any selection is made.
        /// </summary>
        public static CmpLicenzeAssociate LicenzeAssociataSelezionata = new CmpLicenzeAssociate();

        /// <summary>
        /// Startup order matters. Colours and the base language are fixed first; then the licence
        /// is registered and App.xaml is loaded; then Init builds the data objects. Only after that
        /// is the root page constructed, so the page finds CmpColore, CmpLingua, update and
        /// dataStore already set.
        /// </summary>
        public App ()
		{
            // Runs before InitializeComponent and before any page exists, so everything built
            // afterwards reads the brand colours chosen here.
            SelezionaColori();
            // Must come before Init. On first launch it stores the language taken from the device
            // culture, and LinguSet inside Init then reads that value.
            SceltaLinguaBase();
            // Registered before InitializeComponent and before MainTabbedPage is built, so it
            // comes ahead of any Syncfusion control that the XAML or the page might create.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent ();
            // Creates dataStore and update and applies the stored language before the page below
            // is constructed.
            Init();
            // Built after Init, so the page's constructor already finds the new update and
            // dataStore in place. The static reference lets ReInit_Main replace the page later.
            mainTabbedPage = new MainTabbedPage();
            // The tabbed page is wrapped in a NavigationPage so other pages can be pushed on top
            // of it, while its own back button and navigation bar stay hidden.
            NavigationPage.SetHasBackButton(mainTabbedPage, false);
            NavigationPage.SetHasNavigationBar(mainTabbedPage, false);
            MainPage = new NavigationPage(mainTabbedPage);
        }

        /// <summary>
        /// Left empty: start-up work happens in the constructor, and returning to the foreground
        /// goes through OnResume.
        /// </summary>
        protected override void OnStart ()
		{
		}

        /// <summary>
        /// Static version of the constructor's second half, callable without an App instance. It
        /// rebuilds the data objects and the root page and discards the whole current navigation
        /// stack. Colours, the first-launch language choice and the licence registration are not
        /// redone.
        /// </summary>
        public static void ReInit_Main()
        {
            // The new Update waits for the new page, as at start-up, instead of signing in on the old one.
            mainTabbedPage = null;
            // Init lowers _stopAll, builds a new DataStore and Update, resets the flags and
            // reapplies the language, all before the new page exists.
            Init();
            // The new page is built against the objects Init has just created, with the same bar
            // and back-button settings as at start-up.
            mainTabbedPage = new MainTabbedPage();
            NavigationPage.SetHasBackButton(mainTabbedPage, false);
            NavigationPage.SetHasNavigationBar(mainTabbedPage, false);
            // Application.Current is used because this method is static and has no App instance.
            // Assigning MainPage drops every page of the old stack.
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(mainTabbedPage);
        }

        /// <summary>
        /// Picks the brand palette from the installed package name. Every known package sets the
        /// same CmpColore fields in the same order; an unknown package changes nothing, so
        /// CmpColore keeps whatever values it had. Each branch has the same shape: seven hex
        /// strings, four Color objects derived from them, and a literal background colour for the
        /// schedule.
        /// </summary>
        private void SelezionaColori()
        {
            // Any exception, for instance from the package lookup, is swallowed. If it happens
            // midway through a branch, only the assignments made before it take effect.
            try
            {
                // Obtained through DependencyService. If no IAppVersionAndBuild implementation is
                // registered, Get returns null and the call throws into the catch below, leaving
                // the colours unchanged.
                string AppId = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
                // Exact, case-sensitive string comparison. A package name absent from this chain
                // matches no branch.
                if (AppId == "com.zenrevio.servicetime")   //Barbery
                {
                    // In most branches ButtonColor equals CellaLibera, ButtonChiaro equals
                    // CellaNonPrenotabile and ButtonScuro equals TopGiornoScuro. Editing one of a
                    // pair without the other makes the cell and button tones differ.
                    CmpColore.CellaLibera = "#38738a";
                    CmpColore.CellaNonPrenotabile = "#7caec2";
                    CmpColore.ButtonColor = "#38738a";
                    CmpColore.ButtonChiaro = "#7caec2";
                    CmpColore.ButtonScuro = "#204f61";
                    CmpColore.TopGiorno = "#38738a";
                    CmpColore.TopGiornoScuro = "#204f61";

                    // The Color fields are derived from the strings just assigned, so they must
                    // come after them. Only these four strings get a Color here;
                    // CellaNonPrenotabile, TopGiorno and TopGiornoScuro stay as hex text only.
                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    // A literal colour, not derived from any string above. It is white in this
                    // branch and in every other branch except one.
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");
                }
                else if (AppId == "com.zenrevio.beautyapp") // Beauty
                {
                    // Same layout as the branch above, with a different palette. The button tones
                    // again repeat the cell and day-header tones.
                    CmpColore.CellaLibera = "#a61972";
                    CmpColore.CellaNonPrenotabile = "#db5cac";
                    CmpColore.ButtonColor = "#a61972";
                    CmpColore.ButtonChiaro = "#db5cac";
                    CmpColore.ButtonScuro = "#660c45";
                    CmpColore.TopGiorno = "#a61972";
                    CmpColore.TopGiornoScuro = "#660c45";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
                else if (AppId == "com.zenrevio.fitnesstime") // Fitness
                {
                    // Same pattern as the branches above: the base, light and dark tones are
                    // shared between cells, buttons and the day header.
                    CmpColore.CellaLibera = "#f29200";
                    CmpColore.CellaNonPrenotabile = "#eda537";
                    CmpColore.ButtonColor = "#f29200";
                    CmpColore.ButtonChiaro = "#eda537";
                    CmpColore.ButtonScuro = "#c97a00";
                    CmpColore.TopGiorno = "#f29200";
                    CmpColore.TopGiornoScuro = "#c97a00";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
                else if (AppId == "com.jalritra.paddle")
                {
                    // The only branch where ButtonColor differs from CellaLibera and ButtonScuro
                    // differs from TopGiornoScuro. Here the buttons use a palette separate from
                    // both the cells and the day header.
                    CmpColore.CellaLibera = "#f29200";
                    CmpColore.CellaNonPrenotabile = "#f2b352";
                    CmpColore.ButtonColor = "#e8b70e"; //Giallo
                    CmpColore.ButtonChiaro = "#FFE39C"; //Giallo
                    CmpColore.ButtonScuro = "#CC9306"; //Giallo
                    CmpColore.TopGiorno = "#C61819";
                    CmpColore.TopGiornoScuro = "#991213";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
                else if (AppId == "com.zenrolin.barbers")
                {
                    // In this branch CellaNonPrenotabile does not match ButtonChiaro, and
                    // TopGiorno takes the ButtonChiaro value instead of CellaLibera.
                    CmpColore.CellaLibera = "#232323";
                    CmpColore.CellaNonPrenotabile = "#a8a8a8";
                    CmpColore.ButtonColor = "#232323";
                    CmpColore.ButtonChiaro = "#3D3D3D";
                    CmpColore.ButtonScuro = "#000000";
                    CmpColore.TopGiorno = "#3D3D3D"; 
                    CmpColore.TopGiornoScuro = "#000000";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
                else if (AppId == "com.barberia.tellerex")
                {
                    // Follows the common pattern: ButtonChiaro repeats CellaNonPrenotabile and
                    // TopGiornoScuro repeats ButtonScuro.
                    CmpColore.CellaLibera = "#6d4841";
                    CmpColore.CellaNonPrenotabile = "#8e5e52";
                    CmpColore.ButtonColor = "#6d4841";
                    CmpColore.ButtonChiaro = "#8e5e52";
                    CmpColore.ButtonScuro = "#593930";
                    CmpColore.TopGiorno = "#6d4841";
                    CmpColore.TopGiornoScuro = "#593930";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
                else if (AppId == "com.lorratro.barbers")
                {
                    CmpColore.CellaLibera = "#451817";
                    CmpColore.CellaNonPrenotabile = "#662525";
                    CmpColore.ButtonColor = "#451817";
                    CmpColore.ButtonChiaro = "#662525";
                    CmpColore.ButtonScuro = "#311313";
                    CmpColore.TopGiorno = "#451817";
                    CmpColore.TopGiornoScuro = "#311313";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    // The only branch whose schedule background is not white.
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#91cccc");

                }
                else if (AppId == "com.dormevia.services")
                {
                    CmpColore.CellaLibera = "#494ca0";
                    CmpColore.CellaNonPrenotabile = "#5a61ac";
                    CmpColore.ButtonColor = "#494ca0";
                    CmpColore.ButtonChiaro = "#5a61ac";
                    CmpColore.ButtonScuro = "#282460";
                    // TopGiorno does not follow CellaLibera in this branch, while TopGiornoScuro
                    // still equals ButtonScuro.
                    CmpColore.TopGiorno = "#a61972";
                    CmpColore.TopGiornoScuro = "#282460";

                    CmpColore.CellaLibera_clr = Xamarin.Forms.Color.FromHex(CmpColore.CellaLibera);
                    CmpColore.ButtonColor_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonColor);
                    CmpColore.ButtonChiaro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonChiaro);
                    CmpColore.ButtonScuro_clr = Xamarin.Forms.Color.FromHex(CmpColore.ButtonScuro);
                    CmpColore.SfondoOrari_cls = Xamarin.Forms.Color.FromHex("#ffffff");

                }
            }

            catch (Exception)
            {

            }

        }

        /// <summary>
        /// The package name is fetched again on every call. Its list differs from SelezionaColori:
        /// "com.zenrevio.dalribex" appears only here, and servicetime, beautyapp and fitnesstime
        /// fall through to the default.
        /// </summary>
        public static Xamarin.Forms.Color BackgroundColorGet()
        {
            // If the lookup fails, execution goes to the catch and then to the common default at
            // the end.
            try
            {
                string AppId = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
                if (AppId == "com.zenrevio.dalribex") //Barbery
                {
                    // Each known package returns its own background colour straight away; the
                    // branches share no state.
                    return Xamarin.Forms.Color.FromHex("#9bcfc8");
                }
                else if (AppId == "com.jalritra.paddle")
                {
                    return Xamarin.Forms.Color.FromHex("#f7f6e1");
                }
                else if (AppId == "com.zenrolin.barbers")
                {
                    return Xamarin.Forms.Color.FromHex("#ffffff");
                }
                else if (AppId == "com.barberia.tellerex")
                {
                    // This branch and the next two return the same value as the default at the
                    // end, so they give the same result as an unlisted package.
                    return Xamarin.Forms.Color.FromHex("#ededed");
                }
                else if (AppId == "com.lorratro.barbers")
                {
                    return Xamarin.Forms.Color.FromHex("#ededed");
                }
                else if (AppId == "com.dormevia.services")
                {
                    return Xamarin.Forms.Color.FromHex("#ededed");
                }
            }

            catch (Exception)
            {

            }

            // Reached for any package with no branch above and after any exception, so callers
            // always receive a Color.
            return Xamarin.Forms.Color.FromHex("#ededed");

        }


        /// <summary>
        /// Resets the shared runtime state. The constructor, OnResume and ReInit_Main call it, and
        /// only ReInit_Main also rebuilds the root page. It can run any number of times: each run
        /// replaces dataStore and update with new objects and puts the flags below back to their
        /// start values.
        /// </summary>
        public static void Init()
        {
            //Imposta ultimo server
            if (DataStore.ValoreGet("LastServer", "") != "")
            {
                // A stored last server takes priority over the built-in default. The test uses the
                // static DataStore.ValoreGet, which does not need the dataStore instance created
                // further down.
                Server = DataStore.ValoreGet("LastServer", "");
                // The port is read with an empty fallback. A stored server without a stored port
                // therefore leaves Porta as that fallback instead of Porta1.
                Porta = DataStore.ValoreGet("LastPort", "");
            }
            else
            {
                // No last server is stored, so the compiled-in host and port are used as a pair.
                Server = IndirizzoADSL1;
                Porta = Porta1;
            }

            // Lowers the stop signal that StopAll raised on sleep.
            _stopAll = false;
            dataStore = null;
            // A new DataStore replaces the previous one, which is no longer referenced from here.
            dataStore = new DataStore();
            update = null;
            // A new Update is created on every run, so its settings below have to be applied again
            // each time.
            update = new Update();

            // These values are set right after creation, before Init returns and before any new
            // page is built around this object.
            update.CountUpdate = 50;
            update.TimeoutSicurezza = 3000;
            // The flags go back to their start values: InitEseguito and SecondoTentativo false,
            // AggiornaTopic and AggiornaGruppi true.
            InitEseguito = false;
            AggiornaTopic = true;
            AggiornaGruppi = true;
            SecondoTentativo = false;
            // Runs last, once the store is ready. It copies English texts only when English is
            // stored; otherwise it leaves CmpLingua as it is.
            LinguSet();
        }


        /// <summary>
        /// Called from OnSleep. It raises _stopAll, then deletes the files of an image-loader cache
        /// folder under MyDocuments. The two steps sit in separate try blocks, so a failure in the
        /// file part does not affect the flag.
        /// </summary>
        public void StopAll()
        {
            try
            {
                // Set before the file deletion, so code checking the flag sees it as early as
                // possible.
                _stopAll = true;
            }

            catch (Exception)
            {

            }

            try
            {
                // Directory.GetFiles lists only files directly in this folder; subfolders and
                // their contents are left. If the folder does not exist, the call throws and the
                // catch ends this step with nothing deleted.
                var filePaths = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), ".config", ".isolated-storage", "ImageLoaderCache"));
                // A file that cannot be deleted throws and ends the loop, so the files after it
                // stay until the next sleep.
                foreach (string filePath in filePaths)
                {
                    File.Delete(filePath);
                }
            }

            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Returns the app's picture folder under MyDocuments and creates it if needed. The path is
        /// built with a literal "/" separator rather than Path.Combine. Any exception, from the
        /// folder lookup or from creation, returns an empty string, so callers must handle that
        /// result before building file paths on it.
        /// </summary>
        public static string PathDirectoryPictures()
        {
            try
            {
                string ret = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/ZenreVio";
                // Checked on every call. The folder is created only the first time, or again if it
                // has been removed since.
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }

                return ret;
            }

            catch (Exception)
            {
                // Returned when the folder cannot be resolved or created.
                return "";
            }
        }

        /// <summary>
        /// Going to the background raises the stop signal and clears the image cache. Nothing is
        /// rebuilt until OnResume.
        /// </summary>
        protected override void OnSleep()
        {
            StopAll();
        }

        /// <summary>
        /// Calls Init only. The data objects and flags are renewed, but the current page and
        /// navigation stack remain, unlike in ReInit_Main.
        /// </summary>
        protected override void OnResume()
        {
            Init(); 
        }

  
        /// <summary>
        /// TipoLicenza is reset first, so any failure, any other package, or a value outside 0..6
        /// leaves DalriBex. Example: 3 on "com.dormevia.services" gives (TipoLicenza_)3, while 7
        /// or -1 gives DalriBex.
        /// </summary>
        public static void ImpostaTipoLicenza(int tipoLicenza)
        {
            try
            {
                TipoLicenza = TipoLicenza_.DalriBex;
                string AppId = DependencyService.Get<Interface.IAppVersionAndBuild>().GetPackageName();
                if (AppId == "com.zenrevio.servicetime" || AppId == "com.dormevia.services")
                {
                    if (tipoLicenza >= 0 && tipoLicenza < 7)
                        TipoLicenza = (TipoLicenza_)tipoLicenza;
                }
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Seeds the stored language once, on first launch. The "LinguaImpostata" key records that
        /// the choice has been made, and "NO" is passed as its fallback. Once "SI" is written,
        /// later launches keep the stored value even if the device language changes.
        /// </summary>
        private void SceltaLinguaBase()
        {
            try
            {
                if (DataStore.ValoreGet("LinguaImpostata", "NO") == "NO")
                {
                    // Only the two-letter ISO code is used, so regional variants such as it-CH or
                    // en-GB map the same way as it and en.
                    string CodLingua = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                    // Italian devices get Italian; English and every other language get English.
                    // The en branch and the else branch therefore give the same result.
                    if (CodLingua == "it")
                    {
                        // Enum values are stored as their integer text, the same form LinguSet and
                        // LinguaGet compare against.
                        DataStore.ValoreSet("Lingua", ((int)Lingua_.Italiano).ToString());
                    }
                    else if (CodLingua == "en")
                    {
                        DataStore.ValoreSet("Lingua", ((int)Lingua_.English).ToString());
                    }
                    else
                    {
                        DataStore.ValoreSet("Lingua", ((int)Lingua_.English).ToString());
                    }
                    // Written after the language. If storing the language throws, the marker stays
                    // unset and the next launch tries again.
                    DataStore.ValoreSet("LinguaImpostata", "SI");
                }
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Applies the stored language to CmpLingua. It reads "Lingua" with Italian as the fallback
        /// and, only when the value is the English code, copies each English text from
        /// CmpLinguaInglese into the matching CmpLingua field. Any other value, including a missing
        /// key, leaves every field untouched.
        /// </summary>
        public static void LinguSet()
        {
            // If reading the store throws, the exception is swallowed and no text is copied.
            try
            {
                // Compares strings: the stored text against the English enum value formatted as an
                // integer, with the Italian code used when the key is missing.
                if (DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) == ((int)Lingua_.English).ToString())
                {
                    // The block is a flat list of independent copies. A CmpLingua field not named
                    // here keeps its current text in English mode, so a new text needs an entry in
                    // CmpLinguaInglese and a matching line here.
                    CmpLingua.Ok = CmpLinguaInglese.Ok;
                    CmpLingua.Esci = CmpLinguaInglese.Esci;
                    CmpLingua.Orari = CmpLinguaInglese.Orari;
                    CmpLingua.Prenotazioni = CmpLinguaInglese.Prenotazioni;
                    CmpLingua.Account = CmpLinguaInglese.Account;
                    CmpLingua.Menu = CmpLinguaInglese.Menu;
                    CmpLingua.SERVIZIO_SCELTO = CmpLinguaInglese.SERVIZIO_SCELTO;
                    CmpLingua.Non_ci_sono_prenotazioni_in_corso = CmpLinguaInglese.Non_ci_sono_prenotazioni_in_corso;
                    CmpLingua.Non_ci_sono_richieste_in_coda = CmpLinguaInglese.Non_ci_sono_richieste_in_coda;
                    CmpLingua.PARAMETRI = CmpLinguaInglese.PARAMETRI;
                    CmpLingua.CONTATTI = CmpLinguaInglese.CONTATTI;
                    CmpLingua.BUONI = CmpLinguaInglese.BUONI;
                    CmpLingua.CONDIVIDI = CmpLinguaInglese.CONDIVIDI;
                    CmpLingua.LINGUA = CmpLinguaInglese.LINGUA;
                    CmpLingua.Mostra_benvenuto_allapertura_dellapp = CmpLinguaInglese.Mostra_benvenuto_allapertura_dellapp;
                    CmpLingua.Scegli_servizio_allapertura_dellapp = CmpLinguaInglese.Scegli_servizio_allapertura_dellapp;
                    CmpLingua.Mostra_le_mie_prenotazioni_allapertura_dellapp = CmpLinguaInglese.Mostra_le_mie_prenotazioni_allapertura_dellapp;
                    CmpLingua.Elimina_tutte = CmpLinguaInglese.Elimina_tutte;
                    CmpLingua.Inserisci = CmpLinguaInglese.Inserisci;
                    CmpLingua.Codice_buono = CmpLinguaInglese.Codice_buono;
                    CmpLingua.Descrizione = CmpLinguaInglese.Descrizione;
                    CmpLingua.Messaggio = CmpLinguaInglese.Messaggio;
                    CmpLingua.Scadenza = CmpLinguaInglese.Scadenza;
                    CmpLingua.Elenco_servizi = CmpLinguaInglese.Elenco_servizi;
                    CmpLingua.Valore = CmpLinguaInglese.Valore;
                    CmpLingua.MODIFICA_IL_TUO_ACCOUNT = CmpLinguaInglese.MODIFICA_IL_TUO_ACCOUNT;
                    CmpLingua.ELIMINA = CmpLinguaInglese.ELIMINA;
                    CmpLingua.SALVA = CmpLinguaInglese.SALVA;
                    CmpLingua.ANNULLA = CmpLinguaInglese.ANNULLA;
                    CmpLingua.ESCI = CmpLinguaInglese.ESCI;
                    CmpLingua.Nome = CmpLinguaInglese.Nome;
                    CmpLingua.Cognome = CmpLinguaInglese.Cognome;
                    CmpLingua.Cellulare = CmpLinguaInglese.Cellulare;
                    CmpLingua.Indirizzo_mail = CmpLinguaInglese.Indirizzo_mail;
                    CmpLingua.Username = CmpLinguaInglese.Username;
                    CmpLingua.Password = CmpLinguaInglese.Password;
                    CmpLingua.Autorizzo_il_trattamento_dei_dati_personali = CmpLinguaInglese.Autorizzo_il_trattamento_dei_dati_personali;
                    CmpLingua.leggi = CmpLinguaInglese.leggi;
                    CmpLingua.Crea_il_tuo_account = CmpLinguaInglese.Crea_il_tuo_account;
                    CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_SALONE = CmpLinguaInglese.CLICCA_QUI_E_SELEZIONA_UN_SALONE;
                    CmpLingua.Scrivi_se_vuoi_cambiare_password = CmpLinguaInglese.Scrivi_se_vuoi_cambiare_password;
                    CmpLingua.Conferma_password = CmpLinguaInglese.Conferma_password;
                    CmpLingua.DATA_DI_NASCITA = CmpLinguaInglese.DATA_DI_NASCITA;
                    CmpLingua.CREA_IL_TUO_ACOUNT = CmpLinguaInglese.CREA_IL_TUO_ACOUNT;
                    CmpLingua.CREA_NUOVO_ACCOUNT = CmpLinguaInglese.CREA_NUOVO_ACCOUNT;
                    CmpLingua.ACCOUNT_ESISTENTE = CmpLinguaInglese.ACCOUNT_ESISTENTE;
                    CmpLingua.Se_hai_un_codice_attività_inseriscilo_qui = CmpLinguaInglese.Se_hai_un_codice_attività_inseriscilo_qui;
                    CmpLingua.Se_non_hai_un_codice_attività_seleziona_dove_registrarti = CmpLinguaInglese.Se_non_hai_un_codice_attività_seleziona_dove_registrarti;
                    CmpLingua.ANNULLA = CmpLinguaInglese.ANNULLA;
                    CmpLingua.SELEZIONA_ATTIVITA = CmpLinguaInglese.SELEZIONA_ATTIVITA;
                    CmpLingua.Attenzione = CmpLinguaInglese.Attenzione;
                    CmpLingua.Inserisci_il_codice_attività = CmpLinguaInglese.Inserisci_il_codice_attività;
                    CmpLingua.Inserire_un_cognome = CmpLinguaInglese.Inserire_un_cognome;
                    CmpLingua.Inserire_un_nome = CmpLinguaInglese.Inserire_un_nome;
                    CmpLingua.Inserire_un_numero_di_cellulare = CmpLinguaInglese.Inserire_un_numero_di_cellulare;
                    CmpLingua.Inserire_una_username = CmpLinguaInglese.Inserire_una_username;
                    CmpLingua.Accettare_il_trattamento_dei_dati_personali = CmpLinguaInglese.Accettare_il_trattamento_dei_dati_personali;
                    CmpLingua.Inserire_una_password_di_almento_6_cifre = CmpLinguaInglese.Inserire_una_password_di_almento_6_cifre;
                    CmpLingua.La_conferma_password_deve_essere_uguale_alla_password = CmpLinguaInglese.La_conferma_password_deve_essere_uguale_alla_password;
                    CmpLingua.Imposta_la_tua_data_di_nascita = CmpLinguaInglese.Imposta_la_tua_data_di_nascita;
                    CmpLingua.NON_ORA = CmpLinguaInglese.NON_ORA;
                    CmpLingua.La_password_deve_essere_diversa_dalla_username = CmpLinguaInglese.La_password_deve_essere_diversa_dalla_username;
                    CmpLingua.La_tua_registrazione_è_conclusa = CmpLinguaInglese.La_tua_registrazione_è_conclusa;
                    CmpLingua.grazie_per_esserti_registrato_appena = CmpLinguaInglese.grazie_per_esserti_registrato_appena;
                    CmpLingua.Vuoi_impostare_una_foto_per_il_tuo_account = CmpLinguaInglese.Vuoi_impostare_una_foto_per_il_tuo_account;
                    CmpLingua.Appena_possibile_il_salone_attiverà_il_tuo_account_e_potrai_prenotare = CmpLinguaInglese.Appena_possibile_il_salone_attiverà_il_tuo_account_e_potrai_prenotare;
                    CmpLingua.non_puoi_modificare_i_tuoi_dati = CmpLinguaInglese.non_puoi_modificare_i_tuoi_dati;
                    CmpLingua.Ricezione_orari_liberi = CmpLinguaInglese.Ricezione_orari_liberi;
                    CmpLingua.Servizio_eseguito_da = CmpLinguaInglese.Servizio_eseguito_da;
                    CmpLingua.Clicca_qui_se_vuoi_lasciare_una_nota = CmpLinguaInglese.Clicca_qui_se_vuoi_lasciare_una_nota;
                    CmpLingua.PRENOTA = CmpLinguaInglese.PRENOTA;
                    CmpLingua.IMPOSTA_UN_PROMEMORIA_PER_CONFERMARE_LA_TUA_PRENOTAZIONE = CmpLinguaInglese.IMPOSTA_UN_PROMEMORIA_PER_CONFERMARE_LA_TUA_PRENOTAZIONE;
                    CmpLingua._1_ORA_PRIMA = CmpLinguaInglese._1_ORA_PRIMA;
                    CmpLingua._3_ORE_PRIMA = CmpLinguaInglese._3_ORE_PRIMA;
                    CmpLingua._24_ORE_PRIMA = CmpLinguaInglese._24_ORE_PRIMA;
                    CmpLingua.La_tua_prenotazione_è_stata_accettata = CmpLinguaInglese.La_tua_prenotazione_è_stata_accettata;
                    CmpLingua.Con = CmpLinguaInglese.Con;
                    CmpLingua.invia_messaggio = CmpLinguaInglese.invia_messaggio;
                    CmpLingua.ELIMINARE_LA_PRENOTAZIONE_DI = CmpLinguaInglese.ELIMINARE_LA_PRENOTAZIONE_DI;
                    CmpLingua.In_questo_orario_non_ce_tempo_sufficiente_per_effettuare = CmpLinguaInglese.In_questo_orario_non_ce_tempo_sufficiente_per_effettuare;
                    CmpLingua.prova_a_selezionare_un_altro_servizio = CmpLinguaInglese.prova_a_selezionare_un_altro_servizio;
                    CmpLingua.SONO_AL_COMPLETO = CmpLinguaInglese.SONO_AL_COMPLETO;
                    CmpLingua.AVVISAMI_SE_SI_LIBERA_UN_POSTO = CmpLinguaInglese.AVVISAMI_SE_SI_LIBERA_UN_POSTO;
                    CmpLingua.una_notifica_ti_verrà_inviata_non_appena_ci_sarà_un_orario_libero = CmpLinguaInglese.una_notifica_ti_verrà_inviata_non_appena_ci_sarà_un_orario_libero;
                    CmpLingua.preferenza_orari = CmpLinguaInglese.preferenza_orari;
                    CmpLingua.MATTINO = CmpLinguaInglese.MATTINO;
                    CmpLingua.POMERIGGIO = CmpLinguaInglese.POMERIGGIO;
                    CmpLingua.INDIFFERENTE = CmpLinguaInglese.INDIFFERENTE;
                    CmpLingua.Confermato = CmpLinguaInglese.Confermato;
                    CmpLingua.richiesta_accettata = CmpLinguaInglese.richiesta_accettata;
                    CmpLingua.ELIMINARE_LA_RICHIESTA_DI = CmpLinguaInglese.ELIMINARE_LA_RICHIESTA_DI;
                    CmpLingua.Prenotazione_rifiutata = CmpLinguaInglese.Prenotazione_rifiutata;
                    CmpLingua.Problemi_di_connessione_riprova_più_tardi_grazie = CmpLinguaInglese.Problemi_di_connessione_riprova_più_tardi_grazie;
                    CmpLingua.NON_ESEGUO_QUESTO_SERVIZIO = CmpLinguaInglese.NON_ESEGUO_QUESTO_SERVIZIO;
                    CmpLingua.Mattino = CmpLinguaInglese.Mattino;
                    CmpLingua.Pomeriggio = CmpLinguaInglese.Pomeriggio;
                    CmpLingua.Indifferente = CmpLinguaInglese.Indifferente;
                    CmpLingua.Appena_possibile_verrà_attivato_il_tuo_account_e_potrai_prenotare = CmpLinguaInglese.Appena_possibile_verrà_attivato_il_tuo_account_e_potrai_prenotare;
                    CmpLingua.Appena_possibile_il_lavaggio_attiverà_il_tuo_account_e_potrai_prenotare = CmpLinguaInglese.Appena_possibile_il_lavaggio_attiverà_il_tuo_account_e_potrai_prenotare;
                    CmpLingua.Appena_possibile_il_centro_fitness_attiverà_il_tuo_account_e_potrai_prenotare = CmpLinguaInglese.Appena_possibile_il_centro_fitness_attiverà_il_tuo_account_e_potrai_prenotare;
                    CmpLingua.Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare = CmpLinguaInglese.Appena_possibile_il_tuo_account_verrà_attivato_e_potrai_prenotare;
                    CmpLingua.Clicca_in_alto_e_scegli_un_salone = CmpLinguaInglese.Clicca_in_alto_e_scegli_un_salone;
                    CmpLingua.Clicca_in_alto_e_scegli_uno_studio = CmpLinguaInglese.Clicca_in_alto_e_scegli_uno_studio;
                    CmpLingua.Clicca_in_alto_e_scegli_un_lavaggio = CmpLinguaInglese.Clicca_in_alto_e_scegli_un_lavaggio;
                    CmpLingua.Clicca_in_alto_e_scegli_una_palestra = CmpLinguaInglese.Clicca_in_alto_e_scegli_una_palestra;
                    CmpLingua.Clicca_in_alto_e_scegli_un_attività = CmpLinguaInglese.Clicca_in_alto_e_scegli_un_attività;
                    CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP = CmpLinguaInglese.CLICCA_QUI_E_SELEZIONA_UN_FISIOAPP;
                    CmpLingua.CLICCA_QUI_E_SELEZIONA_UN_LAVAGGIO = CmpLinguaInglese.CLICCA_QUI_E_SELEZIONA_UN_LAVAGGIO;
                    CmpLingua.CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA = CmpLinguaInglese.CLICCA_QUI_E_SELEZIONA_UNA_PALESTRA;
                    CmpLingua.CLICCA_E_SELEZIONA_DOVE_REGISTRARTI = CmpLinguaInglese.CLICCA_E_SELEZIONA_DOVE_REGISTRARTI;
                    CmpLingua.MESSAGGIO = CmpLinguaInglese.MESSAGGIO;
                    CmpLingua.ULTIMO_SERVIZIO_SCELTO = CmpLinguaInglese.ULTIMO_SERVIZIO_SCELTO;
                    CmpLingua.Richieste = CmpLinguaInglese.Richieste;
                    CmpLingua.Descrizione_non_disponibile = CmpLinguaInglese.Descrizione_non_disponibile;
                    CmpLingua.La_fotocamera_non_è_disponibile = CmpLinguaInglese.La_fotocamera_non_è_disponibile;
                    CmpLingua.Non_è_disponibile_una_connessione_verificare = CmpLinguaInglese.Non_è_disponibile_una_connessione_verificare;
                    CmpLingua.Avviso = CmpLinguaInglese.Avviso;
                    CmpLingua.È_disponibile_una_versione_più_aggiornata_dellapp_vuoi_aggiornarla = CmpLinguaInglese.È_disponibile_una_versione_più_aggiornata_dellapp_vuoi_aggiornarla;
                    CmpLingua.SI = CmpLinguaInglese.SI;
                    CmpLingua.Per_ringraziarti_della_tua_recensione = CmpLinguaInglese.Per_ringraziarti_della_tua_recensione;
                    CmpLingua.Ti_ringraziamo_per_il_tuo_aiuto_migliorerà_i_nostri_servizi = CmpLinguaInglese.Ti_ringraziamo_per_il_tuo_aiuto_migliorerà_i_nostri_servizi;
                    CmpLingua.La_tua_recensione_sarà_pubblicata_sul_nostro_sito_web = CmpLinguaInglese.La_tua_recensione_sarà_pubblicata_sul_nostro_sito_web;
                    CmpLingua.La_tua_recensione_sarà_privata_e_visibile_solo_dal_titolare_dellattività = CmpLinguaInglese.La_tua_recensione_sarà_privata_e_visibile_solo_dal_titolare_dellattività;
                    CmpLingua.Accedi_al_tuo_account = CmpLinguaInglese.Accedi_al_tuo_account;
                    CmpLingua.TITOLO = CmpLinguaInglese.TITOLO;
                    CmpLingua.IMPOSTA_UNA_FOTO = CmpLinguaInglese.IMPOSTA_UNA_FOTO;
                    CmpLingua.CONFERMA = CmpLinguaInglese.CONFERMA;
                    CmpLingua.Ora_ritrovo = CmpLinguaInglese.Ora_ritrovo;
                    CmpLingua.Ora_funzione = CmpLinguaInglese.Ora_funzione;
                    CmpLingua.Ora_cimitero = CmpLinguaInglese.Ora_cimitero;
                    CmpLingua.Nato_il = CmpLinguaInglese.Nato_il;
                    CmpLingua.Morto_il = CmpLinguaInglese.Morto_il;
                    CmpLingua.INVIA = CmpLinguaInglese.INVIA;
                    CmpLingua.CAMBIA = CmpLinguaInglese.CAMBIA;
                    CmpLingua.SCEGLI_IL_SERVIZIO = CmpLinguaInglese.SCEGLI_IL_SERVIZIO;
                    CmpLingua.SELEZIONA_UN_NEGOZIO = CmpLinguaInglese.SELEZIONA_UN_NEGOZIO;
                    CmpLingua.ACCEDI = CmpLinguaInglese.ACCEDI;
                    CmpLingua.CHIAMA = CmpLinguaInglese.CHIAMA;
                    CmpLingua.PRENOTAZIONI_EFFETTUATE = CmpLinguaInglese.PRENOTAZIONI_EFFETTUATE;
                    CmpLingua.SALVA_NOTA = CmpLinguaInglese.SALVA_NOTA;
                    CmpLingua.RICHIESTE_IN_CODA = CmpLinguaInglese.RICHIESTE_IN_CODA;
                    CmpLingua.Non_ci_sono_richieste_in_coda = CmpLinguaInglese.Non_ci_sono_richieste_in_coda;
                    CmpLingua.Con_ = CmpLinguaInglese.Con_;
                    CmpLingua.Il_tuo_buono_è_stato_attivato = CmpLinguaInglese.Il_tuo_buono_è_stato_attivato;
                    CmpLingua.ATTIVAZIONE_BUONO = CmpLinguaInglese.ATTIVAZIONE_BUONO;
                    CmpLingua.Inserisci_il_codice_del_buono_ricevuto = CmpLinguaInglese.Inserisci_il_codice_del_buono_ricevuto;
                    CmpLingua.HAI_RICEVUTO_UN_BUONO = CmpLinguaInglese.HAI_RICEVUTO_UN_BUONO;
                    CmpLingua.Vuoi_cancellare_tutte_le_notifiche = CmpLinguaInglese.Vuoi_cancellare_tutte_le_notifiche;
                    CmpLingua.NOTIFICHE = CmpLinguaInglese.NOTIFICHE;
                    CmpLingua.Attendere = CmpLinguaInglese.Attendere;
                    CmpLingua.Servizio = CmpLinguaInglese.Servizio;
                    CmpLingua.Non_ci_sono_notifiche = CmpLinguaInglese.Non_ci_sono_notifiche;
                    CmpLingua.Libero = CmpLinguaInglese.Libero;
                    CmpLingua.AUTO_AL_COMPLETO = CmpLinguaInglese.AUTO_AL_COMPLETO;
                    CmpLingua.Clicca_qui_per_contattarci = CmpLinguaInglese.Clicca_qui_per_contattarci;
                    CmpLingua.IN_FERIE = CmpLinguaInglese.IN_FERIE;
                    CmpLingua.fino_al = CmpLinguaInglese.fino_al;
                    CmpLingua.Clicca_qui_se_hai_dimenticato_la_username_o_la_password = CmpLinguaInglese.Clicca_qui_se_hai_dimenticato_la_username_o_la_password;
                    CmpLingua.Clicca_qui_una_notifica_ti_avviserà_se_si_libererà_un_posto = CmpLinguaInglese.Clicca_qui_una_notifica_ti_avviserà_se_si_libererà_un_posto;
                    CmpLingua.Per_questo_servizio_non_ci_sono_orari_disponibili = CmpLinguaInglese.Per_questo_servizio_non_ci_sono_orari_disponibili;
                    CmpLingua.NO = CmpLinguaInglese.NO;
                    CmpLingua.Connessione_attendere = CmpLinguaInglese.Connessione_attendere;
                    CmpLingua.Pomerig = CmpLinguaInglese.Pomerig;
                    CmpLingua.Mattin = CmpLinguaInglese.Mattin;
                    CmpLingua.Eliminare_l_account = CmpLinguaInglese.Eliminare_l_account;
                    CmpLingua.La_password_non_deve_contenere_il_carattere = CmpLinguaInglese.La_password_non_deve_contenere_il_carattere;
                    CmpLingua.LOGOUT = CmpLinguaInglese.LOGOUT;
                    CmpLingua.Il_tuo_account_è_stato_sospeso_salone = CmpLinguaInglese.Il_tuo_account_è_stato_sospeso_salone;
                    CmpLingua.Il_tuo_account_è_stato_sospeso_attività = CmpLinguaInglese.Il_tuo_account_è_stato_sospeso_attività;
                    CmpLingua.Il_tuo_account_è_stato_sospeso_lavaggio = CmpLinguaInglese.Il_tuo_account_è_stato_sospeso_lavaggio;
                    CmpLingua.Il_tuo_account_è_stato_sospeso_palestra = CmpLinguaInglese.Il_tuo_account_è_stato_sospeso_palestra;
                    CmpLingua.Vuoi_eliminare_il_tuo_account_o_effettuare_solo_il_logout = CmpLinguaInglese.Vuoi_eliminare_il_tuo_account_o_effettuare_solo_il_logout;
                    CmpLingua.Nessuna_attività_ancora_in_questa_provincia = CmpLinguaInglese.Nessuna_attività_ancora_in_questa_provincia;
                    CmpLingua.Barbiere = CmpLinguaInglese.Barbiere;
                    CmpLingua.Lavaggio = CmpLinguaInglese.Lavaggio;
                    CmpLingua.Salone = CmpLinguaInglese.Salone;
                    CmpLingua.Attività = CmpLinguaInglese.Attività;
                    CmpLingua.Nessun = CmpLinguaInglese.Nessun;
                    CmpLingua.ancora_in_questa_provincia = CmpLinguaInglese.ancora_in_questa_provincia;
                    CmpLingua.SELEZIONA_IL_SALONE = CmpLinguaInglese.SELEZIONA_IL_SALONE;
                    CmpLingua.Codice_attività_non_valido = CmpLinguaInglese.Codice_attività_non_valido;
                    CmpLingua.ERRORE_ELIMINAZIONE = CmpLinguaInglese.ERRORE_ELIMINAZIONE;
                    CmpLingua.Problemi_di_accesso_al_calendario = CmpLinguaInglese.Problemi_di_accesso_al_calendario;
                    CmpLingua.Nota_modificata = CmpLinguaInglese.Nota_modificata;
                    CmpLingua.Inserisci_un_messaggio_da_inviare = CmpLinguaInglese.Inserisci_un_messaggio_da_inviare;
                    CmpLingua.CHIAMA_IL_SALONE = CmpLinguaInglese.CHIAMA_IL_SALONE;
                    CmpLingua.CHIAMA_L_ATTIVITA = CmpLinguaInglese.CHIAMA_L_ATTIVITA;
                    CmpLingua.CHIAMA_IL_LAVAGGIO = CmpLinguaInglese.CHIAMA_IL_LAVAGGIO;
                    CmpLingua.CHIAMA_LA_PALESTRA = CmpLinguaInglese.CHIAMA_LA_PALESTRA;
                    CmpLingua.Buongiorno = CmpLinguaInglese.Buongiorno;
                    CmpLingua.Buonasera = CmpLinguaInglese.Buonasera;
                    CmpLingua.Puoi_inserire_al_massimo_5_account = CmpLinguaInglese.Puoi_inserire_al_massimo_5_account;
                    CmpLingua.Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account = CmpLinguaInglese.Per_effettuare_una_prenotazione_devi_prima_creare_il_tuo_account;
                    CmpLingua.CREA = CmpLinguaInglese.CREA;
                    CmpLingua.SELEZIONA = CmpLinguaInglese.SELEZIONA;
                    CmpLingua.Inserirci_la_tua_username = CmpLinguaInglese.Inserirci_la_tua_username;
                    CmpLingua.Inserirsci_la_tua_password = CmpLinguaInglese.Inserirsci_la_tua_password;
                    CmpLingua.ACCOUNT_NON_TROVATO = CmpLinguaInglese.ACCOUNT_NON_TROVATO;
                    CmpLingua.Account_non_trovato = CmpLinguaInglese.Account_non_trovato;
                    CmpLingua.Inserire_un_indirizzo_mail = CmpLinguaInglese.Inserire_un_indirizzo_mail;
                    CmpLingua.La_username_non_può_finire_con_un_punto = CmpLinguaInglese.La_username_non_può_finire_con_un_punto;
                    CmpLingua.La_username_non_può_contenere_spazi = CmpLinguaInglese.La_username_non_può_contenere_spazi;
                    CmpLingua.La_username_non_può_contenere_caratteri_speciali = CmpLinguaInglese.La_username_non_può_contenere_caratteri_speciali;
                    CmpLingua.La_password_non_può_contenere_il_carattere = CmpLinguaInglese.La_password_non_può_contenere_il_carattere;
                    CmpLingua.Problemi_con_la_registrazione_riprovare_più_tardi_grazie = CmpLinguaInglese.Problemi_con_la_registrazione_riprovare_più_tardi_grazie;
                    CmpLingua.Vuoi_annullare_la_tua_recensione = CmpLinguaInglese.Vuoi_annullare_la_tua_recensione;
                    CmpLingua.Clicca_sulle_stelline_che_ci_meritiamo = CmpLinguaInglese.Clicca_sulle_stelline_che_ci_meritiamo;
                    CmpLingua.Scrivi_una_breve_recensione_grazie = CmpLinguaInglese.Scrivi_una_breve_recensione_grazie;
                    CmpLingua.Errore_invio_riprovare = CmpLinguaInglese.Errore_invio_riprovare;
                    CmpLingua.Completato = CmpLinguaInglese.Completato;
                    CmpLingua.Grazie_mille_per_la_tua_recensione = CmpLinguaInglese.Grazie_mille_per_la_tua_recensione;
                    CmpLingua.Errore_prego_riprovare = CmpLinguaInglese.Errore_prego_riprovare;
                    CmpLingua.Prenotazione_di = CmpLinguaInglese.Prenotazione_di;
                    CmpLingua.Scarica_e_prenota_con_DalriBex = CmpLinguaInglese.Scarica_e_prenota_con_DalriBex;
                    CmpLingua.Scarica_e_prenota_con_BookApp = CmpLinguaInglese.Scarica_e_prenota_con_BookApp;
                    CmpLingua.Scarica_e_prenota_con_CarWashApp = CmpLinguaInglese.Scarica_e_prenota_con_CarWashApp;
                    CmpLingua.Scarica_e_prenota_con_FisioTime = CmpLinguaInglese.Scarica_e_prenota_con_FisioTime;
                    CmpLingua.Scarica_e_prenota_con_FitnessTime = CmpLinguaInglese.Scarica_e_prenota_con_FitnessTime;
                    CmpLingua.Scarica_e_prenota_con_TimeBeauty = CmpLinguaInglese.Scarica_e_prenota_con_TimeBeauty;
                    CmpLingua.Negozio = CmpLinguaInglese.Negozio;
                    CmpLingua.PREFERITI = CmpLinguaInglese.PREFERITI;
                    CmpLingua.Quantità = CmpLinguaInglese.Quantità;
                    CmpLingua.Minimo = CmpLinguaInglese.Minimo;
                    CmpLingua.Categoria = CmpLinguaInglese.Categoria;
                    CmpLingua.Fornitore = CmpLinguaInglese.Fornitore;
                    CmpLingua.Genere = CmpLinguaInglese.Genere;
                    CmpLingua.Codice = CmpLinguaInglese.Codice;
                    CmpLingua.Barcode = CmpLinguaInglese.Barcode;
                    CmpLingua.Descrizione = CmpLinguaInglese.Descrizione;
                    CmpLingua.Informazioni = CmpLinguaInglese.Informazioni;
                    CmpLingua.Contenuto = CmpLinguaInglese.Contenuto;
                    CmpLingua.Nota = CmpLinguaInglese.Nota;
                    CmpLingua.Correlati = CmpLinguaInglese.Correlati;
                    CmpLingua.Immagini = CmpLinguaInglese.Immagini;
                    CmpLingua.Preferito = CmpLinguaInglese.Preferito;
                    CmpLingua.Uomo = CmpLinguaInglese.Uomo;
                    CmpLingua.Donna = CmpLinguaInglese.Donna;
                    CmpLingua.Unisex = CmpLinguaInglese.Unisex;
                    CmpLingua.Il_prodotto_è_stato_inserito_nel_carrello = CmpLinguaInglese.Il_prodotto_è_stato_inserito_nel_carrello;
                    CmpLingua.Errore_inserimento_prodotto_nel_carrello = CmpLinguaInglese.Errore_inserimento_prodotto_nel_carrello;
                    CmpLingua.Elimina_il_prodotto_dal_carrello = CmpLinguaInglese.Eliminare_i_prodotti_dal_carrello;
                    CmpLingua.Nessun_prodotto_nel_carrello = CmpLinguaInglese.Nessun_prodotto_nel_carrello;
                    CmpLingua.Non_è_permesso_l_accesso_alla_galleria_immagini = CmpLinguaInglese.Non_è_permesso_l_accesso_alla_galleria_immagini;
                    CmpLingua.SVUOTA_CARRELLO = CmpLinguaInglese.SVUOTA_CARRELLO;
                    CmpLingua.Il_carrello_è_stato_svuotato = CmpLinguaInglese.Il_carrello_è_stato_svuotato;
                    CmpLingua.Eliminare_i_prodotti_dal_carrello = CmpLinguaInglese.Elimina_il_prodotti_dal_carrello;
                    CmpLingua.Non_ci_sono_prodotti_in_cassa = CmpLinguaInglese.Non_ci_sono_prodotti_in_cassa;
                    CmpLingua.PRODOTTI = CmpLinguaInglese.PRODOTTI;
                    CmpLingua.PRODOTTO = CmpLinguaInglese.PRODOTTO;
                    CmpLingua.CATEGORIE = CmpLinguaInglese.CATEGORIE;
                    CmpLingua.VAI_AL_CARRELLO = CmpLinguaInglese.VAI_AL_CARRELLO;
                    CmpLingua.Il_tuo_carrello = CmpLinguaInglese.Il_tuo_carrello;
                    CmpLingua.AGGIUNGI_AL_CARRELLO = CmpLinguaInglese.AGGIUNGI_AL_CARRELLO;
                    CmpLingua.Totale = CmpLinguaInglese.Totale;
                    CmpLingua.OFFERTA = CmpLinguaInglese.OFFERTA;
                    CmpLingua.CONFERMA_CARRELLO = CmpLinguaInglese.CONFERMA_CARRELLO;
                    CmpLingua.Confermare_il_carrello = CmpLinguaInglese.Confermare_il_carrello;
                    CmpLingua.Nessun_ordine_in_corso = CmpLinguaInglese.Nessun_ordine_in_corso;
                    CmpLingua.Ordine_del = CmpLinguaInglese.Ordine_del;
                    CmpLingua.Il_tuo_ordine = CmpLinguaInglese.Il_tuo_ordine;
                    CmpLingua.Hai_un_carrello_non_confermato = CmpLinguaInglese.Hai_un_carrello_non_confermato;
                    CmpLingua.Al_momento_non_disponibile = CmpLinguaInglese.Al_momento_non_disponibile;
                    CmpLingua.Esaurito_preordina = CmpLinguaInglese.Esaurito_preordina;
                    CmpLingua.Pagato = CmpLinguaInglese.Pagato;
                    CmpLingua.Da_pagare = CmpLinguaInglese.Da_pagare;
                    CmpLingua.Evaso = CmpLinguaInglese.Evaso;
                    CmpLingua.Da_evadere = CmpLinguaInglese.Da_evadere;
                    CmpLingua.Il_tuo_ordine_è_stato_ricevuto_potrai_ritirarlo_presso_il_negozio = CmpLinguaInglese.Il_tuo_ordine_è_stato_ricevuto_potrai_ritirarlo_presso_il_negozio;
                    CmpLingua.CLICCA_E_CAMBIA_SERVIZIO = CmpLinguaInglese.CLICCA_E_CAMBIA_SERVIZIO;
                    CmpLingua.Eliminare_l_ordine = CmpLinguaInglese.Eliminare_l_ordine;
                    CmpLingua.Il_negozio_non_ha_ancora_articoli_in_vendita = CmpLinguaInglese.Il_negozio_non_ha_ancora_articoli_in_vendita;
                    CmpLingua.Accetto_i_termini_e_le_condizioni_d_uso = CmpLinguaInglese.Accetto_i_termini_e_le_condizioni_d_uso;
                    CmpLingua.Accettare_i_termini_e_le_condizioni_d_uso = CmpLinguaInglese.Accettare_i_termini_e_le_condizioni_d_uso;
                    CmpLingua.Ritira_e_paga_in_negozio = CmpLinguaInglese.Ritira_e_paga_in_negozio;
                    CmpLingua.PREORDINA = CmpLinguaInglese.PREORDINA;
                    CmpLingua.Verrai_avvisato_quando_il_prodotto_sarà_disponibile = CmpLinguaInglese.Verrai_avvisato_quando_il_prodotto_sarà_disponibile;
                    CmpLingua.Preordina_e_verrai_avvisato_appena_sarà_disponibile = CmpLinguaInglese.Preordina_e_verrai_avvisato_appena_sarà_disponibile;
                    CmpLingua.SELEZIONA_FONTE = CmpLinguaInglese.SELEZIONA_FONTE;
                    CmpLingua.GreenPass_non_riconosciuto_riprovare_con_una_foto_migliore = CmpLinguaInglese.GreenPass_non_riconosciuto_riprovare_con_una_foto_migliore;
                    CmpLingua.Il_tuo_green_pass_è_stato_validato = CmpLinguaInglese.Il_tuo_green_pass_è_stato_validato;
                    CmpLingua.Vuoi_inviare_ora_il_tuo_GREEN_PASS = CmpLinguaInglese.Vuoi_inviare_ora_il_tuo_GREEN_PASS;
                    CmpLingua.VALIDATO_PER_LA_DATA_ODIERNA = CmpLinguaInglese.VALIDATO_PER_LA_DATA_ODIERNA;
                    CmpLingua.DA_VALIDARE_NEL_GIORNO_DELL_APPUNTAMENTO = CmpLinguaInglese.DA_VALIDARE_NEL_GIORNO_DELL_APPUNTAMENTO;
                    CmpLingua.Problemi_di_accesso_a_memoria_o_fotocamera_verificare_le_autorizzazioni_dell_app = CmpLinguaInglese.Problemi_di_accesso_a_memoria_o_fotocamera_verificare_le_autorizzazioni_dell_app;
                    CmpLingua.Modulo_di_verifica_non_disponibile = CmpLinguaInglese.Modulo_di_verifica_non_disponibile;
                    CmpLingua.Hai_un_attività = CmpLinguaInglese.Hai_un_attività;
                    CmpLingua.clicca_qui_e_scarica_il_gestionale = CmpLinguaInglese.clicca_qui_e_scarica_il_gestionale;
                    CmpLingua.Servizio_non_selezionato = CmpLinguaInglese.Servizio_non_selezionato;
                    CmpLingua.Naviga = CmpLinguaInglese.Naviga;
                    CmpLingua.Errore_nella_posizione = CmpLinguaInglese.Errore_nella_posizione;
                    CmpLingua.Imposta_pagamenti = CmpLinguaInglese.Imposta_pagamenti;
                    CmpLingua.Elenco_pagamenti = CmpLinguaInglese.Elenco_pagamenti;
                    CmpLingua.Non_hai_ancora_impostato_il_tuo_metodo_di_pagamento_vuoi_impostarlo_ora = CmpLinguaInglese.Non_hai_ancora_impostato_il_tuo_metodo_di_pagamento_vuoi_impostarlo_ora;
                    CmpLingua.Rimborsato = CmpLinguaInglese.Rimborsato;
                    CmpLingua.La_carta_è_stata_aggiunta_correttamente = CmpLinguaInglese.La_carta_è_stata_aggiunta_correttamente;
                    CmpLingua.cliente_già_presente = CmpLinguaInglese.cliente_già_presente;
                    CmpLingua.Impostazioni_pagamento = CmpLinguaInglese.Impostazioni_pagamento;
                    CmpLingua.Aggiungi_carta = CmpLinguaInglese.Aggiungi_carta;
                    CmpLingua.Inserire_un_mese_di_scadenza_valido = CmpLinguaInglese.Inserire_un_mese_di_scadenza_valido;
                    CmpLingua.Inserire_un_anno_di_scadenza_valido = CmpLinguaInglese.Inserire_un_anno_di_scadenza_valido;
                    CmpLingua.Inserire_un_numero_di_carta_valido = CmpLinguaInglese.Inserire_un_numero_di_carta_valido;
                    CmpLingua.Inserire_il_codice_Cvc = CmpLinguaInglese.Inserire_il_codice_Cvc;
                    CmpLingua.Errore_verifica_carta = CmpLinguaInglese.Errore_verifica_carta;
                    CmpLingua.Vuoi_effettuare_ora_il_pagamento = CmpLinguaInglese.Vuoi_effettuare_ora_il_pagamento;
                    CmpLingua.PAGA_TOTALE = CmpLinguaInglese.PAGA_TOTALE;
                    CmpLingua.PAGA_ACCONTO = CmpLinguaInglese.PAGA_ACCONTO;
                    CmpLingua.E_richiesto_il_pagamento_del = CmpLinguaInglese.E_richiesto_il_pagamento_del;
                    CmpLingua.Acconto = CmpLinguaInglese.Acconto;
                    CmpLingua.Totale_scontato = CmpLinguaInglese.Totale_scontato;
                    CmpLingua.Orario = CmpLinguaInglese.Orario;
                    CmpLingua.Operatore = CmpLinguaInglese.Operatore;
                    CmpLingua.Vuoi_impostare_un_metodo_di_pagamento = CmpLinguaInglese.Vuoi_impostare_un_metodo_di_pagamento;
                    CmpLingua.Devi_prima_impostare_un_metodo_di_pagamento = CmpLinguaInglese.Devi_prima_impostare_un_metodo_di_pagamento;
                    CmpLingua.Pagamento_effettuato = CmpLinguaInglese.Pagamento_effettuato;
                    CmpLingua.Il_saldo_verrà_addebitato_24_ore_prima_del_servizio = CmpLinguaInglese.Il_saldo_verrà_addebitato_24_ore_prima_del_servizio;
                    CmpLingua.L_importo_verrà_addebitato_24_ore_prima_del_servizio = CmpLinguaInglese.L_importo_verrà_addebitato_24_ore_prima_del_servizio;
                    CmpLingua.Pagamento_parziale = CmpLinguaInglese.Pagamento_parziale;
                    CmpLingua.Saldo = CmpLinguaInglese.Saldo;
                    CmpLingua.Procedere_al_saldo_del_pagamento_con = CmpLinguaInglese.Procedere_al_saldo_del_pagamento_con;
                    CmpLingua.Prezzo_totale = CmpLinguaInglese.Prezzo_totale;
                    CmpLingua.Procedi_al_pagamento_di = CmpLinguaInglese.Procedi_al_pagamento_di;
                    CmpLingua.PAGA = CmpLinguaInglese.PAGA;
                    CmpLingua.E_stato_effettuato_il_rimborso = CmpLinguaInglese.E_stato_effettuato_il_rimborso;
                    CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_l_importo_pagato = CmpLinguaInglese.Con_la_cancellazione_ti_verrà_rimborsato_l_importo_pagato;
                    CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto = CmpLinguaInglese.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto;
                    CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsato_l_acconto = CmpLinguaInglese.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsato_l_acconto;
                    CmpLingua.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo = CmpLinguaInglese.Con_la_cancellazione_non_è_previsto_il_rimborso_dell_acconto_24_ore_prima_del_servizio_ti_verrà_addebitato_il_saldo;
                    CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso = CmpLinguaInglese.Con_la_cancellazione_non_è_previsto_alcun_rimborso;
                    CmpLingua.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo = CmpLinguaInglese.E_possibile_la_cancellazione_senza_costi_fino_a_24_ore_prima_del_servizio_successivamente_ti_verrà_addebitato_il_saldo;
                    CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = CmpLinguaInglese.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                    CmpLingua.Con_la_cancellazione_24_ore_prima_del_servizio_non_sono_previsti_rimborsi = CmpLinguaInglese.Con_la_cancellazione_24_ore_prima_del_servizio_non_sono_previsti_rimborsi;
                    CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di = CmpLinguaInglese.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_fino_ad_un_massimo_di;
                    CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di = CmpLinguaInglese.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_le_spese_di_gestione_di;
                    CmpLingua.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_non_ti_verrà_addebitato_nessun_importo = CmpLinguaInglese.Con_la_cancellazione_fino_a_24_ore_prima_del_servizio_non_ti_verrà_addebitato_nessun_importo;
                    CmpLingua.Con_la_cancellazione_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = CmpLinguaInglese.Con_la_cancellazione_24_ore_prima_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                    CmpLingua.Con_la_cancellazione_24_ore_prima_del_servizio_non_è_previsto_alcun_rimborso = CmpLinguaInglese.Con_la_cancellazione_24_ore_prima_del_servizio_non_è_previsto_alcun_rimborso;
                    CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_l_acconto_meno = CmpLinguaInglese.Con_la_cancellazione_ti_verrà_rimborsato_l_acconto_meno;
                    CmpLingua.Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale = CmpLinguaInglese.Con_la_cancellazione_del_servizio_ti_verrà_rimborsata_la_differenza_tra_acconto_e_totale;
                    CmpLingua.di_spese_di_gestione = CmpLinguaInglese.di_spese_di_gestione;
                    CmpLingua.COMPLETA_PAGAMENTO = CmpLinguaInglese.COMPLETA_PAGAMENTO;
                    CmpLingua.MESSAGGIO_DI_SERVIZIO = CmpLinguaInglese.MESSAGGIO_DI_SERVIZIO;
                    CmpLingua.Ci_piacerebbe_una_tua_opinione = CmpLinguaInglese.Ci_piacerebbe_una_tua_opinione;
                    CmpLingua.CONTINUA_LO_SHOPPING = CmpLinguaInglese.CONTINUA_LO_SHOPPING;
                    CmpLingua.ACCONSENTI = CmpLinguaInglese.ACCONSENTI;
                    CmpLingua.Pagamento = CmpLinguaInglese.Pagamento;
                    CmpLingua.Verifica_il_tuo_metodo_di_pagamento_in_WALLET = CmpLinguaInglese.Verifica_il_tuo_metodo_di_pagamento_in_WALLET;
                    CmpLingua.Verifica_il_tuo_metodo_di_pagamento_in_Google_Pay = CmpLinguaInglese.Verifica_il_tuo_metodo_di_pagamento_in_Google_Pay;
                    CmpLingua.Metodo_di_pagamento = CmpLinguaInglese.Metodo_di_pagamento;
                    CmpLingua.Errore = CmpLinguaInglese.Errore;
                    CmpLingua.Richiesta = CmpLinguaInglese.Richiesta;
                    CmpLingua.Confermo = CmpLinguaInglese.Confermo;
                    CmpLingua.Elimino = CmpLinguaInglese.Elimino;
                    CmpLingua.Tipo = CmpLinguaInglese.Tipo;
                    CmpLingua.Sconto = CmpLinguaInglese.Sconto;
                    CmpLingua.Data = CmpLinguaInglese.Data;
                    CmpLingua.Non_ha_attivato_il_pagamento_con_lapp = CmpLinguaInglese.Non_ha_attivato_il_pagamento_con_lapp;
                    CmpLingua.Mi_spiace = CmpLinguaInglese.Mi_spiace;
                    CmpLingua.Non_puoi_eliminare_una_prenotazione_passata = CmpLinguaInglese.Non_puoi_eliminare_una_prenotazione_passata;
                    CmpLingua.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_lacconto_e_le_spese_di_gestione_di = CmpLinguaInglese.Con_la_cancellazione_ti_verrà_rimborsato_il_totale_meno_lacconto_e_le_spese_di_gestione_di;
                    CmpLingua.E_richiesto_il_pagamento = CmpLinguaInglese.E_richiesto_il_pagamento;
                    CmpLingua.Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento = CmpLinguaInglese.Imposta_un_indirizzo_mail_per_le_ricevute_di_pagamento;
                    CmpLingua.Indirizzo_email_non_valido = CmpLinguaInglese.Indirizzo_email_non_valido;
                    CmpLingua.Operazione_annullata = CmpLinguaInglese.Operazione_annullata;
                    CmpLingua.Impossibile_effettuare_il_pagamento_di_un_importo_inferiore_a = CmpLinguaInglese.Impossibile_effettuare_il_pagamento_di_un_importo_inferiore_a;
                    CmpLingua.Prenotazione_del = CmpLinguaInglese.Prenotazione_del;
                    CmpLingua.Data_pagamento = CmpLinguaInglese.Data_pagamento;
                    CmpLingua.AGGIORNA = CmpLinguaInglese.AGGIORNA;
                    CmpLingua.Prima_di_prenotare_devi_selezionare_un_servizio = CmpLinguaInglese.Prima_di_prenotare_devi_selezionare_un_servizio;
                    CmpLingua.Fidelity = CmpLinguaInglese.Fidelity;
                    CmpLingua.Punti = CmpLinguaInglese.Punti;
                    CmpLingua.Punti_BASE = CmpLinguaInglese.Punti_BASE;
                    CmpLingua.Punti_FIDELITY = CmpLinguaInglese.Punti_FIDELITY;
                    CmpLingua.Sconto_extra = CmpLinguaInglese.Sconto_extra;
                    CmpLingua.Ti_mancano = CmpLinguaInglese.Ti_mancano;
                    CmpLingua.punti_per_avere_uno_sconto_extra = CmpLinguaInglese.punti_per_avere_uno_sconto_extra;
                    CmpLingua.punti_per_avere_lo_sconto_fidelity = CmpLinguaInglese.punti_per_avere_lo_sconto_fidelity;
                    CmpLingua.Sei_un_cliente_GOLD_e_hai_diritto_ad_uno_sconto_extra = CmpLinguaInglese.Sei_un_cliente_GOLD_e_hai_diritto_ad_uno_sconto_extra;
                    CmpLingua.Punti_futuri = CmpLinguaInglese.Punti_futuri;
                    CmpLingua.Cambia_giorno_per_avere_il_premio = CmpLinguaInglese.Cambia_giorno_per_avere_il_premio;
                    CmpLingua.Cambia_giorno_per_avere_punti_doppi = CmpLinguaInglese.Cambia_giorno_per_avere_punti_doppi;
                    CmpLingua.CAMBIA_SERVIZIO_PER_AVERE_IL_PREMIO = CmpLinguaInglese.CAMBIA_SERVIZIO_PER_AVERE_IL_PREMIO;
                    CmpLingua.Prenota_entro_il = CmpLinguaInglese.Prenota_entro_il;
                    CmpLingua.per_non_perdere_i_tuoi_punti_fidelity = CmpLinguaInglese.per_non_perdere_i_tuoi_punti_fidelity;
                    CmpLingua.Problemi_di_accesso_verifica_la_tua_connessione_o_riprova_più_tardi_grazie = CmpLinguaInglese.Problemi_di_accesso_verifica_la_tua_connessione_o_riprova_più_tardi_grazie;
                    CmpLingua.Complimenti_hai_rggiunto_il_premio = CmpLinguaInglese.Complimenti_hai_rggiunto_il_premio;
                    CmpLingua.potrai_pagare_un_acconto_il_saldo_dovrai_effettuarlo_presso_l_attività_il_giorno_del_servizio = CmpLinguaInglese.potrai_pagare_un_acconto_il_saldo_dovrai_effettuarlo_presso_l_attività_il_giorno_del_servizio;
                    CmpLingua.La_prenotazione_ha_un_premio_da_riscuotere_la_potrai_saldare_subito_dopo_aver_effettuato_il_servizio_grazie = CmpLinguaInglese.La_prenotazione_ha_un_premio_da_riscuotere_la_potrai_saldare_subito_dopo_aver_effettuato_il_servizio_grazie;
                    CmpLingua.CONTINUA = CmpLinguaInglese.CONTINUA;
                    CmpLingua.Codice_amico_opzionale = CmpLinguaInglese.Codice_amico_opzionale;
                    CmpLingua.Amici_presentati = CmpLinguaInglese.Amici_presentati;
                    CmpLingua.Elenco_amici_presentati = CmpLinguaInglese.Elenco_amici_presentati;
                    CmpLingua.Non_hai_ancora_presentato_nessun_amico_fai_inserire_la_tua_username_nel_campo_Presentato_da_un_amico_opzionale = CmpLinguaInglese.Non_hai_ancora_presentato_nessun_amico_fai_inserire_la_tua_username_nel_campo_Presentato_da_un_amico_opzionale;
                    CmpLingua.Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio = CmpLinguaInglese.Con_la_cancellazione_non_è_previsto_alcun_rimborso_perchè_mancano_meno_di_24_ore_al_servizio;
                    CmpLingua.Ricevuto_rimborso_di = CmpLinguaInglese.Ricevuto_rimborso_di;
                    CmpLingua.Presenta_un_amico = CmpLinguaInglese.Presenta_un_amico;
                    CmpLingua.CODICE_AMICO = CmpLinguaInglese.CODICE_AMICO;
                    CmpLingua.Autorizza_il_pagamento_di = CmpLinguaInglese.Autorizza_il_pagamento_di;
                    CmpLingua.Oppure = CmpLinguaInglese.Oppure;
                    CmpLingua.Pagamento_sicuro = CmpLinguaInglese.Pagamento_sicuro;
                    CmpLingua.Accettare_i_termini_e_le_condizioni_di_pagamento = CmpLinguaInglese.Accettare_i_termini_e_le_condizioni_di_pagamento;
                    CmpLingua.carta_img = CmpLinguaInglese.carta_img;
                    CmpLingua.Problemi_con_metodo_di_pagamento = CmpLinguaInglese.Problemi_con_metodo_di_pagamento;
                    CmpLingua.Troppo_tardi_l_orario_non_è_più_disponibile = CmpLinguaInglese.Troppo_tardi_l_orario_non_è_più_disponibile;
                    CmpLingua.Eliminare_il_metodo_di_pagamento = CmpLinguaInglese.Eliminare_il_metodo_di_pagamento;
                    CmpLingua.Numero_della_carta = CmpLinguaInglese.Numero_della_carta;
                    CmpLingua.Pagamento_rifiutato = CmpLinguaInglese.Pagamento_rifiutato;
                    CmpLingua.Shop = CmpLinguaInglese.Shop;
                    CmpLingua.Scarica_e_prenota = CmpLinguaInglese.Scarica_e_prenota;
                    CmpLingua.Verifica_richieste = CmpLinguaInglese.Verifica_richieste;
                    CmpLingua.Prenotato = CmpLinguaInglese.Prenotato;
                    CmpLingua.In_attesa = CmpLinguaInglese.In_attesa;
                    CmpLingua.Lu = CmpLinguaInglese.Lu;
                    CmpLingua.Ma = CmpLinguaInglese.Ma;
                    CmpLingua.Me = CmpLinguaInglese.Me;
                    CmpLingua.Gi = CmpLinguaInglese.Gi;
                    CmpLingua.Ve = CmpLinguaInglese.Ve;
                    CmpLingua.Sa = CmpLinguaInglese.Sa;
                    CmpLingua.Do = CmpLinguaInglese.Do;
                    CmpLingua.L_amico_verrà_confermato_il_giorno_seguente_al_servizio = CmpLinguaInglese.L_amico_verrà_confermato_il_giorno_seguente_al_servizio;
                    CmpLingua.L_amico_è_confermato = CmpLinguaInglese.L_amico_è_confermato;
                    CmpLingua.Caricamento = CmpLinguaInglese.Caricamento;
                    CmpLingua.AVVISO = CmpLinguaInglese.AVVISO;
                    CmpLingua.I_tuoi_ordini = CmpLinguaInglese.I_tuoi_ordini;
                    CmpLingua.Prezzo = CmpLinguaInglese.Prezzo;
                    CmpLingua.Non_avvisarmi_più = CmpLinguaInglese.Non_avvisarmi_più;
                    CmpLingua.PROBLEMI_DI_ACCESSO = CmpLinguaInglese.PROBLEMI_DI_ACCESSO;
                    CmpLingua.Problemi_di_accesso_riprova_più_tardi_grazie = CmpLinguaInglese.Problemi_di_accesso_riprova_più_tardi_grazie;
                    CmpLingua.Problemi_di_accesso_verifica_username_e_password = CmpLinguaInglese.Problemi_di_accesso_verifica_username_e_password;
                    CmpLingua.Recupero_password = CmpLinguaInglese.Recupero_password;
                    CmpLingua.Inserisci_la_tua_mail_per_ricevere = CmpLinguaInglese.Inserisci_la_tua_mail_per_ricevere;
                    // Last copy in the list. The order of the lines does not matter, because each
                    // one reads only CmpLinguaInglese and none reads a CmpLingua field.
                    CmpLingua.Ti_abbiamo_inviato_una_mail_con_un_link = CmpLinguaInglese.Ti_abbiamo_inviato_una_mail_con_un_link;
                }
            }

            catch (Exception)
            {

            }

        }


        //Restituisce l'importo del servizio selezionato con eventuale sconto
        public static double PrezzoServizioGet()
        {
            // Returned unchanged if the service lookup throws, so a failure before a price is
            // found yields 0.
            double Importo = 0;

            try
            {
                // FindLast takes the last entry in ElencoServiziFoto whose ID equals
                // ServizioSelezionato. With duplicate IDs, the later entry's price wins.
                Importo = App.update.ElencoServiziFoto.FindLast(x => x.ID == App.update.ServizioSelezionato).Prezzo;
                // An empty Sconto means no discount, and the base price is returned as is.
                if (Sconto.Length > 0)
                {
                    // A "%" anywhere in the text selects the percentage path.
                    if (Sconto.Contains("%"))
                    {
                        // The last two characters are cut off, and the rest must parse as a 16-bit
                        // integer. Example: "10 %" becomes "10", so percentuale is 10.
                        Double percentuale = Convert.ToInt16(Sconto.Substring(0, Sconto.Length - 2));
                        // Example: a price of 50 with 10 percent gives 50 - (50 * 10 / 100) = 45.
                        Importo = Importo - ((Importo * percentuale) / 100.0);
                    }
                    else
                    {
                        // Again the last two characters are dropped. Then "." becomes "," and the
                        // text is parsed with it-IT rules, where "," is the decimal separator.
                        // Example: "7.50 €" becomes "7.50", then "7,50", then 7.5. Without the
                        // Replace, it-IT would read "." as a thousands separator and give 750.
                        Double scontoFisso = Convert.ToDouble(Sconto.Substring(0, Sconto.Length - 2).Replace(".", ","), System.Globalization.CultureInfo.GetCultureInfo("it-IT"));
                        // Example: a price of 50 minus a fixed discount of 7.5 gives 42.5.
                        Importo = Importo - scontoFisso;
                    }
                }
            }

            catch (Exception)
            {

            }

            // If parsing the discount throws, Importo already holds the base price, so the
            // undiscounted price is returned.
            return Importo;
        }

        /// <summary>
        /// Returns Italian only when the stored "Lingua" value equals the Italian code; since
        /// Italian is the fallback, a missing key also gives Italian. Any other stored value, or an
        /// exception while reading, gives English. A stored value matching neither code is
        /// therefore reported here as English, while LinguSet leaves the texts untouched for it.
        /// </summary>
        public static Lingua_ LinguaGet()
        {
            try
            {
                if (DataStore.ValoreGet("Lingua", ((int)Lingua_.Italiano).ToString()) == ((int)Lingua_.Italiano).ToString())
                {
                    return Lingua_.Italiano;
                }
            }

            catch (Exception)
            {

            }

            // Reached for the English code, for any unrecognised stored value and after a failed
            // read.
            return Lingua_.English;
        }

    }
}
