/*
 * Flattens one DevisLigneV3 record into a single object of scalar and list properties in the
 * Feedji namespace. The record constructor reads the line number and optional observation from the
 * record, the plain reimbursements and a first group of care fields from Devis1 and its Soin, and
 * the pricing, CCAM, Assurance and billing fields from Devis2, its Soin and that Soin's Assurance.
 * It then sorts the teeth from GetDents() into Dents. The parameterless constructor leaves
 * everything at its defaults for callers to fill in, and Montant chooses one of three stored
 * amounts according to TypeActe.
 */
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.ThirdParty.Feedji
{
    public class FeedjiDevisLine
    {
        /// <summary>
        /// Every property keeps its default: numbers 0, chars '\0', DateTimes DateTime.MinValue,
        /// strings and lists null; with TypeActe '\0', Montant then returns -1.
        /// </summary>
        public FeedjiDevisLine() { }

        /// <summary>
        /// Requires Devis1, Devis1.Soin, Devis2, Devis2.Soin and Devis2.Soin.Assurance to be
        /// non-null, because each is dereferenced without a check and a null one throws
        /// NullReferenceException partway through; only DevisObs and the result of GetDents() are
        /// guarded.
        /// </summary>
        public FeedjiDevisLine(DevisLigneV3 record)
        {
            LineOrder = record.NumeroLigne;
            // The null-conditional gives a null Observation when the record has no DevisObs;
            // HasObservation comes separately from Devis1.Soin, so the two values are not forced
            // to agree.
            Observation = record.DevisObs?.Texte;
            // Devis1 supplies the plain reimbursement amounts, and Devis1.Soin supplies the care
            // fields down to NumeroFamilleSoin.
            RemboursementSecu = record.Devis1.RemboursementSecu;
            RemboursementMutuelle = record.Devis1.RemboursementMutuelle;
            CodeDepassement = record.Devis1.Soin.CodeDepassement;
            TypeActe = record.Devis1.Soin.TypeActe;
            DureeActe = record.Devis1.Soin.DureeActe;
            NumeroSoin = record.Devis1.Soin.NumeroSoin;
            HasObservation = record.Devis1.Soin.HasObservation;
            disjointes = record.Devis1.Soin.disjointes;
            NatureActe = record.Devis1.Soin.NatureActe;
            NumeroFeuilleSecu = record.Devis1.Soin.NumeroFeuilleSecu;
            CoeffiActe = record.Devis1.Soin.CoeffiActe;
            CodeSecuActe = record.Devis1.Soin.CodeSecuActe;
            LibelleActe = record.Devis1.Soin.LibelleActe;
            CodeActe = record.Devis1.Soin.CodeActe;
            DateDuSoin = record.Devis1.Soin.DateDuSoin;
            // DentDebut and DentFin are taken as the source gives them and are not sorted, unlike
            // Dents at the end.
            DentDebut = record.Devis1.Soin.DentDebut;
            DentFin = record.Devis1.Soin.DentFin;
            MontantSoin = record.Devis1.Soin.MontantSoin;
            MontantProthAdj = record.Devis1.Soin.MontantProthAdj;
            MontantProthCnj = record.Devis1.Soin.MontantProthCnj;
            // DateDuSoin here comes from Devis1.Soin, while DateSoin further down comes from
            // Devis2.Soin, so the two dates are filled from different sources.
            NumeroFamilleSoin = record.Devis1.Soin.NumeroFamilleSoin;

            // From here Devis2 supplies the purchase, sale, charge and discount amounts and the
            // forced reimbursements, and then Devis2.Soin supplies the CCAM and remaining care
            // fields.
            IsNPC = record.Devis2.IsNPC;
            IsDMSM = record.Devis2.IsDMSM;
            PrixAchat = record.Devis2.PrixAchat;
            MontantCharges = record.Devis2.MontantCharges;
            MontantPrestation = record.Devis2.MontantPrestation;
            PrixVente = record.Devis2.PrixVente;
            NumeroSeance = record.Devis2.NumeroSeance;
            MontantRemise = record.Devis2.MontantRemise;
            // The forced reimbursement amounts come from Devis2 and the plain ones from Devis1
            // above, so both pairs are kept side by side.
            RemboursementSecuForce = record.Devis2.RemboursementSecuForce;
            RemboursementMutuelleForce = record.Devis2.RemboursementMutuelleForce;
            MontantActeCCAM = record.Devis2.Soin.MontantActeCCAM;
            CodeActiviteCCAM = record.Devis2.Soin.CodeActiviteCCAM;
            CodePhaseCCAM = record.Devis2.Soin.CodePhaseCCAM;
            CodeExtensionDocuCCAM = record.Devis2.Soin.CodeExtensionDocuCCAM;
            CodeModificateurAMC = record.Devis2.Soin.CodeModificateurAMC;
            NumFiness = record.Devis2.Soin.NumFiness;
            CodeRegroupementCCAM = record.Devis2.Soin.CodeRegroupementCCAM;
            NumeroAssociation = record.Devis2.Soin.NumeroAssociation;
            TypeAssociation = record.Devis2.Soin.TypeAssociation;
            CodeAssociation = record.Devis2.Soin.CodeAssociation;
            BitSchemaLacteal = record.Devis2.Soin.BitSchemaLacteal;
            MontantPU = record.Devis2.Soin.MontantPU;
            MontantBaseRemboursement = record.Devis2.Soin.MontantBaseRemboursement;
            MontantBaseHorsForfait = record.Devis2.Soin.MontantBaseHorsForfait;
            MontantBaseTheorique = record.Devis2.Soin.MontantBaseTheorique;
            MontantBaseRembAMO = record.Devis2.Soin.MontantBaseRembAMO;
            ForceTauxActe = record.Devis2.Soin.ForceTauxActe;
            NumeroIdentRemplacant = record.Devis2.Soin.NumeroIdentRemplacant;
            ForcageAMC = record.Devis2.Soin.ForcageAMC;
            IsForcageFinMaternite = record.Devis2.Soin.IsForcageFinMaternite;
            MontantMaxCMU = record.Devis2.Soin.MontantMaxCMU;
            NumeroCodeTransposition = record.Devis2.Soin.NumeroCodeTransposition;
            FlagMedecinTraitant = record.Devis2.Soin.FlagMedecinTraitant;
            IPS = record.Devis2.Soin.IPS;
            ContexteParcours = record.Devis2.Soin.ContexteParcours;
            NumeroDRE = record.Devis2.Soin.NumeroDRE;
            DatePrescription = record.Devis2.Soin.DatePrescription;
            CodeModifCCAM = record.Devis2.Soin.CodeModifCCAM;
            CodeCCAM = record.Devis2.Soin.CodeCCAM;
            SpecificitesActeTraca = record.Devis2.Soin.SpecificitesActeTraca;
            CodeDEP = record.Devis2.Soin.CodeDEP;
            DateDEP = record.Devis2.Soin.DateDEP;
            // Every Assurance value is copied whatever its companion flag says; for example, with
            // IsArret false, dateArret and NbJourArret still get whatever the source holds.
            bCarnet = record.Devis2.Soin.Assurance.bCarnet;
            IsArret = record.Devis2.Soin.Assurance.IsArret;
            dateArret = record.Devis2.Soin.Assurance.dateArret;
            NbJourArret = record.Devis2.Soin.Assurance.NbJourArret;
            IsAT = record.Devis2.Soin.Assurance.IsAT;
            DateAT = record.Devis2.Soin.Assurance.DateAT;
            NumAT = record.Devis2.Soin.Assurance.NumAT;
            CleAT = record.Devis2.Soin.Assurance.CleAT;
            IsMater = record.Devis2.Soin.Assurance.IsMater;
            DateMater = record.Devis2.Soin.Assurance.DateMater;
            IsAccident = record.Devis2.Soin.Assurance.IsAccident;
            DateAccident = record.Devis2.Soin.Assurance.DateAccident;
            CodeLieu = record.Devis2.Soin.CodeLieu;
            IsDentaire = record.Devis2.Soin.IsDentaire;
            DateSoinAttach = record.Devis2.Soin.DateSoinAttach;
            ActeFlags = record.Devis2.Soin.ActeFlags;
            NumeroSoinAttach = record.Devis2.Soin.NumeroSoinAttach;
            Seance = record.Devis2.Soin.Seance;
            Heure = record.Devis2.Soin.Heure;
            IdCommandeProthese = record.Devis2.Soin.IdCommandeProthese;
            IsCommandeLabo = record.Devis2.Soin.IsCommandeLabo;
            DateSoin = record.Devis2.Soin.DateSoin;
            DateDebutSoins = record.Devis2.Soin.DateDebutSoins;
            Depassement = record.Devis2.Soin.Depassement;
            RembExceptCCAM = record.Devis2.Soin.RembExceptCCAM;
            LibelleSoinSup = record.Devis2.Soin.LibelleSoinSup;
            CoefPrincipal = record.Devis2.Soin.CoefPrincipal;
            IsForfaitCMU = record.Devis2.Soin.IsForfaitCMU;
            IsMontantManuelAMC = record.Devis2.Soin.IsMontantManuelAMC;
            IsEXP = record.Devis2.Soin.IsEXP;
            IsTPAMC = record.Devis2.Soin.IsTPAMC;
            IsTPAMO = record.Devis2.Soin.IsTPAMO;
            NumFSE = record.Devis2.Soin.NumFSE;
            CodeTypeZ = record.Devis2.Soin.CodeTypeZ;
            MontantManuelAMC = record.Devis2.Soin.MontantManuelAMC;

            // If GetDents() returns null, the ?. leaves Dents null; otherwise the values are
            // sorted ascending into a new list, so 36, 14, 21 becomes 14, 21, 36.
            Dents = record.Devis1.Soin.GetDents()?.OrderBy(x => x).ToList();
        }

        public int LineOrder { get; set; }
        public string Observation { get; set; }

        public string CodeDepassement { get; set; }
        public char TypeActe { get; set; }
        public uint DureeActe { get; set; }
        /// <summary>
        /// StatutPaiement, NumeroClient and NumeroCabinet are never set by the record constructor,
        /// so they keep '\0' and 0 unless a caller assigns them.
        /// </summary>
        public char StatutPaiement { get; set; }
        public uint NumeroSoin { get; set; }
        public bool HasObservation { get; set; }
        public uint disjointes { get; set; }
        public char NatureActe { get; set; }
        public ushort NumeroFeuilleSecu { get; set; }
        public decimal CoeffiActe { get; set; }
        public string CodeSecuActe { get; set; }
        public string LibelleActe { get; set; }
        public string CodeActe { get; set; }
        public uint NumeroClient { get; set; }
        public DateTime DateDuSoin { get; set; }
        public ushort NumeroCabinet { get; set; }
        public List<byte> DentDebut { get; set; }
        public List<byte> DentFin { get; set; }
        public decimal MontantSoin { get; set; }
        public decimal MontantProthAdj { get; set; }
        public decimal MontantProthCnj { get; set; }
        public ushort NumeroFamilleSoin { get; set; }
        public decimal RemboursementSecu { get; set; }
        public decimal RemboursementMutuelle { get; set; }
        public decimal RemboursementSecuForce { get; set; }
        public decimal RemboursementMutuelleForce { get; set; }
        public decimal MontantActeCCAM { get; set; }
        public char CodeActiviteCCAM { get; set; }
        public char CodePhaseCCAM { get; set; }
        public char CodeExtensionDocuCCAM { get; set; }
        public string CodeModificateurAMC { get; set; }
        public string NumFiness { get; set; }
        public string CodeRegroupementCCAM { get; set; }
        public short NumeroAssociation { get; set; }
        public char TypeAssociation { get; set; }
        public char CodeAssociation { get; set; }
        public uint BitSchemaLacteal { get; set; }
        public decimal MontantPU { get; set; }
        public decimal MontantBaseRemboursement { get; set; }
        public decimal MontantBaseHorsForfait { get; set; }
        public decimal MontantBaseTheorique { get; set; }
        public decimal MontantBaseRembAMO { get; set; }
        public decimal ForceTauxActe { get; set; }
        public string NumeroIdentRemplacant { get; set; }
        public bool ForcageAMC { get; set; }
        public bool IsForcageFinMaternite { get; set; }
        public decimal MontantMaxCMU { get; set; }
        public ushort NumeroCodeTransposition { get; set; }
        public char FlagMedecinTraitant { get; set; }
        public char IPS { get; set; }
        public short ContexteParcours { get; set; }
        public uint NumeroDRE { get; set; }
        public DateTime DatePrescription { get; set; }
        public string CodeModifCCAM { get; set; }
        public string CodeCCAM { get; set; }
        public List<int> SpecificitesActeTraca { get; set; }
        public string CodeDEP { get; set; }
        public DateTime DateDEP { get; set; }
        public bool bCarnet { get; set; }
        public bool IsArret { get; set; }
        public DateTime dateArret { get; set; }
        public short NbJourArret { get; set; }
        public bool IsAT { get; set; }
        public DateTime DateAT { get; set; }
        public string NumAT { get; set; }
        public char CleAT { get; set; }
        public bool IsMater { get; set; }
        public DateTime DateMater { get; set; }
        /// <summary>
        /// IsAccident, IsDentaire and IsEXP are typed char, short and char rather than bool, so
        /// checks on them compare code values copied from the source instead of true or false.
        /// </summary>
        public char IsAccident { get; set; }
        public DateTime DateAccident { get; set; }
        public short CodeLieu { get; set; }
        public short IsDentaire { get; set; }
        public DateTime DateSoinAttach { get; set; }
        public ushort ActeFlags { get; set; }
        public uint NumeroSoinAttach { get; set; }
        public short Seance { get; set; }
        public short Heure { get; set; }
        public int IdCommandeProthese { get; set; }
        public bool IsCommandeLabo { get; set; }
        public DateTime DateSoin { get; set; }
        public DateTime DateDebutSoins { get; set; }
        public char Depassement { get; set; }
        public bool RembExceptCCAM { get; set; }
        public string LibelleSoinSup { get; set; }
        public decimal CoefPrincipal { get; set; }
        public bool IsForfaitCMU { get; set; }
        public bool IsMontantManuelAMC { get; set; }
        public char IsEXP { get; set; }
        public bool IsTPAMC { get; set; }
        public bool IsTPAMO { get; set; }
        public uint NumFSE { get; set; }
        public char CodeTypeZ { get; set; }
        public decimal MontantManuelAMC { get; set; }

        /// <summary>
        /// IsNPC through MontantRemise are the only values read directly from Devis2 rather than
        /// from one of its nested objects.
        /// </summary>
        public bool IsNPC { get; set; }
        public bool IsDMSM { get; set; }
        public decimal PrixAchat { get; set; }
        public decimal MontantCharges { get; set; }
        public decimal MontantPrestation { get; set; }
        public decimal PrixVente { get; set; }
        public short NumeroSeance { get; set; }
        public decimal MontantRemise { get; set; }

        // Pour mapper
        public List<uint> Dents { get; set; }

        // Montant à utiliser pour l'affichage, suivant le type d'acte
        public decimal Montant
        {
            // The match is case-sensitive; for example, TypeActe 'A' with MontantProthAdj 120.50
            // returns 120.50 whatever MontantSoin holds, while a lower-case 'a' falls to the
            // default.
            get
            {
                switch (TypeActe)
                {
                    case 'S':
                        return MontantSoin;
                    case 'A':
                        return MontantProthAdj;
                    case 'C':
                        return MontantProthCnj;
                    // -1 marks an unrecognised act type, including the '\0' of a line built with
                    // the parameterless constructor, so callers must tell it apart from a real
                    // amount before showing or summing it.
                    default:
                        return -1;
                }
            }
        }
    }
}
