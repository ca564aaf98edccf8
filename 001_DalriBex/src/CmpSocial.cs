/*
 * Plain data holder for one social entry: name, address, contact, description, a link and an id
 * for each of three networks, a website and a photo count.
 */
namespace DalriBex
{
    public class CmpSocial //classe del componente per rappresentare un prossimo social
    {
        public string Nome { get; set; }
        public string Indirizzo { get; set; }
        public string Contatto { get; set; }
        public string Descrizione { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string Instagram { get; set; }
        public string FacebookId { get; set; }
        public string TwitterId { get; set; }
        public string InstagramId { get; set; }
        public string WWW { get; set; }
        public int FotoSocialCount { get; set; }
    }
}
