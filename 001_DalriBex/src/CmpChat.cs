using System;

namespace DalriBex
{
    /// <summary>
    /// A chat message as exchanged with the server.
    /// </summary>
    public class CmpChat
    {
        public int Cliente { get; set; }
        public string NotaChat { get; set; }  //eventuale nota
        public DateTime DataChat { get; set; }  //giorno dela chat
    }
}
