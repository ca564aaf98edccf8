/*
 * Models a shopping cart as bindable objects: CmpCarrello holds a list of CmpCarrelloProdotto
 * lines, and each line carries a product id, quantity, price, name, photo URL and a pre-order
 * flag. Each value lives in a lowercase auto-property marked JsonIgnore and is reached through a
 * PascalCase wrapper whose setter raises PropertyChanged, so bindings refresh only when the
 * PascalCase name is assigned. Newtonsoft.Json serializes the wrappers that lack JsonIgnore, so a
 * serialized line carries ProdottoId, Quantità, Prezzo and Preordine but not the name or photo.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DalriBex
{
    public class CmpCarrello : INotifyPropertyChanged
    {


        /// <summary>
        /// Starts as an empty list so a new cart never has a null line list; assigning this backing
        /// property directly skips the notification.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<CmpCarrelloProdotto> elencoCarrello { get; set; } = new System.Collections.Generic.List<CmpCarrelloProdotto>();
        public System.Collections.Generic.List<CmpCarrelloProdotto> ElencoCarrello
        {
            get
            {
                return elencoCarrello;
            }
            set
            {
                elencoCarrello = value;
                // Fires only when the whole list is replaced; adding to or removing from the
                // existing List<T> raises nothing, so a bound view sees changes only after a list
                // is assigned here.
                RaisePropertyChanged("ElencoCarrello");
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string name)
        {
            // With no subscriber the event is null and invoking it would throw, so the check turns
            // notification into a no-op for an unbound object.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }



    public class CmpCarrelloProdotto : INotifyPropertyChanged
    {
        [JsonIgnore]
        public int prodottoId { get; set; }
        public int ProdottoId
        {
            get
            {
                return prodottoId;
            }

            set
            {
                prodottoId = value;
                RaisePropertyChanged("ProdottoId");
            }
        }


        [JsonIgnore]
        public int quantità { get; set; }
        public int Quantità
        {
            get
            {
                return quantità;
            }

            set
            {
                quantità = value;
                RaisePropertyChanged("Quantità");
            }
        }


        [JsonIgnore]
        public double prezzo { get; set; }
        public double Prezzo
        {
            get
            {
                return prezzo;
            }

            set
            {
                prezzo = value;
                RaisePropertyChanged("Prezzo");
            }
        }


        [JsonIgnore]
        public string nomeProdotto { get; set; }
        /// <summary>
        /// Both the backing property and this wrapper are ignored, so the name never appears in
        /// JSON and stays null after a line is deserialized.
        /// </summary>
        [JsonIgnore]
        public string NomeProdotto
        {
            get
            {
                return nomeProdotto;
            }

            set
            {
                nomeProdotto = value;
                RaisePropertyChanged("NomeProdotto");
            }
        }

        [JsonIgnore]
        public string urlFoto { get; set; }
        [JsonIgnore]
        public string UrlFoto
        {
            get
            {
                return urlFoto;
            }

            set
            {
                urlFoto = value;
                RaisePropertyChanged("UrlFoto");
            }
        }


        [JsonIgnore]
        public bool preordine { get; set; }
        public bool Preordine
        {
            get
            {
                return preordine;
            }

            set
            {
                preordine = value;
                RaisePropertyChanged("Preordine");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
