/*
 * Gives every code and label lookup type one shared shape; the empty subclasses differ only by
 * type, so each table gets its own type.
 */
using Xml2CSharp;

namespace PeltaTro.EntitySV
{
    public class CodeLibelleBase : ICodeLibelle
    {
        public string Code { get; set; }
        public string Libelle { get; set; }
        public override string ToString()
        {
            // A null or empty Code yields an empty string and Libelle is ignored; otherwise Code
            // "A" with Libelle "Foo" gives "A - Foo".
            return string.IsNullOrEmpty(Code) ? string.Empty : Code + " - " + Libelle;
        }
    }

    public class ComplementaireActeSV : CodeLibelleBase { }
    public class NatureAssuranceSV : CodeLibelleBase { }
    public class NatureOpeRecuperationSV : CodeLibelleBase { }
    public class NatureOppositionDetteSV : CodeLibelleBase { }
    public class NiveauRejetSV : CodeLibelleBase { }
    public class QualificatifDepenseSV : CodeLibelleBase { }
    public class ServiceAMOSV : CodeLibelleBase { }
    public class StatutPartAMOSV : CodeLibelleBase { }
    public class TraitementParAMCSV : CodeLibelleBase { }
    public class TypeEmetteurDestinataireSV : CodeLibelleBase { }
    public class TypeFactureRspSV : CodeLibelleBase { }
    public class TypePeriodiciteSV : CodeLibelleBase { }
    public class TypeRetourRspSV : CodeLibelleBase { }
}
