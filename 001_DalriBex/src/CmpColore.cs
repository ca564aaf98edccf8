/*
 * Static palette shared across the app: each colour is kept as a hex string and again as a
 * Xamarin.Forms Color built from that string with Color.FromHex. The strings come first and the
 * Color fields below read them, so the two sets stay matched as long as the Color values are
 * derived from the strings. The booking-cell states come in pairs of a base colour and a Scaduta
 * variant.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalriBex
{ 
    public static class CmpColore
    {
        /// <summary>
        /// CellaLibera, ButtonColor and TopGiorno hold the same hex value in separate fields, so
        /// editing one leaves the other two unchanged.
        /// </summary>
        public static string CellaLibera = "#2e92c3";
        public static string CellaLiberaScaduta = "#7caec2";


        public static string CellaPrenotataManuale = "#43a393";
        public static string CellaPrenotataManualeScaduta = "#71d1c1";


        /// <summary>
        /// Same value as RossoColor, but a separate field.
        /// </summary>
        public static string CellaPrenotataApp = "#e68585";
        public static string CellaPrenotataAppScaduta = "#ba6a6a";


        public static string CellaPeriodica = "#bd86aa";
        public static string CellaPeriodicaScaduta = "#db9cc5";

        public static string CellaAssenza = "#d4b268";

        public static string CellaNonPrenotabile = "#67c8f7";

        public static string ButtonColor = "#2e92c3";
        public static string ButtonChiaro = "#5abbea";
        /// <summary>
        /// Same value as TopGiornoScuro.
        /// </summary>
        public static string ButtonScuro = "#25698b";

        public static string TopGiorno = "#2e92c3";
        public static string TopGiornoScuro = "#25698b";

        public static string SelezioneColor = "#215c73";

        /// <summary>
        /// Same value as Giorno.
        /// </summary>
        public static string LabelColor = "#38738a";
        public static string LabelColor2 = "#ffffff";


        public static string BordoFrameColor = "#bfbfbf";
        public static string SfondoColor = "#ededed";
        public static string SfondoScuroColor = "#e6e6e6";

        public static string Giorno = "#38738a";
        public static string GiornoScuro = "#204f61";


        public static string VerdeColor = "#00d13f";
        public static string VerdeChiaroColor = "#7abfad";
        public static string VerdeGreenPass = "#32e820";

        public static string RossoColor = "#e68585";
        public static string Giallo = "#fcee21";

        public static string VerdePaga = "#489964";

        /// <summary>
        /// Each Color is computed once, when the type is initialised. Static initialisers run in
        /// textual order, so the string fields must stay declared above the Colors that read them.
        /// Because the fields are not readonly, a string can be reassigned later, but that does not
        /// refresh the Color already built from it.
        /// </summary>
        public static Color CellaLibera_clr = Color.FromHex(CellaLibera);
        public static Color CellaLiberaScaduta_clr = Color.FromHex(CellaLiberaScaduta);


        public static Color CellaPrenotataManuale_clr = Color.FromHex(CellaPrenotataManuale);
        public static Color CellaPrenotataManualeScaduta_clr = Color.FromHex(CellaPrenotataManualeScaduta);

        public static Color CellaPrenotataApp_clr = Color.FromHex(CellaPrenotataApp);
        public static Color CellaPrenotataAppScaduta_clr = Color.FromHex(CellaPrenotataAppScaduta);

        public static Color CellaPeriodica_clr = Color.FromHex(CellaPeriodica);
        public static Color CellaPeriodicaScaduta_clr = Color.FromHex(CellaPeriodicaScaduta);

        public static Color CellaAssenza_clr = Color.FromHex(CellaAssenza);

        public static Color CellaNonPrenotabile_clr = Color.FromHex(CellaNonPrenotabile);

        public static Color ButtonColor_clr = Color.FromHex(ButtonColor);
        public static Color ButtonChiaro_clr = Color.FromHex(ButtonChiaro);
        public static Color ButtonScuro_clr = Color.FromHex(ButtonScuro);

        public static Color SelezioneColor_clr = Color.FromHex(SelezioneColor);

        public static Color LabelColor_clr = Color.FromHex(LabelColor);
        public static Color LabelColor2_clr = Color.FromHex(LabelColor2);

        public static Color BordoFrameColor_clr = Color.FromHex(BordoFrameColor);
        public static Color SfondoColor_clr = Color.FromHex(SfondoColor);
        public static Color SfondoScuroColor_clr = Color.FromHex(SfondoScuroColor);

        public static Color Giorno_clr = Color.FromHex(Giorno);
        public static Color GiornoScuro_clr = Color.FromHex(GiornoScuro);

        public static Color VerdeColor_clr = Color.FromHex(VerdeColor);
        public static Color VerdeChiaroColor_clr = Color.FromHex(VerdeChiaroColor);
        public static Color RossoColor_clr = Color.FromHex(RossoColor);
        public static Color VerdeGreenPass_clr = Color.FromHex(VerdeGreenPass);

        /// <summary>
        /// Built from Giallo like the others, but its name ends in _crl, so a search for _clr will
        /// not find it.
        /// </summary>
        public static Color Giallo_crl = Color.FromHex(Giallo);
        public static Color VerdePaga_clr = Color.FromHex(VerdePaga);

        public static Color TopGiorno_clr = Color.FromHex(TopGiorno);
        public static Color TopGiornoScuro_clr = Color.FromHex(TopGiornoScuro);


        /// <summary>
        /// Has no string counterpart, so this hex value exists only here.
        /// </summary>
        public static Color SfondoOrari_cls = Color.FromHex("#FFFFFF");
    }
}
