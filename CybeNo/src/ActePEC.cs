using System.Runtime.InteropServices;

namespace CybeNo
{
    /// <summary>
    /// Correspond à la totalité d'un acte CCAM d'une FSE et du montant de prise en charge associé
    /// Un patient peut avoir plusieurs actes sur une FSE
    /// </summary>
    [ProgId("XClient.ActePEC")]
    [Guid("C40F136A-EBF9-4D96-A862-C0E4E46D4F5C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ActePEC : IActePEC
    {
        //La première ligne de la FSE du patient à laquelle correspond cet acte
        //C'est la première ligne de soins Amo de la FSE
        public uint NumeroLigneFSE { get; set; }
        //Correspond à la date de l'acté. Format = JJMMAAAA
        public int DateSoinActe { get; set; }
        //Correspond au code CCAM de l'acte
        public string CodeActe { get; set; }
        //Montant total de l'acte
        public int MontantActe { get; set; }
        //Partie de l'assurance maladie dans la prise en charge de l'acte
        public int MontantPEC { get; set; }
    }
}
