using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Used to check if message from Fidelio is forworded to interested user based on QM field.
    /// </summary>
    public enum TypeQM
    {
        /// <summary>
        /// Starts at 1, so zero is not a valid QM value.
        /// </summary>
        Initial = 1,
        Suivi = 2,
    }
}
