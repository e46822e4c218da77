/*
 * Lists DMP document statuses; the values 1, 2 and 4 are distinct bits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DMP
{
    public enum DMPDocumentStatus
    {
        Validated = 1, 
        Obsolete = 2,
        Archived = 4
    }
}
