using System;
using Xamarin.Forms;

namespace DalriBex {
    /// <summary>
    /// Chat message prepared for display, with colour, side and margin already worked out.
    /// </summary>
    public class CmpChatInterno
    {
        public int Cliente { get; set; }
        public string NotaChat { get; set; }  //eventuale nota
        public DateTime DataChat { get; set; }  //giorno dela chat
        public string ColoreChat { get; set; }
        /// <summary>
        /// Start or End decides which side the bubble sits on.
        /// </summary>
        public LayoutOptions PosizioneChat { get; set; }  //left o right
        public string DataChatStr { get; set; }  //giorno dela chat
        public string ChatMargin { get; set; }
    }
}
