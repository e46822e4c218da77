/*
 * Groups one practitioner's two records with an array of colours.
 */
namespace PeltaTro.EntitiesV3
{
    public class PraticienV3
    {
        public PratWV3 PratWV3 { get; set; }

        public PratW2V3 PratW2V3 { get; set; }

        public Color[] Colors { get; set; }
    }
}
