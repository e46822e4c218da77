/*
 * Holds the audit and ownership fields shared by the sync contracts and copies them to and from a
 * WebBaseModel. Dates are held in local time in the contract and in UTC in the web model, and the
 * copy converts between the two.
 */
using System;
using System.Runtime.Serialization;

using PeltaTro.Helpers;
using PeltaTro.Agenda.Web;

namespace PeltaTro.Agenda.Sync
{
    [DataContract]
    public abstract class BaseDataContract
    {
        [DataMember]
		public Int32 CabinetId { get; set; }
		[DataMember]
		public Boolean IsDeleted { get; set; }
		[DataMember]
		public DateTime? DateCreated { get; set; }
		[DataMember]
		public Guid? UserIdCreated { get; set; }
		[DataMember]
		public DateTime? DateUpdated { get; set; }
		[DataMember]
		public Guid? UserIdUpdated { get; set; }


		/// <summary>
		/// Returns false and changes nothing for a null model. Dates become local time; for
		/// example, 08:00 UTC reads as 10:00 on a UTC+2 machine.
		/// </summary>
		public bool FillWith(WebBaseModel baseM)
        {
            if (baseM == null)
            {
                return false;
            }
			CabinetId = baseM.CabinetId;
			DateCreated = baseM.DateCreated.HasValue ? baseM.DateCreated.Value.ToLocalTime() : baseM.DateCreated;
			DateUpdated = baseM.DateUpdated.HasValue ? baseM.DateUpdated.Value.ToLocalTime() : baseM.DateUpdated;
			IsDeleted = baseM.IsDeleted;
			UserIdCreated = baseM.UserIdCreated;
			UserIdUpdated = baseM.UserIdUpdated;
			return true;
		}

		/// <summary>
		/// Inverse of FillWith: writes the fields onto the model and converts dates back to UTC, so
		/// the 10:00 local value returns to 08:00 UTC. Returns false for a null model.
		/// </summary>
		public bool Fill(WebBaseModel baseM)
        {
            if (baseM == null)
            {
                return false;
            }
			baseM.CabinetId = CabinetId;
			baseM.DateCreated = DateCreated.HasValue ? DateCreated.Value.ToUniversalTime() : DateCreated;
			baseM.DateUpdated = DateUpdated.HasValue ? DateUpdated.Value.ToUniversalTime() : DateUpdated;
			baseM.IsDeleted = IsDeleted;
			baseM.UserIdCreated = UserIdCreated;
			baseM.UserIdUpdated = UserIdUpdated;
			return true;
		}
	}
}
