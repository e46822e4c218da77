/*
 * Favorites count per practitioner position; unlike BaseModel, the position here is a non-nullable
 * int.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class NasaStatistics
    {
        public int PractitionerPosition
        {
            get; set;
        }

        public int NbOfFavorites
        {
            get; set;
        }
    }
}
