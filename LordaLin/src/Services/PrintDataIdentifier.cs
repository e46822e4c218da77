/*
 * Fixed numeric identifiers of printable documents, passed with a PDF when it is sent.
 */
namespace LordaLin.Services
{
    public enum PrintDataIdentifier
    {

        RecuHono = 28659,
        QMedical = 28660,
        Devis = 28661,
        APECS = 28662,
    }

}
