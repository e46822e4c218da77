/*
 * Adds a single Guid, CabinetGuid, to the BaseModel it derives from.
 */
using System;

namespace PeltaTro.OblaDor
{
    public class Cabinet : BaseModel
    {
        public Guid CabinetGuid { get; set; }
    }
}
