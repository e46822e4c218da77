namespace AgendaLib.Models
{
    /// <summary>
    /// A practitioner position of the licence's online agenda, which a practitioner account is
    /// linked to.
    /// </summary>
    public class PraticienPosVM
    {
        public string PraticienPosVMId { get; set; }

        public string PraticienPosVMNom { get; set; }

        public override string ToString()
        {
            return PraticienPosVMNom;
        }
    }
}
