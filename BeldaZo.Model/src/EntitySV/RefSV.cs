/*
 * Reference code-label types for separate SV value lists. Each inherits Code, Libelle and the
 * "Code - Libelle" ToString from CodeLibelleBase and adds nothing. Separate types keep one list's
 * values from being passed where another's are expected.
 */
namespace PeltaTro.EntitySV
{
    public class ComplementaireActeSV : CodeLibelleBase
    {
    }

    public class NatureAssuranceSV : CodeLibelleBase
    {
    }

    public class NatureOpeRecuperationSV : CodeLibelleBase
    {
    }

    public class NatureOppositionDetteSV : CodeLibelleBase
    {
    }

    public class NiveauRejetSV : CodeLibelleBase
    {
    }

    public class QualificatifDepenseSV : CodeLibelleBase
    {
    }

    public class StatutPartAMOSV : CodeLibelleBase
    {
    }

    public class TraitementParAMCSV : CodeLibelleBase
    {
    }

    public class TypeEmetteurDestinataireSV : CodeLibelleBase
    {
    }

    public class TypeFactureRspSV : CodeLibelleBase
    {
    }

    public class TypePeriodiciteSV : CodeLibelleBase
    {
    }

    public class TypeRetourRspSV : CodeLibelleBase
    {
    }
}
