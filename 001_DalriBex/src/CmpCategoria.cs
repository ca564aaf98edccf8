/*
 * Describes a product category for binding: name, id, the SottoCategoria number, position and
 * photo URL, plus UI-only state such as a selection background, a label color, a child category
 * list and a chosen child item. Each value sits in a lowercase JsonIgnore auto-property wrapped by
 * a PascalCase property that raises PropertyChanged on every set, even when the value is
 * unchanged. Only Nome, Id, SottoCategoria, Index and UrlFoto take part in JSON, and Clone returns
 * a shallow copy.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace DalriBex
{
    public class CmpCategoria : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// MemberwiseClone copies fields one level deep: the clone shares the same
        /// ElencoSottoCategorie list and SottoCategoriaItem object, and it also copies the
        /// PropertyChanged delegate, so handlers attached to the original are called for changes
        /// made on the copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        [JsonIgnore]
        public string nome { get; set; }
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                nome = value;
                RaisePropertyChanged("Nome");
            }
        }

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
        public int sottoCategoria { get; set; }
        public int SottoCategoria
        {
            get
            {
                return sottoCategoria;
            }

            set
            {
                sottoCategoria = value;
                RaisePropertyChanged("SottoCategoria");
            }
        }

        [JsonIgnore]
        public int index { get; set; }
        public int Index

        {
            get
            {
                return index;
            }
            set
            {
                index = value;
                RaisePropertyChanged("Index");
            }
        }

        /// <summary>
        /// Defaults to Transparent, so a category has no visible highlight until a color is
        /// assigned through Selezionata.
        /// </summary>
        [JsonIgnore]
        public Color selezionata { get; set; } = Color.Transparent;
        [JsonIgnore]
        public Color Selezionata
        {
            get
            {
                return selezionata;
            }
            set
            {
                selezionata = value;
                RaisePropertyChanged("Selezionata");
            }
        }

        /// <summary>
        /// Has no initializer, so it holds default(Color) until set; being JsonIgnore on both
        /// levels, it keeps that default after deserialization too.
        /// </summary>
        [JsonIgnore]
        public Color labelColor { get; set; }
        [JsonIgnore]
        public Color LabelColor
        {
            get
            {
                return labelColor;
            }

            set
            {
                labelColor = value;
                RaisePropertyChanged("LabelColor");
            }
        }

        [JsonIgnore]
        public System.Collections.Generic.List<CmpCategoria> elencoSottoCategorie { get; set; }
        [JsonIgnore]
        public System.Collections.Generic.List<CmpCategoria> ElencoSottoCategorie
        {
            get
            {
                return elencoSottoCategorie;
            }

            set
            {
                elencoSottoCategorie = value;
                RaisePropertyChanged("ElencoSottoCategorie");
            }
        }


        /// <summary>
        /// Refers to another CmpCategoria object; both this and its wrapper are left out of JSON,
        /// so it is never filled by deserialization.
        /// </summary>
        [JsonIgnore]
        public CmpCategoria sottoCategoriaItem { get; set; }
        [JsonIgnore]
        public CmpCategoria SottoCategoriaItem
        {
            get
            {
                return sottoCategoriaItem;
            }

            set
            {
                sottoCategoriaItem = value;
                RaisePropertyChanged("SottoCategoriaItem");
            }
        }




        [JsonIgnore]
        public string urlFoto { get; set; }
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


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by every setter after the field is stored, so handlers read the new value;
        /// nothing is raised when there are no subscribers.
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
