/*
 * Input describing a cabinet (guid, time zone, praticien count) and one user (guid, role name,
 * praticien index, friendly name), all held as plain settable properties.
 */
using System;

namespace PeltaTro.Agenda.Web.Procedures
{
    public class ManageCabinetEntriesParam
    {
        public Guid CabinetGuid { get; set; }
        public string TimeZone { get; set; }
        public int NbPraticien { get; set; }
        public Guid UserGuid { get; set; }
        public string UserRoleName { get; set; }
        public int UserPraticienIndex { get; set; }
        public string UserFriendlyName { get; set; }
    }
}
