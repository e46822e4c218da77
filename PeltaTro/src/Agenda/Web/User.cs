/*
 * User record extending WebBaseModel with ids, a guid, a friendly name and an optional role. The
 * constructor starts Preferences as an empty list, so it is non-null right after construction.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class User : WebBaseModel
    {
        public User() : base()
        {
            Preferences = new List<Preference>();
        }
        public Int32 UserId { get; set; }
        public Guid UserGuid { get; set; }
        public string FriendlyName { get; set; }
        public Int32? RoleId { get; set; }

        public AppRole Role { get; set; }

        public virtual ICollection<Preference> Preferences { get; set; }
    }
}
