using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// SMS reminder sent to a client for an appointment (record caldelixSmsClient of SMSCLIEN.DAT).
    /// EtatSMS holds an <see cref="ESmsClientState"/> and EtatRDV an <see cref="ESmsRdvState"/>.
    /// </summary>
    public class SmsClientV3
    {
        [CaldelixConversion("Fiche")]
        public uint Fiche { get; set; }

        [CaldelixConversion("cabinet")]
        public ushort Cabinet { get; set; }

        [CaldelixConversion("JourRDV")]
        public ushort JourRDV { get; set; }

        [CaldelixConversion("HeureRDV")]
        public ushort HeureRDV { get; set; }

        [CaldelixConversion("FauteuilRDV")]
        public byte FauteuilRDV { get; set; }

        [CaldelixConversion("EtatSMS")]
        public byte EtatSMS { get; set; }

        [CaldelixConversion("DureeRDV")]
        public ushort DureeRDV { get; set; }

        [CaldelixConversion("EtatRDV")]
        public byte EtatRDV { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("DateEnvoi")]
        public string DateEnvoi { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("HeureEnvoi")]
        public string HeureEnvoi { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("NumTel")]
        public string NumTel { get; set; }

        [CaldelixConversion("JourPriseRDV")]
        public ushort JourPriseRDV { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("NomSansFiche")]
        public string NomSansFiche { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("PrenomSansFiche")]
        public string PrenomSansFiche { get; set; }

        [CaldelixConversion("DelaiSansFiche")]
        public ushort DelaiSansFiche { get; set; }
    }
}
