using System;

namespace CaldelixNetModel.EntitiesV3
{
   /// <summary>
   /// Bare start/end pair with no code attached.
   /// </summary>
   public class DatePeriodeV3
   {
      [CaldelixConversion("DateDebut")]
      public DateTime DateDebut { get; set; }

      [CaldelixConversion("DateFin")]
      public DateTime DateFin { get; set; }
   }
}
