/*
 * Represents one tooth with a position, a number, absence, NRD and selection flags and an
 * upper-arch flag; the number and the three flags raise change notifications, Position and
 * EstArcadeSup do not.
 */
using GalaSoft.MvvmLight;

namespace BridgeToolModel
{
    public class Dent : ObservableObject
    {
        private int _numero;
        private bool _absente;
        private bool _nrd;
        private bool _selectionnee;

        public int Position { get; set; }
        public int Numero { get { return _numero; } set { _numero = value; RaisePropertyChanged("Numero"); } }
        /// <summary>
        /// Read-only text of the number; no notification is raised for it when Numero changes.
        /// </summary>
        public string NumeroS { get { return _numero.ToString(); } }
        public bool Absente { get { return _absente; } set { _absente = value; RaisePropertyChanged("Absente"); } }
        public bool NRD { get { return _nrd; } set { _nrd = value; RaisePropertyChanged("NRD"); } }
        public bool Selectionnee { get { return _selectionnee; } set { _selectionnee = value; RaisePropertyChanged("Selectionnee"); } }
        public bool EstArcadeSup { get; set; }
    }
}
