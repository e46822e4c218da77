/*
 * Classifies how two appointments relate by comparing the ids from GetRdvID, from a full match
 * down to no shared slot.
 */
using PeltaTro.EntitiesV3;

namespace PeltaTro.Extensions
{
    public static class RdvExtension
    {
        public static EqualityCompare IsEqual(this Rdv wrItem, Rdv itemToCompare)
        {
            var wrItemID = wrItem.GetRdvID();
            var itemToCompareID = itemToCompare.GetRdvID();

            // An equal DateRdv (time included), NumeroCabinet and NumeroFauteuil is required for
            // any result other than False.
            if (wrItemID.DateRdv == itemToCompareID.DateRdv && wrItemID.NumeroCabinet == itemToCompareID.NumeroCabinet && wrItemID.NumeroFauteuil == itemToCompareID.NumeroFauteuil)
            {
                // With equal durations, the patient decides. The same NumeroClient plus names that
                // match after trimming and ignoring case give True, and anything else gives
                // IdenticalSlot.
                if (wrItemID.Duration.Equals(itemToCompareID.Duration))
                {
                    if (wrItemID.NumeroClient == itemToCompareID.NumeroClient &&
                        wrItemID.NomClient.Trim().Equals(itemToCompareID.NomClient.Trim(), System.StringComparison.InvariantCultureIgnoreCase) &&
                        wrItemID.PrenomClient.Trim().Equals(itemToCompareID.PrenomClient.Trim(), System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return EqualityCompare.True;
                    }
                   
                    return EqualityCompare.IdenticalSlot;
                }
                else
                {
                    return EqualityCompare.IdenticalSchedule;
                }
            }

            return EqualityCompare.False;
        }
    }
}
