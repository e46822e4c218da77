/*
 * The Table attribute maps this to ACCAMFavoriGroup; it groups FavoriContainer entries for a
 * PraticienId, with a label and colour and icon strings. No constructor creates the Favoris list,
 * so it can be null, and the colours are strings rather than the ints used by the Agenda types.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.AssistantCCAM.Favoris
{
    [Table( "ACCAMFavoriGroup" )]
    public class FavoriGroup : BaseModel, IFavBase
    {
        public int GroupId { get; set; }

        public int PraticienId { get; set; }
        public string Libelle { get; set; }
        public string Couleur { get; set; }

        public string IconRef { get; set; }
        public string IconCouleur { get; set; }

        public virtual List<FavoriContainer> Favoris { get; set; }
    }
}
