/*
 * Plain data holder pairing an integer number with a text label.
 */
namespace SuiviTPLib.Models
{
    public class BanqueVM
    {
      public int Numero { get; set; }
      public string Libelle { get; set; }
    }
}
