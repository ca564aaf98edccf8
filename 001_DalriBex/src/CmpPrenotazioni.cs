/*
 * Carries many values for one item: short-named fields, photo paths, TimeSpan and DateTime form
 * values, nullable doubles, a collection of CmpChatInterno notes and many visibility flags. Only
 * Or raises PropertyChanged. Every other member is a plain auto-property, so a view bound to it
 * reads the value once and does not refresh when it later changes.
 */
using System;
using System.Collections.ObjectModel;

namespace DalriBex
{
    public class CmpPrenotazioni : System.ComponentModel.INotifyPropertyChanged
    {
        public string Nt { get; set; }
        public string @or { get; set; }
        public string Or
        {
            get { return @or; }
            set
            {
                @or = value;
                RaisePropertyChanged("Or");
            }
        }
        public int Pr { get; set; }
        public string No { get; set; }
        public string Pw { get; set; }
        public int Ti { get; set; }
        public string Pa { get; set; }
        public int As { get; set; }
        public int Sl { get; set; }
        public bool Nascosto { get; set; }
        public bool NoServizio { get; set; }
        public bool NonPrenotabile { get; set; }

        public string ServizioFotoPath { get; set; }
        public string OperatoreFotoPath { get; set; }
        public string AccountFotoPath { get; set; }
        public string Pm { get; set; }
        public bool InserisciNotaButtonVisible { get; set; }







        public bool SalvaNotaSolaLettura { get; set; }
        public bool NotaExpiredTimeVisibile { get; set; }
        public bool NotaVisibile { get; set; }


        /// <summary>
        /// The TimeSpan values start at TimeSpan.Zero and the DateTime values at DateTime.MinValue
        /// until assigned, so a bound picker shows those defaults first.
        /// </summary>
        public TimeSpan OraRitrovoTimePicker { get; set; }
        public string LuogoRitrovoEntry { get; set; }
        public TimeSpan OraFunzioneTimePicker { get; set; }
        public string NomeChiesaEntry { get; set; }
        public TimeSpan OraCimiteroTimePicker { get; set; }
        public string NomeCimiteroEntry { get; set; }
        public string NomeDefuntoEntry { get; set; }
        public DateTime DataNasciaDatePicker { get; set; }
        public DateTime DataMorteDatePicker { get; set; }


        /// <summary>
        /// Starts as an empty string, unlike the other strings here, which start null, so reading
        /// it yields null only if null is assigned.
        /// </summary>
        public string NotaEditorAdd { get; set; } = "";
        public string NotaExpiredEntry { get; set; }


        public bool EffettuaScrollunaVolta { get; set; }
        /// <summary>
        /// An empty collection at construction, so NoteChatInterno is not null unless null is
        /// assigned. The setter raises no PropertyChanged, so replacing the collection leaves a
        /// bound list on the old instance. Adding to or removing from the current instance does
        /// update it.
        /// </summary>
        ObservableCollection<CmpChatInterno> noteChatInterno = new ObservableCollection<CmpChatInterno>();
        public ObservableCollection<CmpChatInterno> NoteChatInterno
        {
            get
            {
                return noteChatInterno;
            }
            set
            {
                noteChatInterno = value;
            }
        }

        public string OrarioStr { get; set; }




        public string Pgi { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from 0; read HasValue before using the number.
        /// </summary>
        public double? Pgt { get; set; }
        public double? Pge { get; set; }
        public double? Pgs { get; set; }
        public string Pgm { get; set; }
        public double? Pfe { get; set; }

        public string Ptr { get; set; }
        public int? Prm { get; set; }

        public bool SaldaPagamentoVisibile { get; set; }
        public string PgtLocal { get; set; }
        public string PgeLocal { get; set; }

        public string SaldoLabel { get; set; }
        public bool InAttesaSaldo24OrePrima { get; set; }
        public bool PagamentoRifiutato { get; set; }


        public int Pn { get; set; }
        public int? Pd { get; set; }
        public bool FidelityImageVisibile { get; set; }
        public string FidelityImageSource { get; set; }
        public bool FidelityPuntiVisibili { get; set; }



        public bool PrmVisibile { get; set; }
        public string PrmVal { get; set; }




        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Fires only if a handler is attached; in this class only Or's setter calls it.
        /// </summary>
        void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }


}
