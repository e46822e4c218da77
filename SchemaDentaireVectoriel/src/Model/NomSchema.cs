/*
 * Lists schema kinds: Indefini is -1, and the others run 1 to 7 from Initial.
 */
namespace SchemaDentaireVectoriel.Model
{
    public enum NomSchema
    {
        Indefini = -1,
        Initial = 1,
        Actuel,
        Plan2Traitement,
        Devis,
        Tampon,
        OCIldap,
        IPMldap
    }
}
