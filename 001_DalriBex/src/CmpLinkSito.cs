/*
 * Holds a title, message, logo name and a gallery of strings; only Gallery raises PropertyChanged,
 * and only when the whole collection is replaced.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DalriBex
{
    public class CmpLinkSito : INotifyPropertyChanged
    {
        public string Titolo { get; set; } = "";
        public string Messaggio { get; set; } = "";
        public string NomeLogo { get; set; } = "";

        /// <summary>
        /// Starts as an empty collection rather than null, so callers can add to Gallery at once;
        /// added items notify through the collection's own events, not through
        /// RaisePropertyChanged.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<string> gallery { get; set; } = new ObservableCollection<string>();
        public ObservableCollection<string> Gallery
        {
            get
            {
                return gallery;
            }
            set
            {
                gallery = value;
                RaisePropertyChanged("Gallery");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
