/*
 * Builds the raw vitale INS request from a ClientCarteAdri. The explicit cast feeds the same
 * source object to the beneficiary and right-holder casts and copies the card serial number.
 */
using PeltaTro.DMP;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Newtonsoft.Json;

namespace PeltaTro.INSi
    {
    /// <summary>
    /// Commande INSI de recuperation de l'INS à partir des données transmises par le LSV de la borne 
    /// </summary>
    public class GetInsFromRawVitaleDataCommandIC : LPSInfBasedCommandIC
    {
        public GetInsFromRawVitaleDataCommandIC() => Command = "hl_getInsFromRawVitaleData";


        #region Proprietes dérivée
        [JsonProperty("BeneficiaryVitaleData")]
        public BeneficiaryVitaleData BenificiaryVitaleData { get; set; }

        [JsonProperty("RightHolderVitaleData")]
        public RightHolderVitaleData HolderVitaleData { get; set; }

        [JsonProperty("s_serialNumber")]
        public string SerialNumber { get; set; }
        #endregion

        public static explicit operator GetInsFromRawVitaleDataCommandIC(ClientCarteAdri p)
            {
            // BenificiaryVitaleData is null when the beneficiary birth date is blank. The serial
            // number is read straight from p.Client2, so p and Client2 must be non-null.
            return new GetInsFromRawVitaleDataCommandIC()
                {
                BenificiaryVitaleData = (BeneficiaryVitaleData)p,
                HolderVitaleData=(RightHolderVitaleData)p,
                SerialNumber=p.Client2.NumeroSerie,
                };

            }

        }
}
