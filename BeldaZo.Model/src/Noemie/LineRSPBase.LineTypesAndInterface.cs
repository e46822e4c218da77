using System;
using System.Collections.Generic;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Line types of a payment-return file; each value equals the numeric code after "L", e.g. L210
    /// is 210.
    /// </summary>
    public enum EnumTypeLine
    {
        /// <summary>
        /// -1 keeps an unknown type apart from the file header, which is 0.
        /// </summary>
        None = -1,          // Type Ligne pas défini
        L000_EnteteFichier = 0,    //Entête Fichier
        L010_AMC = 10,        //Identification AMC
        L020_Mandataire = 20,        //Identification Gestionnaire Mandaté
        L040_Destinataire = 40,        // Identification destinataire et modalités d’échanges
        L070_DateComptable = 70,        //Date comptable du règlement
        L071_DateCompta_RefVirement = 71,        //Référence de virement (Date comptable dans L071)
        L080_Lot = 80,        //Lot de Dématérialisation ou référence du lot EDI (optionnel)
        L081_TypeRetour_LieuExec = 81,        // Type de retour (optionnel)
        L100_Facture_576 = 100,        //Facture (576)
        L102_Facture = 102,        //Facture (99X)
        L103_Assure_Beneficiaire = 103,        // Informations détaillées
        L110_Assure = 110,        //Assuré – Date de Paiement (optionnel)
        L120_Malade = 120,        //Bénéficiaire (optionnel)
        L150_Assurance = 150,        //Assurance (optionnel)
        L160_Archivage = 160,        //Éléments d’Archivage Sise En Garantie (optionnel)
        L198_PartAMO = 198,        //Part détaillée de l’AMO (optionnel)
        L199_PartAMC = 199,        //Part détaillée des gestionnaires complémentaires (optionnel)
        L210_ActeProfessionnel = 210,        // Acte professionnel
        L212_ActeExecutant = 212,        //Acte Exécutant
        L220_FraisHospitalier = 220,        //Frais hospitalier (Forfait journalier / Forfait Hoptis…) & Forfait Médical Soins Continus
        L294_Rejet = 294,        //Rejet / Désistement (optionnel)
        L295_Commentaire = 295,        //Commentaire (optionnel)
        /// <summary>
        /// Listed after 294 and 295, but the numeric values, not the declaration order, identify
        /// the type.
        /// </summary>
        L261_PaiementPonct_Forfait = 261,        //Paiement ponctuel (Forfait hospitalier) (optionnel)
        L262_DetailPaiement = 262,        //Détail paiement ponctuel Forfait Hospitalier Acte LPP de Serie (ou non) (optionnel)
        L250_Retenue = 250,        //Enregistrement SV2 optionnel
        L990_Controle = 990,        //Total fichier
        L999_FinFichier = 999,       // Fin fichier

        // The same types under the names the RSP reader (identifier and content) and the invoice
        // view (code only) use.
        Entete000 = L000_EnteteFichier,
        AMC010 = L010_AMC,
        Mandataire020 = L020_Mandataire,
        Destinataire040 = L040_Destinataire,
        DateComptable070 = L070_DateComptable,
        DateCompta_Ref071 = L071_DateCompta_RefVirement,
        Lot080 = L080_Lot,
        TypeArchivage081 = L081_TypeRetour_LieuExec,
        Facture100 = L100_Facture_576,
        Facture102 = L102_Facture,
        Beneficiaire103 = L103_Assure_Beneficiaire,
        Assure110 = L110_Assure,
        Malade120 = L120_Malade,
        Assurance150 = L150_Assurance,
        Archivage160 = L160_Archivage,
        PartAMO198 = L198_PartAMO,
        PartAMC199 = L199_PartAMC,
        Acte210 = L210_ActeProfessionnel,
        Executant212 = L212_ActeExecutant,
        FraisHospitalier220 = L220_FraisHospitalier,
        Retenue250 = L250_Retenue,
        PaiementPonct261 = L261_PaiementPonct_Forfait,
        DetailPaiement262 = L262_DetailPaiement,
        Rejet294 = L294_Rejet,
        Commentaire295 = L295_Commentaire,
        Controle990 = L990_Controle,
        FinTransfert999 = L999_FinFichier,
        L103 = L103_Assure_Beneficiaire,
        L198 = L198_PartAMO,
        L199 = L199_PartAMC,
        L250 = L250_Retenue,
        L261 = L261_PaiementPonct_Forfait,
        L262 = L262_DetailPaiement,
        L294 = L294_Rejet,
        L295 = L295_Commentaire
    }

    /// <summary>
    /// A line of a return file, held as a tree where child lines hang under their parent.
    /// </summary>
    public interface ILineRSPBase
    {
        /// <summary>
        /// Type de ligne
        /// </summary>
        EnumTypeLine TypeLigne { get; }

        /// <summary>
        /// Niveau de la ligne dans la structure fichier 0, 1, 2
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Données des la ligne ex: "L100|>"
        /// </summary>
        string Datas { get; set; }

        /// <summary>
        /// Enfant de cette ligne
        /// </summary>
        List<ILineRSPBase> Children { get; set; }

        /// <summary>
        /// La ligne contrôle
        /// </summary>
        LineRSPBase ControlLine { get; set; }
    }
}
