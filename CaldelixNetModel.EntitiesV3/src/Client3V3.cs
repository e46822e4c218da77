/*
 * Holds one client's identity and contact record as plain properties: two EtatCivil3V3 parties
 * (Patient and Payeur), numPerso, the NomSV and PrenomSV names, NumeroSS, two address lines, a
 * postal code, three telephone numbers and a jwCheck value. Each property carries a
 * CaldelixConversion name, and most text properties also carry a MaxLength limit from
 * DataAnnotations. The class holds no logic and checks nothing itself.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // IGUIDENTITE
   public class Client3V3
   {
      /// <summary>
      /// Patient and Payeur both use EtatCivil3V3, whose names allow 80 characters; neither has an
      /// initializer, so both stay null until assigned.
      /// </summary>
      [CaldelixConversion("Patient")]
      public EtatCivil3V3 Patient { get; set; }     // sDebitant,pDebitant

      [MaxLength(6), CaldelixConversion("numPerso")]
      public string numPerso { get; set; }          // sDebitant,pDebitant

      [CaldelixConversion("Payeur")]
      public EtatCivil3V3 Payeur { get; set; }      // sTiers,pTiers

      [MaxLength(32), CaldelixConversion("nom_vitale")]
      public string NomSV { get; set; }             // sGuiIdent,pGuiIdent

      [MaxLength(32), CaldelixConversion("prenom_vitale")]
      public string PrenomSV { get; set; }          // sGuiIdent,pGuiIdent

      [MaxLength(32), CaldelixConversion("numSS")]
      public string NumeroSS { get; set; }          // sGuiIdent,pGuiIdent

      [MaxLength(80), CaldelixConversion("adresse1")]
      public string Adresse1 { get; set; }          // sGuiIdent,pGuiIdent

      [MaxLength(80), CaldelixConversion("adresse2")]
      public string Adresse2 { get; set; }          // sGuiIdent,pGuiIdent

      [MaxLength(10), CaldelixConversion("codePost")]
      public string CodePostal { get; set; }        // sGuiIdent,pGuiIdent

      [MaxLength(32), CaldelixConversion("NumTel1")]
      public string Telephone1 { get; set; }        // sGuiIdent,pGuiIdent

      [MaxLength(32), CaldelixConversion("NumTel2")]
      public string Telephone2 { get; set; }        // sGuiIdent,pGuiIdent

      [MaxLength(32), CaldelixConversion("NumTel3")]
      public string Telephone3 { get; set; }        // sGuiIdent,pGuiIdent

      [CaldelixConversion("jwCheck")]
      public ushort jwCheck { get; set; }
   }
}
