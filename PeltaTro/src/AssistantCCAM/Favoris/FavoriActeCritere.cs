/*
 * The Table attribute maps this to ACCAMFavoriActeCritere; each row stores one criterion id with a
 * string value for the FavoriElement given by FavoriId.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.AssistantCCAM.Favoris
{
    [Table( "ACCAMFavoriActeCritere" )]
    public class FavoriActeCritere : BaseModel
    {
        public int ActeCritereId { get; set; }

        public int CritereId { get; set; }

        public string ValeurId { get; set; }

        public int FavoriId { get; set; }
        public virtual FavoriElement Fav { get; set; }
    }
}
