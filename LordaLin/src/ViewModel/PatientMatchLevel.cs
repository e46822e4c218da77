namespace LordaLin.ViewModel
{
    public enum PatientMatchLevel
    {
        /// <summary>
        /// Levels rise with match confidence; LEVEL_0 is the default value.
        /// </summary>
        LEVEL_0 = 0,		// Le patient n'a pas pu etre identifie
        LEVEL_1,			// Nom + prenom, code BIO valide (Carte présentée, patient D, ...)
        LEVEL_2,			// Nom + prenom (Carte non presentee)
        LEVEL_3,			// Patient en base mais mauvaise pseudo-carte
        LEVEL_4,			// Patient trouve (avec carte vitale)

        NoMatch = LEVEL_0,
        Level40 = LEVEL_4
    }
}
