/*
 * Drawing codes as ushort values: members without an explicit value count up by one, so
 * DENTNORMALE to MILIEUECLRRACINE span 0 to 32, and inserting a member shifts every later code.
 */
namespace SchemaDentaireVectoriel.UserControls
{
    public enum CodeGraphique : ushort
    {
        DENTNORMALE = 0,
        DENTDELAIT,
        DENTABSENTE,
        COURONNECLR,
        RACINECLR,
        COURNRACINECLR,
        CANALCLR,
        FACECLR,
        MARKRONDCLR,
        MARKCROIXCLR,
        COIFFECLR,
        IMPLANTCLR,
        TENONCLR,
        CROCHETCLR,
        MICANAL,
        DENTMEULEE,
        RACINEABSENTE,
        DENTAPIVOT1,
        DENTAPIVOT2,
        SCREWPOST,
        MARKTAQUET,
        LAMBOEUF,
        FACETTE,
        COURONNE,
        ONLAY,
        INLAY,
        TRAIT_FRANC,
        CROIX,
        CERCLE,
        PLAQUE,
        HIDDEN,
        EXCLUDED,
        MILIEUECLRRACINE,
        /// <summary>
        /// Explicitly 100, so it stays clear of the sequential codes.
        /// </summary>
        UNDEFINED = 100
    }
}
