/*
 * Links a patient number to that patient's card data, maternity periods and card image, plus a
 * check word, each mapped to its stored field. ToString identifies the record by the number alone.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  public class Client4V3
  {
    //              numero              LongWord;
    [CaldelixConversion("numero")]
    public uint NumeroPatient { get; set; }

    //              jwCheck             WORD;
    [CaldelixConversion("jwCheck")]
    public ushort jwCheck { get; set; }

    //              cVitale             t_VitalePatient;
    [CaldelixConversion("cVitale")]
    public VitalePatientV3 CarteVitale { get; set; }

    //              sPeriodesMaternite  t_MaterniteDroits;
    [CaldelixConversion("sPeriodesMaternite")]
    public MaternitePeriodesSV sPeriodesMaternite { get; set; }

    //              ImgCarte            t_ImageCarte;
    [CaldelixConversion("ImgCarte")]
    public ImageCarteSV ImageCarte { get; set; }

    /// <summary>
    /// Gives the patient number in decimal, so 1042 becomes "1042".
    /// </summary>
    public override string ToString()
    {
      return NumeroPatient.ToString();
    }
  }
}
