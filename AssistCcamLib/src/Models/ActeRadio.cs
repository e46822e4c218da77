/*
 * Holds the data of one radiography act as bindable properties: each setter stores its value in
 * the private field and then calls OnPropertyChanged with the property's name, so a bound view
 * refreshes.
 */
using System.ComponentModel;

namespace AssistCcamLib.Models
{
    public class ActeRadio : INotifyPropertyChanged
    {
        private string _id;
        private string _codeActeCCAM;
        private bool _isBitewing;
        private int _nombreSecteurs;
        private string _description;
        private string _dents;
        private bool _isDiagnostic;
        /// <summary>
        /// Each setter raises the event on every assignment, even when the value is unchanged, and
        /// the name string must match the property name exactly for listeners to match it.
        /// </summary>
        public string ID { get { return _id; } set { _id = value; OnPropertyChanged("ID"); } }
        public string CodeActeCCAM { get { return _codeActeCCAM; } set { _codeActeCCAM = value; OnPropertyChanged("CodeActeCCAM"); } }
        public bool IsBitewing { get { return _isBitewing; } set { _isBitewing = value; OnPropertyChanged("IsBitewing"); } }
        /// <summary>
        /// No range check applies; zero or negative counts are stored and announced as given.
        /// </summary>
        public int NombreSecteurs { get { return _nombreSecteurs; } set { _nombreSecteurs = value; OnPropertyChanged("NombreSecteurs"); } }
        public string Description { get { return _description; } set { _description = value; OnPropertyChanged("Description"); } }
        public string Dents { get { return _dents; } set { _dents = value; OnPropertyChanged("Dents"); } }
        public bool IsDiagnostic { get { return _isDiagnostic; } set { _isDiagnostic = value; OnPropertyChanged("IsDiagnostic"); } }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Reading the delegate into a local first means the null check and the call use the
            // same handler list, even if subscribers change in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
