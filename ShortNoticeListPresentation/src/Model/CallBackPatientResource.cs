using System;
using Cyvelix.WebApi.Client.Resources;

/// <summary>
/// The model namespace.
/// </summary>
namespace ShortNoticeList.Model
{
    /// <summary>
    /// On ne récupère que les infos suffisantes pour afficher et modifier
    /// </summary>
    public class CallBackPatientResource : PersonBaseResource
    {
        /// <summary>
        /// Empty instance; the fields below keep their defaults until set.
        /// </summary>
        public CallBackPatientResource() : base() { }

        /// <summary>
        /// Copy constructor; a null clone throws in Copy.
        /// </summary>
        public CallBackPatientResource(CallBackPatientResource clone)
        {
            Copy(clone);
        }
        /// <summary>
        /// Base fields are copied first, then this type's own. Area is shared by reference, so both
        /// objects point to the same AreaResource.
        /// </summary>
        public void Copy(CallBackPatientResource clone)
        {
            base.Copy(clone);
            CallBackPatientId = clone.CallBackPatientId;
            PractitionerId = clone.PractitionerId;
            CallBackAt_local = clone.CallBackAt_local;
            Note = clone.Note;
            EventOriginated_local = clone.EventOriginated_local;
            AreaId = clone.AreaId;
            Area = clone.Area;
        }

        /// <summary>
        /// Gets or sets the call back patient identifier.
        /// </summary>
        /// <value>The call back patient identifier.</value>
        public Int32 CallBackPatientId { get; set; }

        /// <summary>
        /// Gets or sets the call back at.
        /// </summary>
        /// <value>The call back at.</value>
        public DateTime? CallBackAt_local { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>The note.</value>
        public String Note { get; set; }

        /// <summary>
        /// Gets or sets the practitioner identifier.
        /// </summary>
        /// <value>The practitioner identifier.</value>
        public Int32? PractitionerId { get; set; }

        /// <summary>
        /// Gets or sets the event originated .
        /// </summary>
        /// <value>The event originated .</value>
        public DateTime? EventOriginated_local { get; set; }

        /// <summary>
        /// Gets or sets the area identifier.
        /// </summary>
        /// <value>The area identifier.</value>
        public Int32? AreaId { get; set; }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>The area.</value>
        public virtual AreaResource Area { get; set; }


    }
}
