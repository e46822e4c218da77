/*
 * Groups an unsigned patient number and a jwCheck value with three nested objects (CarteVitale,
 * sPeriodesMaternite, ImageCarte), each tagged with a CaldelixConversion name; no logic is
 * present.
 */
namespace CaldelixNetModel.EntitiesV3
{
   // LSTCLIENTS4
   public class Client4V3
   {
      [CaldelixConversion("numero")]
      public uint NumeroPatient { get; set; }

      [CaldelixConversion("jwCheck")]
      public ushort jwCheck { get; set; }

      // donnees correspondant aux cartes vitales lues :
      [CaldelixConversion("cVitale")]
      public VitalePatientV3 CarteVitale { get; set; }

      [CaldelixConversion("sPeriodesMaternite")]
      public MaternitePeriodesSV sPeriodesMaternite { get; set; }

      [CaldelixConversion("ImgCarte")]
      public ImageCarteSV ImageCarte { get; set; }
   }
}
