/*
 * A plain IWarning implementation that carries a WarningType kind and a title.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class Warning : IWarning
    {
        public WarningType Kind { get; set; }
        public string Title { get; set; }
    }
}
