using System;
using System.Collections.Generic;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Indique le type de l'objet LineRSP
    /// </summary>
    public enum EnumTypeLine
    {
        /// <summary>
        /// Each value equals the record number, for example 210 for an act line; None is -1 for
        /// unrecognized lines. Leading zeros are decimal in C#.
        /// </summary>
        None = -1,
        L000_EnteteFichier = 000,
        L010_AMC = 010,
        L020_Mandataire = 020,
        L040_Destinataire = 040,
        L070_DateComptable = 070,
        L071_DateCompta_RefVirement = 071,
        L080_Lot = 080,
        L081_TypeRetour_LieuExec = 081,
        L100_Facture_576 = 100,
        L102_Facture = 102,
        L103_Assure_Beneficiaire = 103,
        L110_Assure = 110,
        L120_Malade = 120,
        L150_Assurance = 150,
        L160_Archivage = 160,
        L198_PartAMO = 198,
        L199_PartAMC = 199,
        L210_ActeProfessionnel = 210,
        L212_ActeExecutant = 212,
        L220_FraisHospitalier = 220,
        L294_Rejet = 294,
        L295_Commentaire = 295,
        /// <summary>
        /// Members are not declared in numeric order; 261 and 262 come after 295, so never iterate
        /// in declaration order.
        /// </summary>
        L261_PaiementPonct_Forfait = 261,
        L262_DetailPaiement = 262,
        L250_Retenue = 250,
        L990_Controle = 990,
        L999_FinFichier = 999
    }

    /// <summary>
    /// Defini les données déclarative de type LineRSP
    /// </summary>
    public interface ILineRSPBase
    {
        /// <summary>
        /// Type de la ligne
        /// </summary>
        EnumTypeLine TypeLigne { get; }
        /// <summary>
        /// Niveau de la ligne  10/20/30
        /// </summary>
        int Level { get; }
        /// <summary>
        /// Données relatives à la ligne
        /// </summary>
        string Datas { get; set; }
        /// <summary>
        /// Sous lignes attachées à la ligne
        /// </summary>
        List<ILineRSPBase> Children { get; set; }
        /// <summary>
        /// Typed as the concrete LineRSPBase rather than the interface.
        /// </summary>
        LineRSPBase ControlLine { get; set; }
    }

}
