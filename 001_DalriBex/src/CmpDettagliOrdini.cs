/*
 * Models a set of orders as bindable objects: CmpOrdini wraps a list of CmpDettagliOrdini, and
 * each order holds an id, date, username, shipped and paid flags and a total. An order carries
 * both a string, ElencoOrdiniJsn, and a CmpCarrelloProdotto list, ElencoCarrello; neither is
 * computed from the other in these classes, and only the string is part of the JSON. Every
 * PascalCase property writes a JsonIgnore backing property and raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DalriBex
{
    public class CmpOrdini : INotifyPropertyChanged
    {


        /// <summary>
        /// Initialized empty so ElencoOrdini never starts null; replacing it through ElencoOrdini
        /// notifies, while changing its items does not.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<CmpDettagliOrdini> elencoOrdini { get; set; } = new System.Collections.Generic.List<CmpDettagliOrdini>();
        public System.Collections.Generic.List<CmpDettagliOrdini> ElencoOrdini
        {
            get
            {
                return elencoOrdini;
            }
            set
            {
                elencoOrdini = value;
                RaisePropertyChanged("ElencoOrdini");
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



    public class CmpDettagliOrdini : INotifyPropertyChanged
    {
        [JsonIgnore]
        public int id { get; set; }
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
                RaisePropertyChanged("Id");

            }
        }


        [JsonIgnore]
        public DateTime data { get; set; }
        public DateTime Data
        {
            get
            {
                return data;
            }

            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }

        [JsonIgnore]
        public string username { get; set; }
        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
                RaisePropertyChanged("Username");
            }
        }

        [JsonIgnore]
        public bool evaso { get; set; }
        public bool Evaso
        {
            get
            {
                return evaso;
            }

            set
            {
                evaso = value;
                RaisePropertyChanged("Evaso");
            }
        }


        [JsonIgnore]
        public bool pagato { get; set; }
        public bool Pagato
        {
            get
            {
                return pagato;
            }

            set
            {
                pagato = value;
                RaisePropertyChanged("Pagato");
            }
        }


        /// <summary>
        /// Starts empty and is exposed only through ElencoCarrello, which is JsonIgnore, so
        /// deserializing an order leaves this empty list in place rather than null.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<CmpCarrelloProdotto> elencoCarrello { get; set; } = new System.Collections.Generic.List<CmpCarrelloProdotto>();

        /// <summary>
        /// Unlike ElencoCarrello this string is serialized; nothing here keeps it in step with the
        /// list, so setting one leaves the other unchanged.
        /// </summary>
        [JsonIgnore]
        public string elencoOrdiniJsn { get; set; }
        public string ElencoOrdiniJsn
        {
            get
            {
                return elencoOrdiniJsn;
            }

            set
            {
                elencoOrdiniJsn = value;
                RaisePropertyChanged("ElencoOrdiniJsn");
            }
        }


        [JsonIgnore]
        public double totale { get; set; }
        /// <summary>
        /// Stored exactly as assigned; it is not computed from the prices and quantities in
        /// ElencoCarrello, so it can differ from their sum.
        /// </summary>
        public double Totale
        {
            get
            {
                return totale;
            }

            set
            {
                totale = value;
                RaisePropertyChanged("Totale");
            }
        }


        [JsonIgnore]
        public System.Collections.Generic.List<CmpCarrelloProdotto> ElencoCarrello
        {
            get
            {
                return elencoCarrello;
            }

            set
            {
                elencoCarrello = value;
                RaisePropertyChanged("ElencoCarrello");
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when there are subscribers; a setter called with the same value still
        /// raises, since no comparison is made before notifying.
        /// </summary>
        private void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
