/*
 * Monthly indicator row giving the Total for an Acte under an integer Color, alongside BaseModel's
 * position and month.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class ColorCounter : BaseModel, IColorCounter
    {
        public int Color
        {
            get; set;
        }

        public string Acte
        {
            get; set;
        }

        public int Total
        {
            get; set;
        }
    }
}
