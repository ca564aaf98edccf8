/*
 * Models one product record for Json.NET and data binding with the same pairing as the other
 * models: a lowercase [JsonIgnore] storage property plus a PascalCase property that returns it and
 * raises PropertyChanged on set. Most PascalCase properties are serialized. NonDisponibile,
 * UrlFoto, Selezionato, LabelColor, QtVisibile and PrezzoVisibile carry [JsonIgnore] on both
 * halves, so they are never read from or written to JSON. After deserialization those six keep
 * their construction defaults until code sets them.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using Xamarin.Forms;

namespace DalriBex
{
    public class CmpProdotto : INotifyPropertyChanged
    {
        /// <summary>
        /// Writing id instead of Id changes the value silently: no PropertyChanged is raised, so
        /// bound views keep the old value.
        /// </summary>
        [JsonIgnore]
        public int id { get; set; }
        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }
        [JsonIgnore]
        public string codice { get; set; }
        public string Codice
        {
            get { return codice; }
            set
            {
                codice = value;
                RaisePropertyChanged("Codice");
            }
        }
        [JsonIgnore]
        public string barcode { get; set; }
        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                RaisePropertyChanged("Barcode");
            }
        }
        [JsonIgnore]
        public string nome { get; set; }
        public string Nome
        {
            get { return nome; }
            set
            {
                nome = value;
                RaisePropertyChanged("Nome");
            }
        }
        [JsonIgnore]
        public string descrizione { get; set; }
        public string Descrizione
        {
            get { return descrizione; }
            set
            {
                descrizione = value;
                RaisePropertyChanged("Descrizione");
            }
        }
        [JsonIgnore]
        public string informazioni { get; set; }
        public string Informazioni
        {
            get { return informazioni; }
            set
            {
                informazioni = value;
                RaisePropertyChanged("Informazioni");
            }
        }
        [JsonIgnore]
        public string contenuto { get; set; }
        public string Contenuto
        {
            get { return contenuto; }
            set
            {
                contenuto = value;
                RaisePropertyChanged("Contenuto");
            }
        }
        [JsonIgnore]
        public string nota { get; set; }
        public string Nota
        {
            get { return nota; }
            set
            {
                nota = value;
                RaisePropertyChanged("Nota");
            }
        }
        [JsonIgnore]
        public string correlati { get; set; }
        public string Correlati
        {
            get { return correlati; }
            set
            {
                correlati = value;
                RaisePropertyChanged("Correlati");
            }
        }
        /// <summary>
        /// QtMagazzino and MinimoGiacenza are independent ints; nothing here compares them or keeps
        /// either one non-negative.
        /// </summary>
        [JsonIgnore]
        public int qtMagazzino { get; set; }
        public int QtMagazzino
        {
            get { return qtMagazzino; }
            set
            {
                qtMagazzino = value;
                RaisePropertyChanged("QtMagazzino");
            }
        }
        /// <summary>
        /// Ignored in both directions, so a product deserialized from JSON starts with
        /// NonDisponibile false whatever the JSON contains, until code sets it.
        /// </summary>
        [JsonIgnore]
        public bool nonDisponibile { get; set; }
        [JsonIgnore]
        public bool NonDisponibile
        {
            get { return nonDisponibile; }
            set
            {
                nonDisponibile = value;
                RaisePropertyChanged("NonDisponibile");
            }
        }
        /// <summary>
        /// Stored as a double, so a decimal amount such as 0.1 is held approximately, and sums of
        /// several prices can show small rounding differences.
        /// </summary>
        [JsonIgnore]
        public double prezzo { get; set; }
        public double Prezzo
        {
            get { return prezzo; }
            set
            {
                prezzo = value;
                RaisePropertyChanged("Prezzo");
            }
        }
        [JsonIgnore]
        public int minimoGiacenza { get; set; }
        public int MinimoGiacenza
        {
            get { return minimoGiacenza; }
            set
            {
                minimoGiacenza = value;
                RaisePropertyChanged("MinimoGiacenza");
            }
        }
        [JsonIgnore]
        public int categoria { get; set; }
        public int Categoria
        {
            get { return categoria; }
            set
            {
                categoria = value;
                RaisePropertyChanged("Categoria");
            }
        }
        /// <summary>
        /// Starts as a four-element array of nulls. Json.NET cannot grow a fixed array, so
        /// deserializing IdFoto assigns a new array sized to the JSON list: two ids give a length
        /// of 2. Do not assume four slots after loading.
        /// </summary>
        [JsonIgnore]
        public string[] idFoto { get; set; } = new string[4];
        public string[] IdFoto
        {
            get { return idFoto; }
            set
            {
                idFoto = value;
                RaisePropertyChanged("IdFoto");
            }
        }
        /// <summary>
        /// Also four nulls at construction but excluded from JSON, so it keeps that shape after
        /// loading whatever length IdFoto gets. Code that pairs the two arrays by index must check
        /// both lengths.
        /// </summary>
        [JsonIgnore]
        public string[] urlFoto { get; set; } = new string[4];
        [JsonIgnore]
        public string[] UrlFoto
        {
            get { return urlFoto; }
            set
            {
                urlFoto = value;
                RaisePropertyChanged("UrlFoto");
            }
        }
        [JsonIgnore]
        public bool preferito { get; set; }
        public bool Preferito
        {
            get { return preferito; }
            set
            {
                preferito = value;
                RaisePropertyChanged("Preferito");
            }
        }
        [JsonIgnore]
        public int reparto { get; set; }
        public int Reparto
        {
            get { return reparto; }
            set
            {
                reparto = value;
                RaisePropertyChanged("Reparto");
            }
        }
        [JsonIgnore]
        public int fornitore { get; set; }
        public int Fornitore
        {
            get { return fornitore; }
            set
            {
                fornitore = value;
                RaisePropertyChanged("Fornitore");
            }
        }
        [JsonIgnore]
        public int genere { get; set; }
        public int Genere
        {
            get { return genere; }
            set
            {
                genere = value;
                RaisePropertyChanged("Genere");
            }
        }
        [JsonIgnore]
        public int index1 { get; set; }
        /// <summary>
        /// Index1, like Index2 below, is a plain serialized int with no range check here.
        /// </summary>
        public int Index1
        {
            get { return index1; }
            set
            {
                index1 = value;
                RaisePropertyChanged("Index1");
            }
        }
        [JsonIgnore]
        public bool preordine { get; set; }
        public bool Preordine
        {
            get { return preordine; }
            set
            {
                preordine = value;
                RaisePropertyChanged("Preordine");
            }
        }
        [JsonIgnore]
        public int index2 { get; set; }
        public int Index2
        {
            get { return index2; }
            set
            {
                index2 = value;
                RaisePropertyChanged("Index2");
            }
        }
        /// <summary>
        /// Color comes from Xamarin.Forms. Selezionato and LabelColor are ignored in JSON, so after
        /// each load they hold only what code assigns.
        /// </summary>
        [JsonIgnore]
        public Color selezionato { get; set; }
        [JsonIgnore]
        public Color Selezionato
        {
            get { return selezionato; }
            set
            {
                selezionato = value;
                RaisePropertyChanged("Selezionato");
            }
        }
        [JsonIgnore]
        public Color labelColor { get; set; }
        [JsonIgnore]
        public Color LabelColor
        {
            get { return labelColor; }
            set
            {
                labelColor = value;
                RaisePropertyChanged("LabelColor");
            }
        }




        #region Miei
        /// <summary>
        /// Both visibility flags are ignored in JSON and are false after construction or loading
        /// until code sets them.
        /// </summary>
        [JsonIgnore]
        public bool qtVisibile { get; set; }
        [JsonIgnore]
        public bool QtVisibile
        {
            get { return qtVisibile; }
            set
            {
                qtVisibile = value;
                RaisePropertyChanged("QtVisibile");
            }
        }
        [JsonIgnore]
        public bool prezzoVisibile { get; set; }
        [JsonIgnore]
        public bool PrezzoVisibile
        {
            get { return prezzoVisibile; }
            set
            {
                prezzoVisibile = value;
                RaisePropertyChanged("PrezzoVisibile");
            }
        }
        /// <summary>
        /// Unlike the other members of this region, Offerta is serialized; only its lowercase
        /// storage carries [JsonIgnore].
        /// </summary>
        [JsonIgnore]
        public bool offerta { get; set; }
        public bool Offerta
        {
            get { return offerta; }
            set
            {
                offerta = value;
                RaisePropertyChanged("Offerta");
            }
        }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter shares this method. It fires only when a handler is attached, and the
        /// string must match the property name exactly or bound views will not refresh.
        /// </summary>
        void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
