/*
 * Pairs a practitioner's two settings records. Neither is created here, so both start null.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class PraticienV3
    {
        public PratWV3 PratWV3 { get; set; }
        public PratW2V3 PratW2V3 { get; set; }
    }
}
