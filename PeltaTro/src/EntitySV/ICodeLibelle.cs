namespace PeltaTro.EntitySV
{
    /// <summary>
    /// Pour les tables dont les lignes contiennent un CODE et un LIBELLE
    /// </summary>
    public interface ICodeLibelle
    {
        /// <summary>
        /// Any table row that exposes a code and a label can be handled through this single
        /// contract.
        /// </summary>
        string Code { get; set; }
        string Libelle { get; set; }
    }
}
