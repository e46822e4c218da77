namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Qualité du patient
    /// Pour utilisation à partir du 09/2019.
    /// </summary>
    public enum EnumContextPatient
    {
        /// <summary>
        /// The values start at 2; zero and one are not members.
        /// </summary>
        CMU = 2,
        Standard = 3,
        ACS = 4
    }
}
