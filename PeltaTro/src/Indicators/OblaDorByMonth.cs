/*
 * Monthly count of OblaDor creations and their total time in minutes.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class OblaDorByMonth : BaseModel
    {
        public int TotalCreations
        {
            get; set;
        }

        public int TotalCreationsTime_minutes
        {
            get; set;
        }
    }
}
