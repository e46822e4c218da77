using PeltaTro.EntitiesV3;

namespace PeltaTro.INSi
    {
    partial class NirBeneficiaryData
        {
        public static explicit operator NirBeneficiaryData(ClientCarteAdri p)
            {
            // Normallement le numero de la carte adri est toujorus renseigné,
            // mais si time-out on prend le numéro de sécurité sociale de l'assuré dans la data Personne
            var NIR = p.Client2.BeneficiaireSV.NumeroSS;
            if (string.IsNullOrEmpty(NIR))
                {
                NIR = p.Client.NumeroSS;
                }
            // Splits a 15-character number, such as 13 digits plus key "97". A shorter or null
            // value throws here.
            var nir = new NIR()
                {
                Nir = NIR.Substring(0, 13),
                Key = NIR.Substring(13),
                };

            // Stays empty unless the card holds a certified NIR; that value is split 13 plus key
            // in the same way.
            var certifiedNir = new NIR();
            if (!string.IsNullOrEmpty(p.Client2.BeneficiaireSV.NIRCertifie))
                {
                certifiedNir = new NIR()
                    {
                    Nir = p.Client2.BeneficiaireSV.NIRCertifie.Substring(0, 13),
                    Key = p.Client2.BeneficiaireSV.NIRCertifie.Substring(13),
                    };
                }

            var nirData = new NirBeneficiaryData()
                {
                Nir = nir,
                CertifiedNir = certifiedNir,
                CertifDate = "",
                };
            return nirData;
            }

        }
    }
