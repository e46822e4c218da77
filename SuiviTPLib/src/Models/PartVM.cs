using System.ComponentModel;
using System.Linq;

namespace SuiviTPLib.Models
{
    /// <summary>
    /// One payer share (AMO or AMC) of an invoice. Only Statut and MontantPaye raise change events.
    /// </summary>
    public class PartVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Statut de la part sur laquelle on a agi
        /// </summary>
        public EnumStatutFSE Statut
        {
            get
            {
                return _statut;
            }

            set
            {
                _statut = value;
                OnPropertyChanged("Statut");
            }
        }
        /// <summary>
        /// Montant auquel on s'attend pour le payement de cette part
        /// </summary>
        public decimal? MontantPaye
        {
            get
            {
                return _montantPaye;
            }
            // Null means no recorded payment. FseVM.MontantPaye counts it as 0 and applies forcing
            // only when both parts are null or 0.
            set
            {
                _montantPaye = value;
                OnPropertyChanged("MontantPaye");
            }
        }
        /// <summary>
        /// Montant demandé dans le fichier 102 du 105 ou Montant pris en charge dans le fichier 102 Complément du 505, en fonction de la FSE et du RSP.
        /// Peut être rapproché du Montant Payé réel pour vérifier si la facture est bien rapprochée.
        /// </summary>
        public decimal? MontantDemande { get; set; }
        /// <summary>
        /// Référence de virement AMO ou AMC pour l'organisme concerné par la part de la FSE sur lequel on a agi
        /// </summary>
        public ReferenceVirement ReferenceVirement { get; set; }
        /// <summary>
        /// [Destinataire du règlement]
        /// </summary>
        public int DestinataireReglement { get; set; }
        /// <summary>
        /// [Libellé du commentaire en rejet]
        /// </summary>
        public string Commentaire { get; set; }
        /// <summary>
        /// Une ligne 102 qui équivaut à PartAMC en fonction de certaines propriétés.
        /// Cette propriété est renseignées par <see cref="SuiviDialManager.FinaliseLignes102"/>
        /// </summary>
        public LigneFactureVM LignePartAMC { get; set; }

        public override string ToString()
        {
            // Null members become empty fields between the semicolons.
            return string.Join(";", Statut, MontantPaye, MontantDemande, ReferenceVirement, DestinataireReglement, Commentaire);
        }

        private EnumStatutFSE _statut;
        private decimal? _montantPaye;

        #region Events for DAO classes
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied so the null check and the call use the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
