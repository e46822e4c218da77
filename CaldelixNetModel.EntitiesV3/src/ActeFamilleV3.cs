using System.ComponentModel.DataAnnotations;

/// <summary>
/// Ces classes sont les classes utilises par le repository des Devis. Ce ne sont pas les model a utiliser en general, 
/// pour cela voir la classe Devis.
/// </summary>
namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Treatment family record, keyed by practice and family number.
    /// </summary>
    public class ActeFamilleV3
    {
        [CaldelixConversion("cabinet")]
        public byte NumeroCabinet { get; set; }
      
        [CaldelixConversion("numero")]
        public byte NumeroFamille { get; set; }
       
        /// <summary>
        /// Longueur maximum en v3 = 20
        /// </summary>
       
        [CaldelixConversion("famille"), MaxLength(20)]
        public string NomFamille { get; set; }
       
        [CaldelixConversion("NumIcon")]
        public ushort NumIcon { get; set; }

        [CaldelixConversion("position")]
        public ushort Position { get; set; }

        /// <summary>
        /// Suivant and Precedent hold the neighbouring family numbers, so changing one record's
        /// order means updating its neighbours too.
        /// </summary>
        [CaldelixConversion("suivant")]
        public ushort Suivant { get; set; }

        [CaldelixConversion("precedent")]
        public ushort Precedent { get; set; }
        
        /// <summary>
        /// Longueur maximum en v3 = 32
        /// </summary>
        [CaldelixConversion("reserve"),MaxLength(32)]
        public string Reserve { get; set; }
       
    }
}
