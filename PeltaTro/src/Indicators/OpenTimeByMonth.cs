/*
 * Total open time in minutes for one month.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class OpenTimeByMonth : BaseModel
    {
        public int Total_minutes
        {
            get; set;
        }
    }
}
