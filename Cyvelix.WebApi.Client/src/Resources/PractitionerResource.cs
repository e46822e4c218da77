/*
 * Builds a practitioner resource from a PraticienV3 record by splitting its name into civility,
 * first name and name, then copying phone, email and colors.
 */
using PeltaTro.EntitiesV3;

namespace Cyvelix.WebApi.Client.Resources
{
    public class PractitionerResource : PersonBaseResource
    {        
        public int PractitionerId { get; set; }

        public Color[] Colors { get; set; }

        public PractitionerResource()
        {
        }

        /// <summary>
        /// Convert sets PractitionerId to 0, so the position is assigned after it and reused as
        /// ExternalId.
        /// </summary>
        public PractitionerResource(PraticienV3 p, int position)
        {
            Convert(this, p);
            PractitionerId = position;
            ExternalId = position;
        }

        public PractitionerResource(PraticienV3 p)
        {
            Convert(this, p);
        }

       private void Convert(PractitionerResource target, PraticienV3 p)
        {            
            if (target == null)
                return;

            // Any exception, such as a null field, stops the copy at that point and leaves the
            // later fields unchanged.
            try
            {
                // strings                
                string fullName = string.Empty;
                string firstName = string.Empty;
                string civility = string.Empty;
                // Splits on whitespace. Only exactly three parts are read as civility, first name
                // and name; otherwise the whole trimmed text is Name. Example: "Dr A B" gives
                // Dr/A/B; a double space yields an empty part and four pieces.
                string[] nameparts = (fullName = p.PratWV3.NomPraticien.Trim()).Split((char[])null);
                if (nameparts.Length == 3)
                {
                    civility = nameparts[0];
                    firstName = nameparts[1];
                    fullName = nameparts[2];
                }

                // copy settings
                target.PractitionerId = 0;
                target.Civility = civility;
                target.Name = fullName;
                target.FirstName = firstName;
                target.PhoneNumber = p.PratWV3.Telephone.Trim();
                target.Email = p.PratW2V3.Email.Trim();
                target.Colors = p.Colors;
            }
            catch
            {
                // continue... log is much noise
            }
        }
    }
}
