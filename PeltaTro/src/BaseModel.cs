/*
 * Base entity fields: creation time, optional update time, deletion flag, CabinetId, and an
 * EntityState hidden from editor completion lists.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

namespace PeltaTro {
	public class BaseModel : IModelEntity {
		public DateTime CreatedAt { get; set; }
		public DateTime? UpdatedAt { get; set; }
		public bool IsDeleted { get; set; }

		public int CabinetId { get; set; }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ModelEntityState EntityState { get; set; }
	}
	
}
