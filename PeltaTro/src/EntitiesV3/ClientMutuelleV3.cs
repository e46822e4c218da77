using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  /// <summary>
  /// The patient's supplementary-insurer contract: insurer definition, contract, member number and
  /// third-party-payment flags.
  /// </summary>
  public class ClientMutuelleV3
  {
    //              numero              LongWord;
    [CaldelixConversion("numero")]
    public uint Numero { get; set; }

    //              NumMut              word;
    [CaldelixConversion("NumMut")]
    public short IdMutuelleCyvelix { get; set; }

    //              NumContrat          word;
    [CaldelixConversion("NumContrat")]
    public short IdContratCyvelix { get; set; }

    //              Mutuelle            t_MutuelleDef;
    [CaldelixConversion("Mutuelle")]
    public MutuelleDefV3 Mutuelle { get; set; }

    //              NomContrat          ShortString[40];
    [MaxLength(40)]
    [CaldelixConversion("NomContrat")]
    public string LibelleContrat { get; set; }

    //              NumAdherent         ShortString[30];
    [MaxLength(9)]
    [CaldelixConversion("NumAdherent")]
    public string NumeroAdherent { get; set; }

    //              IdentNumAMC         ShortString[14]; /* IDF */
    [MaxLength(16)]
    [CaldelixConversion("IdentNumAMC")]
    public string IdentificationAMC { get; set; }

    //              Tarification_STS_HTP bool; /* tarification SNT - SP */
    [CaldelixConversion("Tarification_STS_HTP")]
    public bool IsTarificationSTS_HTP { get; set; }

    //              Attest_AMO_CMU      bool;
    [CaldelixConversion("Attest_AMO_CMU")]
    public bool IsAttestAMO_CMU { get; set; }

    //              TPCoord             bool;
    [CaldelixConversion("TPCoord")]
    public bool IsTPCoord { get; set; }

    //              ConventionLue       bool;
    [CaldelixConversion("IsConventionLue")]
    public bool IsConventionLue { get; set; }

    /// <summary>
    /// No layout comment precedes this field. The same flag exists on AttestationAMCV3.
    /// </summary>
    [CaldelixConversion("IsGestionUnique")]
    public bool IsGestionUnique { get; set; }

    //              PatTopMut           bool; /* Le patient est mutualiste */
    [CaldelixConversion("PatTopMut")]
    public bool IsMutualistePatient { get; set; }

    //              PatEnvoiDirect      bool; /* Le patient souhaite un envoi direct du décompte AMC  */
    [CaldelixConversion("PatEnvoiDirect")]
    public bool IsEnvoiDirectPatient { get; set; }

    //              CMUCaisse           bool; /* idem bFacturationCMU pour fonctionnement standard */
    [CaldelixConversion("CMUCaisse")]
    public bool IsCMUCaisse { get; set; }

    //              CMURef              bool; /* VRAI Mutilee + Exo AMC                           */
    [CaldelixConversion("CMURef")]
    public bool CMURef { get; set; }

    //              szRef_PEC           ShortString[16];
    [MaxLength(16)]
    [CaldelixConversion("szRef_PEC")]
    public string RefPriseEnCharge { get; set; }

    //              Def                 t_Convention_Def;
    [CaldelixConversion("Def")]
    public ConventionDefV3 DefConvention { get; set; }

    //              Mode_TransmetAMC    bool;
    [CaldelixConversion("Mode_TransmetAMC")]
    public bool IsTransmissionAMC { get; set; }

    //              UseParam            bool;
    [CaldelixConversion("UseParam")]
    public bool IsUseParamMutuelle { get; set; }

    //              SortantCMU          bool;
    [CaldelixConversion("SortantCMU")]
    public bool IsSortantCMU { get; set; }

    //              TransmetAMC_Type    t_TypeTransmetAMC;
    [CaldelixConversion("TransmetAMC_Type")]
    public char TransmetAMC_Type { get; set; }

    /// <summary>
    /// Mutuelle and DefConvention are copied through their own DeepCopy. Every other member is a
    /// value or a string.
    /// </summary>
    public ClientMutuelleV3 DeepCopy()
    {
      ClientMutuelleV3 ret = (ClientMutuelleV3)MemberwiseClone();
      ret.Mutuelle = Mutuelle?.DeepCopy();
      ret.DefConvention = DefConvention?.DeepCopy();
      return ret;
    }


  }
}
