using System;

namespace PeltaTro.EntitiesV3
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

      public DatePeriodeV3 DeepCopy()
      {
         // Both members are DateTime values, so the member-wise clone is a full copy.
         return (DatePeriodeV3)this.MemberwiseClone();
      }
   }
}
