/*
 * Casts a ClientCarteAdri into right-holder data. The birth name comes from Assure, and the NIR
 * from Client.NumeroSS.
 */
using PeltaTro.EntitiesV3;

namespace PeltaTro.INSi
    {
    partial class RightHolderVitaleData
        {
        public static explicit operator RightHolderVitaleData(ClientCarteAdri p)
        {
            // The first 13 characters are the NIR and the rest is the key, so a 15-character
            // number gives a 2-character key.
            var NIR = new NIR()
            {
                Nir = p.Client.NumeroSS.Substring(0, 13),
                Key = p.Client.NumeroSS.Substring(13),
            };
           
            
            return new RightHolderVitaleData()
            {
                BirthName = p.Assure.Name,
                Nir = new NirData()
                {
                    Nir = NIR
                }          
            };
        }
    }
}
