namespace AgendaLib.Models
{
    /// <summary>
    /// A role of the online accounts, as the account service lists it.
    /// </summary>
    public class RoleVM
    {
        public const string CABINET = "Cabinet";
        public const string PRATICIEN = "Praticien";
        public const string ASSISTANTE = "Assistante";

        public string RoleCode { get; set; }

        public string RoleName { get; set; }

        public override string ToString()
        {
            return RoleName;
        }
    }
}
