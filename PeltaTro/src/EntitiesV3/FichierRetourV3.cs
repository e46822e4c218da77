/*
 * Reuses every mapped property of FichierSesamV3 unchanged and adds none of its own.
 */
using PeltaTro.Framework.Job;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class FichierRetourV3 : FichierSesamV3
    {
    }
}
