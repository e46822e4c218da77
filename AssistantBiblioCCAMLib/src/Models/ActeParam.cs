/*
 * Holds an act as set up for a practitioner, with its CCAM and NGAP codes, its adult, child and
 * CMU amounts, its colour and drawing data, notes and a reimbursement code. An implicit conversion
 * builds it from an ActeParamV3 entity, so a V3 value can be assigned directly to an ActeParam
 * variable.
 */
using System;

using PeltaTro.EntitiesV3;
using PeltaTro.ElviMex.AMCPyx;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Représente un acte réel, paramétré pour un professionnel de santé
    /// Ajouté dans un couple dent - découpage - face
    /// </summary> 
    public class ActeParam
    {
        public string IdFamille { get; set; }
        public string RefActe { get; set; }
        public bool EstNGAP { get; set; }
        public string CodeCCAM { get; set; }
        public string CodeNGAP { get; set; }
        public string Libelle { get; set; }
        public UInt32 Color { get; set; }
        public string CauseDepassementAdulte { get; set; }
        public string CauseDepassementEnfant { get; set; }
        public decimal MontantAdulte { get; set; }
        public decimal MontantEnfant { get; set; }
        public decimal MontantAdulteCMU { get; set; }
        public decimal MontantEnfantCMU { get; set; }
        public decimal MontantActeCCAM { get; set; }
        public int NombreDents { get; set; }
        public UInt16 Position { get; set; }
        public decimal MontantPlafond { get; set; }
        public bool TarifOpposable { get; set; }
        public DateTime DateReference { get; set; }
        public PanierDeSoinPlafond PyxPanier { get; set; }
        public UInt16 CodeGraphique { get; set; }
        public UInt16 FlagsFaceCouronneRacine { get; set; }

        public string CodeRegroupement { get; set; } = string.Empty;
        public Models.CodeRemboursement CodeRemboursement { get; set; } = Models.CodeRemboursement.Remboursable;

        public string NotesActe { get; set; } = string.Empty;

        public ActeParam() { }

        /// <summary>
        /// Joins RefActe and Libelle with " - ": RefActe A1 and Libelle Couronne give A1 -
        /// Couronne.
        /// </summary>
        public override string ToString()
        {
            return this.RefActe + " - " + this.Libelle;
        }

        /// <summary>
        /// Any exception while reading aV3 is caught and yields null, including the exception from
        /// a null aV3. The target of an assignment from ActeParamV3 must therefore be checked for
        /// null.
        /// </summary>
        public static implicit operator ActeParam(ActeParamV3 aV3)
        {
            try
            {
                // EstNGAP is true when DepassementCMU is null or its CodeCCAM is blank. Without
                // DepassementCMU, the three CMU-side amounts are zero. A MontantActeCCAM above
                // 100000 is replaced by zero: 150000 gives 0, while 100000 is kept.
                // MontantPlafond, TarifOpposable, DateReference and PyxPanier are not mapped and
                // keep their defaults.
                return new ActeParam
                {
                    IdFamille = aV3.CodeFamille,
                    RefActe = aV3.CodeActeParam,
                    Libelle = aV3.NomActeParam,
                    CodeCCAM = aV3.DepassementCMU?.CodeCCAM,
                    CodeNGAP = aV3.CodeSecu,
                    EstNGAP = string.IsNullOrWhiteSpace(aV3.DepassementCMU?.CodeCCAM),
                    MontantAdulte = aV3.MontantAdulte,
                    MontantEnfant = aV3.MontantEnfant,
                    CauseDepassementAdulte = aV3.DepassementAdulte,
                    CauseDepassementEnfant = aV3.DepassementEnfant,
                    MontantAdulteCMU = aV3.DepassementCMU != null ? aV3.DepassementCMU.MontantAdulteCMU : decimal.Zero,
                    MontantEnfantCMU = aV3.DepassementCMU != null ? aV3.DepassementCMU.MontantEnfantCMU : decimal.Zero,
                    MontantActeCCAM = aV3.DepassementCMU != null ? aV3.DepassementCMU.MontantActeCCAM > 100000 ? decimal.Zero : aV3.DepassementCMU.MontantActeCCAM : decimal.Zero,
                    Color = aV3.CouleurActe,
                    NombreDents = aV3.NombreDents,
                    Position = aV3.Position,
                    CodeGraphique = aV3.CodeGraphique,
                    FlagsFaceCouronneRacine = aV3.FlagsFaceCouronneRacine,
                };
            }
            catch
            {
                return null;
            }
        }
    }
}
