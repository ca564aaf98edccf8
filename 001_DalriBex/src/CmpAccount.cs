/*
 * Holds one account's data as a model that Json.NET can read and write and that views can bind to.
 * Each value is stored in a lowercase public property marked [JsonIgnore], and a PascalCase
 * property reads and writes that same value and raises PropertyChanged on every set. JSON
 * therefore uses only the PascalCase names. Data-bound views are notified only when code assigns
 * through those PascalCase setters, and RaisePropertyChanged fires the event for all of them.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace DalriBex
{
    public class CmpAccount : INotifyPropertyChanged
    {
        /// <summary>
        /// Storage for Id, hidden from JSON. Writing id directly changes what Id returns but fires
        /// no PropertyChanged, so a bound view keeps showing the old number; assign Id when the
        /// screen must refresh. The same holds for every lowercase/PascalCase pair below.
        /// </summary>
        [JsonIgnore]
        public int id { get; set; }
        public int Id
        {
            get { return id; }
            // The field is assigned before the event fires, so a handler that reads Id inside the
            // callback already sees the new value. The event is raised on every set, even when the
            // value is unchanged: setting Id to 5 twice notifies twice.
            set
            {
                id = value;
                RaisePropertyChanged("Id");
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
        public string cognome { get; set; }
        public string Cognome
        {
            get { return cognome; }
            set
            {
                cognome = value;
                RaisePropertyChanged("Cognome");
            }
        }
        [JsonIgnore]
        public string cellulare { get; set; }
        public string Cellulare
        {
            get { return cellulare; }
            set
            {
                cellulare = value;
                RaisePropertyChanged("Cellulare");
            }
        }
        [JsonIgnore]
        public string mail { get; set; }
        public string Mail
        {
            get { return mail; }
            set
            {
                mail = value;
                RaisePropertyChanged("Mail");
            }
        }
        [JsonIgnore]
        public string username { get; set; }
        public string Username
        {
            get { return username; }
            set
            {
                username = value;
                RaisePropertyChanged("Username");
            }
        }
        [JsonIgnore]
        public string password { get; set; }
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged("Password");
            }
        }
        /// <summary>
        /// DateTime is a value type, so if the JSON has no UltimaPrenotazione the property stays at
        /// DateTime.MinValue rather than null, and a test for "not set" has to compare against
        /// that.
        /// </summary>
        [JsonIgnore]
        public DateTime ultimaPrenotazione { get; set; }
        public DateTime UltimaPrenotazione
        {
            get { return ultimaPrenotazione; }
            set
            {
                ultimaPrenotazione = value;
                RaisePropertyChanged("UltimaPrenotazione");
            }
        }
        [JsonIgnore]
        public string note { get; set; }
        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                RaisePropertyChanged("Note");
            }
        }
        [JsonIgnore]
        public string indirizzoCalcolato { get; set; }
        public string IndirizzoCalcolato
        {
            get { return indirizzoCalcolato; }
            set
            {
                indirizzoCalcolato = value;
                RaisePropertyChanged("IndirizzoCalcolato");
            }
        }
        [JsonIgnore]
        public string key { get; set; }
        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                RaisePropertyChanged("Key");
            }
        }
        [JsonIgnore]
        public string negozio { get; set; }
        public string Negozio
        {
            get { return negozio; }
            set
            {
                negozio = value;
                RaisePropertyChanged("Negozio");
            }
        }
        [JsonIgnore]
        public string fotoPath { get; set; }
        public string FotoPath
        {
            get { return fotoPath; }
            set
            {
                fotoPath = value;
                RaisePropertyChanged("FotoPath");
            }
        }
        /// <summary>
        /// Only the lowercase half is ignored, so Selezionato travels in the JSON like the other
        /// values and starts false on a new object.
        /// </summary>
        [JsonIgnore]
        public bool selezionato { get; set; }
        public bool Selezionato
        {
            get { return selezionato; }
            set
            {
                selezionato = value;
                RaisePropertyChanged("Selezionato");
            }
        }
        [JsonIgnore]
        public DateTime dataNascita { get; set; }
        public DateTime DataNascita
        {
            get { return dataNascita; }
            set
            {
                dataNascita = value;
                RaisePropertyChanged("DataNascita");
            }
        }
        [JsonIgnore]
        public string codiceAmico { get; set; }
        public string CodiceAmico
        {
            get { return codiceAmico; }
            set
            {
                codiceAmico = value;
                RaisePropertyChanged("CodiceAmico");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is null until something subscribes, so the check lets setters run on an
        /// object that no view has bound yet. The name passed must equal the property's name
        /// exactly, because bindings match by string and a misspelt name leaves the view
        /// unrefreshed without any error.
        /// </summary>
        void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
