/*
 * Converts appointments between the COM-facing IRdv and the PeltaTro.EntitiesV3.Rdv entity, one
 * property at a time. Each method returns null for null input, and the flags are cast between int
 * and EnumRdvFlags.
 */
using PeltaTro.EntitiesV3;

namespace CybeNo.Extensions
{
    using Rdv = PeltaTro.EntitiesV3.Rdv;

    /// <summary>
    /// Inside this namespace the alias makes plain Rdv mean the entity, so the COM-side class must
    /// be written out as CybeNo.Rdv.
    /// </summary>
    public static class RdvExtensions
    {
        /// <summary>
        /// Builds a new entity from the interface's fifteen properties; strings are shared, not
        /// duplicated.
        /// </summary>
        public static Rdv ToEntity(this IRdv appointement)
        {
            Rdv result = null;
            // A null appointment gives null rather than an empty entity, so callers must check the
            // result.
            if (appointement != null) {
                // The cast to EnumRdvFlags does not validate: an int with no named member, such as
                // a combination of bits, is carried as is.
                result = new Rdv {
                    NumeroCabinet = appointement.NumeroCabinet,
                    DateRdv = appointement.DateRdv,
                    Duree = appointement.Duree,
                    NumeroFauteuil = appointement.NumeroFauteuil,
                    NumeroClient = appointement.NumeroClient,
                    NomClient = appointement.NomClient,
                    PrenomClient = appointement.PrenomClient,
                    OldRemarques = appointement.OldRemarques,
                    NumeroRemarque = appointement.NumeroRemarque,
                    ApercuRemarque = appointement.ApercuRemarque,
                    DelaiSMS = appointement.DelaiSMS,
                    TelephoneSMS = appointement.TelephoneSMS,
                    Colors = appointement.Colors,
                    Observation = appointement.Observation,
                    RdvFlags = (EnumRdvFlags)appointement.RdvFlags
                };
            }

            return result;
        }

        /// <summary>
        /// The reverse of ToEntity: it copies the same fifteen properties into a new CybeNo.Rdv.
        /// </summary>
        public static CybeNo.Rdv ToResource(this Rdv appointement)
        {
            CybeNo.Rdv result = null;
            if (appointement != null) {
                // The flags go back to a plain int, so a value read by ToEntity returns unchanged.
                result = new CybeNo.Rdv {
                    NumeroCabinet = appointement.NumeroCabinet,
                    DateRdv = appointement.DateRdv,
                    Duree = appointement.Duree,
                    NumeroFauteuil = appointement.NumeroFauteuil,
                    NumeroClient = appointement.NumeroClient,
                    NomClient = appointement.NomClient,
                    PrenomClient = appointement.PrenomClient,
                    OldRemarques = appointement.OldRemarques,
                    NumeroRemarque = appointement.NumeroRemarque,
                    ApercuRemarque = appointement.ApercuRemarque,
                    DelaiSMS = appointement.DelaiSMS,
                    TelephoneSMS = appointement.TelephoneSMS,
                    Colors = appointement.Colors,
                    Observation = appointement.Observation,
                    RdvFlags = (int)appointement.RdvFlags
                };
            }

            return result;
        }
    }
}
