using PeltaTro.EntitySV;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SuiviTPLib.Models
{
    public class FseVM : INotifyPropertyChanged
    {
        #region Propriétés syncrhonisées avec la base de données
        /// <summary>
        /// [N° facture]
        /// </summary>
        public int Numero { get; set; }
        /// <summary>
        /// [Numéro] représenté sous forme de String
        /// qui peut contenir des caractères alphanumériques (comme 81VT09F00000C008)
        /// </summary>
        public string NumeroString { get; set; }
        /// <summary>
        /// [N° lot]
        /// lié à une ligne du fichier 102.
        /// Cette propriété n'est pas synchronisée avec la base
        /// car ce n'est pas une donnée Cyvelix et elle change tout le temps
        /// </summary>
        public short? NumeroLot { get; set; }
        /// <summary>
        /// [N° fichier]
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// [Date facture]
        /// </summary>
        public DateTime? DateFacture { get; set; }
        /// <summary>
        /// [Nom bénéficiare]
        /// </summary>
        public string NomBeneficiaire { get; set; }
        /// <summary>
        /// [Prénom bénéficiare]
        /// </summary>
        public string PrenomBeneficiaire { get; set; }
        /// <summary>
        /// NIR bénéficiaire
        /// </summary>
        public string NIRBeneficiaire { get; set; }
        /// <summary>
        /// [Nom assuré]
        /// </summary>
        public string NomAssure { get; set; }
        /// <summary>
        /// [Prénom assuré]
        /// </summary>
        public string PrenomAssure { get; set; }
        /// <summary>
        /// NIR assuré
        /// </summary>
        public string NIRAssure { get; set; }
        /// <summary>
        /// [Type FSE] (Facture d'honoraire ou Prévisionnel ou Dépense de santé)
        /// </summary>
        public TypeFactureRspSV Type { get; set; }
        public string OrganismeAMO { get; set; }
        /// <summary>
        /// Sans l'espace entre le 1er chiffre et le nom
        /// </summary>
        public string OrganismeAMOSansEspace { get; set; }
        public string OrganismeAMONumero { get; set; }
        public string OrganismeAMC { get; set; }
        public string OrganismeAMCNumero { get; set; }
        public bool TPAMO { get; set; }
        public bool TPAMC { get; set; }
        /// <summary>
        /// [Statut global combiné des AMC et AMO]
        /// </summary>
        public EnumStatutFSE StatutFSE
        {
            get
            {
                return _statutFSE;
            }
            set
            {
                // Raises the event even when the value is unchanged.
                _statutFSE = value;
                OnPropertyChanged("StatutFSE");
            }
        }
        /// <summary>
        /// Montant total facturé
        /// </summary>
        public decimal MontantAttendu
        {
            get
            {
                // The patient's share (MontantPartAssure) is not included.
                return MontantAMOAttendu + MontantAMCAttendu;
            }
        }
        /// <summary>
        /// Somme des montants attendus non payés
        /// </summary>
        public decimal MontantRestantDu
        {
            get
            {
                // This is 0 when forcing applies with nothing recorded. It goes negative if
                // recorded payments exceed the expected total.
                return MontantAttendu - MontantPaye;
            }
        }
        /// <summary>
        /// Somme des montants payés.
        /// Renvoie 0 si non payé
        /// Si état encaissé forcé, renvoie MontantAttendu (sauf si déjàPayé était renseigné)
        /// </summary>
        public decimal MontantPaye
        {
            get
            {
                decimal montantAMOPaye = PartAMO?.MontantPaye ?? 0;
                decimal montantAMCPaye = PartAMC?.MontantPaye ?? 0;

                // A forced cashed state counts only while neither part has a recorded payment, and
                // a null part or amount counts as 0. With 20 AMO and 10 AMC expected, forcing with
                // nothing paid gives 30. Once AMO records 20 paid, the forcing is ignored and this
                // gives 20.
                return (IsEtatEncaisseForce ?? false) && montantAMOPaye == 0 && montantAMCPaye == 0 ? MontantAttendu : montantAMOPaye + montantAMCPaye;
            }
        }
        /// <summary>
        /// Montant à la charge de l'assuré
        /// </summary>
        public decimal MontantPartAssure { get; set; }
        /// <summary>
        /// Montant facturé pour la part AMO
        /// </summary>
        public decimal MontantAMOAttendu { get; set; }
        /// <summary>
        /// Montant facturé pour la part AMC
        /// </summary>
        public decimal MontantAMCAttendu { get; set; }
        /// <summary>
        /// Marqueurs permettant de trouver et mettre à jour la part AMO
        /// </summary>
        public PartVM PartAMO { get; set; }
        /// <summary>
        /// Marqueurs permettant de trouver et mettre à jour la part AMC
        /// </summary>
        public PartVM PartAMC { get; set; }
        public List<RejetVM> Rejets { get; set; }
        public bool IsRejets
        {
            get
            {
                // A null list and an empty list both mean no rejection.
                return Rejets != null && Rejets.Count > 0;
            }
        }
        public List<RetenuePonctuelleVM> Retenues { get; set; }
        public bool IsRetenues
        {
            get
            {
                // A null list and an empty list both mean no withholding.
                return Retenues != null && Retenues.Count > 0;
            }
        }
        public List<VirementFactureVM> VirementsFacture { get; set; }
        /// <summary>
        /// Vrai s'il y a au moins un paiement
        /// </summary>
        public bool IsPaiements
        {
            get
            {
                if (VirementsFacture != null && VirementsFacture.Count > 0)
                {
                    // Only transfers whose 102 line carries an AMO or AMC part count as payments.
                    // Every transfer must have a non-null Facture102.
                    return VirementsFacture.Where(v => v.Facture102.PartAMO != null || v.Facture102.PartAMC != null).Any();
                }
                return false;
            }
        }
        /// <summary>
        /// Vrai s'il y a au moins une opération de régularisation
        /// </summary>
        public bool IsRegul
        {
            get
            {
                if (VirementsFacture != null && VirementsFacture.Count > 0)
                {
                    // True as soon as one transfer's 102 line has RSP type "04" or "05".
                    // Facture102 must be non-null on every transfer.
                    return VirementsFacture.Any(v => v.Facture102.TypeRSPFacture == "04" || v.Facture102.TypeRSPFacture == "05");
                }
                return false;
            }
        }
        #endregion

        #region Propriétés ajoutées pour le Suivi
        /// <summary>
        /// Copie de DialFse.FileName, mais qui n'est pas synchronisé,
        /// qui peut donc être remplacé au chargement du fichier
        /// </summary>
        public uint NumeroFichier { get; set; }
        /// <summary>
        /// Copie de DialFse.FileCab, mais qui n'est pas synchronisé,
        /// qui peut donc être remplacé au chargement du fichier
        /// </summary>
        public short Cabinet { get; set; }
        /// <summary>
        /// Index de la facture dans le fichier 102 d'origine
        /// Non synchronisé et donc susceptible de changer
        /// </summary>
        public short IndexFacture { get; set; }
        /// <summary>
        /// Type Rsp de la facture (FC / FD / FI / etc.)
        /// Non synchronisé et donc susceptible de changer
        /// (utilisé dans AdrppBank pour cibler les renseignements pouvant être falsifiés
        /// afin de lier les factures aux versements et décomposer)
        /// </summary>
        public string TypeRSPFacture { get; set; }
        /// <summary>
        /// Référence de virement ne contenant pas au moins le montant et la date du virement.
        /// Ce sont les RC (référence numéro client dans l'AdrppBank)
        /// dont la visibilité est réglée par le réglage dans le menu
        /// [Afficher les RC] dans SuiviTPConfig
        /// </summary>
        public ReferenceVirement RefVirementNonRapproche { get; set; }
        /// <summary>
        /// Cette propriété stocke sous forme de liste nommée
        /// les scores de similarité de cette facture
        /// avec chacune des factures présentées en message d'information
        /// dans le cadre de la résolution des factures en litige
        /// </summary>
        public List<FseMatchDictionaryVM> ListeFactureMatchScore { get; set; }
        /// <summary>
        /// Vrai si facture FD sur Part AMO
        /// rejetée et dont la Part AMC a déjà été payée
        /// </summary>
        public bool IsBesoinDreAnnulation
        {
            get
            {
                // Type must be non-null here, since it is not null-checked. A missing AMO part
                // counts as not rejected, a missing AMC part as not paid.
                return Type.Code == "FD" && PartAMO?.Statut == EnumStatutFSE.Rejete && PartAMC?.Statut == EnumStatutFSE.Paye;
            }
        }
        /// <summary>
        /// Bouton [Forcer AMC sur Payé] s'affiche, si le statut de la facture lu sur l'AMC n'est pas "Encaissé", lorsque :
        ///     - Statut de la facture lu sur l'AMC à l'état "En cours" avec Type de la facture "Dépense de santé"
        ///     ou
        ///     - Statut de la facture lu sur l'AMC est en attente du 105
        ///       et statut de la facture lu sur l'AMO à l'état "Payé" ou "Encaissé" (ou pas de part AMO)
        /// </summary>
        public bool IsShowButtonForceAmcPaye
        {
            get
            {
                // A null PartAMC always yields false, because both branches need a concrete AMC
                // status. A missing AMO part counts as settled. Type must be non-null.
                return
                    PartAMC?.Statut != EnumStatutFSE.Encaisse &&
                    ((this.Type.Code == "D" && PartAMC?.Statut == EnumStatutFSE.EnCours)
                    || ((PartAMO == null ||
                        PartAMO.Statut == EnumStatutFSE.Paye || PartAMO.Statut == EnumStatutFSE.Encaisse) && PartAMC?.Statut == EnumStatutFSE.EnAttenteRSP));
            }
        }
        /// <summary>
        /// Vrai si la Part AMC de cette FSE a été forcée
        /// </summary>
        public bool? IsPartAmcForce
        {
            get
            {
                // This never returns null. Once the AMC part is cashed it reads false, whatever
                // was set.
                return (_isPartAmcForce ?? false) && !(PartAMC?.Statut == EnumStatutFSE.Encaisse);
            }
            set
            {
                _isPartAmcForce = value;
                OnPropertyChanged("IsPartAmcForce");
                OnPropertyChanged("IsShowButtonForceAmcPaye");
            }
        }
        /// <summary>
        /// Bouton [Forcer sur Encaissé] s'affiche si :
        ///     - STATUT de la Facture lu sur l'AMO à l'état "En cours"
        ///         ou
        ///     - STATUT de la facture lu sur l'AMO à l'état "Encaissé" ET
        ///         - STATUT de la facture lu sur l'AMC est en attente du 105
        ///             ou
        ///         - STATUT de la facture lu sur l'AMC à l'état "Payé" ET [Forcer AMC sur Payé] est coché
        /// </summary>
        public bool IsShowButtonForceEtatEncaisse
        {
            get
            {
                // Hidden once the forcing is set. A null PartAMO hides the button, because neither
                // status test can match.
                return
                    !(IsEtatEncaisseForce ?? false) &&
                    (PartAMO?.Statut == EnumStatutFSE.EnCours ||
                    (PartAMO?.Statut == EnumStatutFSE.Encaisse &&
                        (PartAMC != null &&
                            (PartAMC.Statut == EnumStatutFSE.EnAttenteRSP ||
                            (PartAMC.Statut == EnumStatutFSE.Paye && (IsPartAmcForce ?? false))))));
            }
        }
        /// <summary>
        /// Vrai si l'Etat Encaisse est forcé
        /// </summary>
        public bool? IsEtatEncaisseForce
        {
            get
            {
                return _isEtatEncaisseForce;
            }
            set
            {
                // Raises change events for the display properties computed from this flag, so
                // bound buttons refresh.
                _isEtatEncaisseForce = value;
                OnPropertyChanged("IsEtatEncaisseForce");
                OnPropertyChanged("IsShowButtonForceEtatEncaisse");
                OnPropertyChanged("IsShowButtonForceAmcPaye");
                OnPropertyChanged("IsPartAmcForce");
                OnPropertyChanged("DateForcageEncaisse");
            }
        }
        /// <summary>
        /// Vrai si la FSE est en litige
        /// </summary>
        public bool IsFactureEnLitige
        {
            get
            {
                return _isFactureEnLitige;
            }
            set
            {
                _isFactureEnLitige = value;
                OnPropertyChanged("IsFactureEnLitige");
            }
        }
        /// <summary>
        /// Date qui sera appliquée pour le rapprochement en forçage Encaissé si elle a changé
        /// </summary>
        public DateTime? DateForcageEncaisse
        {
            get
            {
                return _dateForcageEncaisse;
            }
            set
            {
                _dateForcageEncaisse = value;
                OnPropertyChanged("DateForcageEncaisse");
            }
        }
        /// <summary>
        /// Le montant du forçage encaissé saisi pour la part AMO
        /// </summary>
        public decimal? MontantAMOForceEncaisse { get; set; }
        /// <summary>
        /// Le montant du forçage encaissé saisi pour la part AMC
        /// </summary>
        public decimal? MontantAMCForceEncaisse { get; set; }
        /// <summary>
        /// Vrai si cette facture n'est pas présentée comme facture en litige
        /// mais ayant obtenu un score de similarité forcément suffisant
        /// pour être apposée parmi les vrais virements en litige
        /// </summary>
        public bool IsFactureRapproche { get; set; }
        #endregion

        /// <summary>
        /// Must list the same seven invoice columns as ToString, in the same order, followed by the
        /// transfer columns.
        /// </summary>
        public static string HeaderExport
        {
            get
            {
                return
                    "N° Facture;Date Facture;Montant;Type;Organisme Payeur;Etat AMO; Etat AMC;" + // En-têtes FSE
                    ReferenceVirement.HeaderExport; // En-têtes Virement
            }
        }
        public override string ToString()
        {
            // An invoice with no transfer exports as an empty string, not as a line of blanks.
            if (VirementsFacture == null || !VirementsFacture.Any())
            { return ""; }
            // Writes one line per transfer, in the column order of HeaderExport. Null values
            // become empty fields. An AMO or AMC status is left empty when that transfer's 102
            // line expects 0 for the part. The cast to the nullable enum lets null and a status
            // share the conditional.
            string[] fseContent = VirementsFacture.Select(v => string.Join(";", // Séparateur
                NumeroString,
                DateFacture.HasValue ? DateFacture.Value == DateTime.MinValue ? "" : DateFacture.Value.ToShortDateString() : "",
                MontantAttendu,
                Type,
                v.ReferenceVirement.OrganismePayeur, // En-tête se trouvant en première caractéristique de ReferenceVirement
                v.Facture102.MontantAMOAttendu == 0 ? null : (EnumStatutFSE?)PartAMO?.Statut,
                v.Facture102.MontantAMCAttendu == 0 ? null : (EnumStatutFSE?)PartAMC?.Statut,
                v.ReferenceVirement
                )).ToArray();
            return string.Join(Environment.NewLine, fseContent);
        }

        private EnumStatutFSE _statutFSE;
        private bool? _isPartAmcForce;
        private bool? _isEtatEncaisseForce;
        /// <summary>
        /// Starts at the time the instance is created, so it is non-null unless explicitly set to
        /// null.
        /// </summary>
        private DateTime? _dateForcageEncaisse = DateTime.Now;
        private bool _isFactureEnLitige;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler first keeps the check and the call on the same delegate if a
            // subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
