/*
 * Entity-mapped favourites: a FavoriContainer owns a list of FavoriElement rows through Actes and
 * may belong to a FavoriGroup through the nullable GroupId. A FavoriElement can also hang under
 * another element through ParentFavoriId, so one element can carry complementary child elements
 * and its own criteria values.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.AssistantCCAM.Favoris
{
    /// <summary>
    /// Container row stored per PraticienId; Actes is the inverse side of FavoriElement.Container.
    /// </summary>
    [Table("ACCAMFavoriContainer")]
    public class FavoriContainer : BaseModel, IFavBase
    {
        public int ContainerId { get; set; }

        public int PraticienId { get; set; }

        public string Libelle { get; set; }

        public string Couleur { get; set; }

        public string IconRef { get; set; }

        public string IconCouleur { get; set; }

        public string Description { get; set; }

        public virtual List<FavoriElement> Actes {get;set;}

        public int? GroupId { get; set; }

        public virtual FavoriGroup FGroup { get; set; }
    }

    [Table("ACCAMFavoriElement")]
    public class FavoriElement : BaseModel
    {
        public int FavoriId { get; set; }

        public int? FamilleId { get; set; }

        public int? SousFamilleId { get; set; }

        public int BiblioActeId { get; set; }

        public string RefActeCyvelix { get; set; }

        /// <summary>
        /// Null for an element that has no parent; otherwise it points to the element whose
        /// ElementsComplementaires list holds this one.
        /// </summary>
        public int? ParentFavoriId { get; set; }

        public virtual FavoriElement ParentElement { get; set; }

        public virtual List<FavoriElement> ElementsComplementaires { get; set; }

        public virtual List<FavoriActeCritere> ValeursCriteres { get; set; }

        /// <summary>
        /// Nullable, so an element can exist without being attached to any container.
        /// </summary>
        public int? ContainerId { get; set; }

        public virtual FavoriContainer Container { get; set; }

        public string LibelleObservation { get; set; }
    }
}
