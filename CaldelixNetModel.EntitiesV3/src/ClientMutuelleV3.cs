/*
 * Holds one client's complementary-cover settings as flat properties: numeric identifiers, a
 * nested MutuelleDefV3 and ConventionDefV3, bounded text references, a run of bool flags and a
 * one-character type. Every property carries a CaldelixConversion name that often differs from the
 * property name; for example, NumMut maps to IdMutuelleCyvelix. The trailing comments give the
 * sGuiIdent path that each value corresponds to. The class checks nothing, so each flag can be set
 * independently of the others.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // LSTCLIENTS2
   public class ClientMutuelleV3
   {
      [CaldelixConversion("numero")]
      public uint Numero { get; set; }

      /// <summary>
      /// Both identifiers below are signed short values, so anything above 32767 does not fit; only
      /// Numero is unsigned.
      /// </summary>
      [CaldelixConversion("NumMut")]
      public short IdMutuelleCyvelix { get; set; }         // sGuiIdent.CouvertureMutuelle.Mutuelle.IdMutuelleCyvelix

      [CaldelixConversion("NumContrat")]
      public short IdContratCyvelix { get; set; }          // ? sGuiIdent.CouvertureMutuelle.Mutuelle.IdContratCyvelix

      [CaldelixConversion("Mutuelle")]
      public MutuelleDefV3 Mutuelle { get; set; }        // sGuiIdent.CouvertureMutuelle.Mutuelle

      [MaxLength(40), CaldelixConversion("NomContrat")]
      public string LibelleContrat { get; set; }         // sGuiIdent.CouvertureMutuelle.NumContrat

      /// <summary>
      /// NumeroAdherent is limited to 9 characters, while IdentificationAMC and RefPriseEnCharge
      /// allow 16 each.
      /// </summary>
      [MaxLength(9), CaldelixConversion("NumAdherent")]
      public string NumeroAdherent { get; set; }

      [MaxLength(16), CaldelixConversion("IdentNumAMC")]
      public string IdentificationAMC { get; set; }      // numeriqueAMC

      [CaldelixConversion("Tarification_STS_HTP")]
      public bool IsTarificationSTS_HTP { get; set; }

      [CaldelixConversion("Attest_AMO_CMU")]
      public bool IsAttestAMO_CMU { get; set; }

      [CaldelixConversion("TPCoord")]
      public bool IsTPCoord { get; set; }                 // sGuiIdent.CouvertureMutuelle.Mutuelle.IsTPCoord

      [CaldelixConversion("IsConventionLue")]
      public bool IsConventionLue { get; set; }          // sGuiIdent.CouvertureMutuelle.IsConventionLue

      [CaldelixConversion("IsGestionUnique")]
      public bool IsGestionUnique { get; set; }          // sGuiIdent.CouvertureMutuelle.IsGestionUniquePatient

      [CaldelixConversion("PatTopMut")]
      public bool IsMutualistePatient { get; set; }      // sGuiIdent.CouvertureMutuelle.PatientEstMutualiste

      [CaldelixConversion("PatEnvoiDirect")]
      public bool IsEnvoiDirectPatient { get; set; }     // sGuiIdent.CouvertureMutuelle.EnvoiDirectAcceptePatient

      // NOTE: attention CMUCaisse ne donne pas l'age de la validité de la caisse CMU, soit en général 5 ans après !

      [CaldelixConversion("CMUCaisse")]
      public bool IsCMUCaisse { get; set; }              // sGuiIdent.CouvertureMutuelle.Mutuelle.CMUcaisse

      [CaldelixConversion("CMURef")]
      public bool CMURef { get; set; }                   // sGuiIdent.CouvertureMutuelle.Mutuelle.CMURef = pDebitant.CouvertureCMU

      [MaxLength(16), CaldelixConversion("szRef_PEC")]
      public string RefPriseEnCharge { get; set; }       // numeriqueAMC

      /// <summary>
      /// DefConvention has no initializer, so it stays null until a ConventionDefV3 is assigned;
      /// code reading it must handle that case.
      /// </summary>
      [CaldelixConversion("Def")]
      public ConventionDefV3 DefConvention { get; set; }   // descconvent

      [CaldelixConversion("Mode_TransmetAMC")]
      public bool IsTransmissionAMC { get; set; }        // sGuiIdent.CouvertureMutuelle.Mutuelle.IsTransmissionAMC

      [CaldelixConversion("UseParam")]
      public bool IsUseParamMutuelle { get; set; }       // useparam

      [CaldelixConversion("SortantCMU")]
      public bool IsSortantCMU { get; set; }             // GBD.sortantCMU, is variable multi

      /// <summary>
      /// As a char, TransmetAMC_Type defaults to '\0' when never set, which is distinct from any
      /// real type code.
      /// </summary>
      [CaldelixConversion("TransmetAMC_Type")]
      public char TransmetAMC_Type { get; set; }         // sGuiIdent.CouvertureMutuelle.Mutuelle.TransmetAMC.Type1ou2
   }
}
