/*
 * Holds the reimbursement frame of a Client2FixeV3 record: a numeric frame code, a one-character
 * advance-of-fees flag and a three-character currency, each mapped to its stored field.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  public class CadreRemboursementV3
  {
    //              CadreRemb       WORD; 
    [CaldelixConversion("CadreRemb")]
    public short CadreRemb { get; set; }

    //              AvanceFrais     char[1];
    [MaxLength(1)]
    [CaldelixConversion("AvanceFrais")]
    public string AvanceFrais { get; set; }

    //              Monnaie         ShortString[3];
    [MaxLength(3)]
    [CaldelixConversion("Monnaie")]
    public string Monnaie { get; set; }

    public CadreRemboursementV3 DeepCopy()
    {
      return (CadreRemboursementV3)MemberwiseClone();
    }
  }
}
