using System;
using System.Text;
using System.Security.Cryptography;
using CalbeVo.Diagnostic;

namespace CalbeVo.Security
{
    /// <summary>
    /// Encodage et Décodage des informations sensibles (agenda, mot de passe)
    /// </summary>
    public static class CryptageRSA
    {
        /// <summary>
        /// Clé d'encodage, gardée dans un conteneur nommé pour décoder après un redémarrage
        /// </summary>
        private static RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = "CalbeVo.CryptageRSA" });

        /// <summary>
        /// Encodeur unicode
        /// </summary>
        private static UnicodeEncoding uniEncodeur = new UnicodeEncoding();

        /// <summary>
        /// Message pour le journal de suivi des erreurs d'encodage/décodage
        /// </summary>
        private static string sMsgErreur = String.Empty;

        /// <summary>
        /// Message de comptes-rendus d'encodage/décodage
        /// </summary>
        public static string MsgErreur
        {
            // Holds only the last message and is shared by all callers and threads; it is not
            // cleared on success.
            get { return sMsgErreur; }
        }

        /// <summary>
        /// Méthode d'encodage exportable
        /// </summary>
        /// <param name="s">chaine en clair</param>
        /// <returns>chaine cryptée</returns>
        public static string Code(string s)
        {
            // Only the empty string is rejected here; null is passed on and fails in the encoder.
            if (s == String.Empty)
            {
                sMsgErreur = "[Code] - Paramètre vide";
                return String.Empty;
            }

            byte[] byCodé = Encrypte(s);

            // Turning cipher bytes into a UTF-16 string is lossy for invalid sequences, so Décode
            // gets ByteCode output, not this string.
            if (byCodé != null) return uniEncodeur.GetString(byCodé);

            sMsgErreur = "[Code] - erreur d'encodage: résultat vide";

            return String.Empty;
        }

        /// <summary>
        /// Méthode d'encodage exportable
        /// </summary>
        /// <param name="s">chaine en clair</param>
        /// <returns>tableau d'octets d'encodage</returns>
        public static byte[] ByteCode(string s)
        {
            if (s == String.Empty)
            {
                sMsgErreur = "[Code] - Paramètre vide";
                return (null);
            }

            byte[] byCodé = Encrypte(s);

            if (byCodé != null) return byCodé;

            sMsgErreur = "[Code] - erreur d'encodage: résultat vide";

            return (null);
        }

        /// <summary>
        /// Méthode de decodage exportable
        /// </summary>
        /// <param name="byCodé">tableau d'octets à décoder</param>
        /// <returns>chaine décodée</returns>
        public static string Décode(byte[] byCodé)
        {
            if (byCodé == null || byCodé.Length == 0)
            {
                sMsgErreur = "[Décode] - Paramètres nulls ou invalides";
                return null;
            }

            try
            {
                byte[] byModele = RSADecrypt(byCodé, rsa.ExportParameters(true));

                // Returns an empty string, not null, when decryption fails.
                if (byModele != null) return uniEncodeur.GetString(byModele);
            }
            catch (ArgumentNullException ex)
            {
                CyvelixLog.Error("[Décode] : " + ex.Message);
                sMsgErreur = "[Décode] - Exception: " + ex.Message;
            }

            return String.Empty;
        }

        /// <summary>
        /// Méthode d'encodage privée
        /// </summary>
        /// <param name="s">chaine en clair</param>
        /// <returns>tableau d'octets d'encodage</returns>
        private static byte[] Encrypte(string s)
        {
            if (uniEncodeur == null || rsa == null)
            {
                sMsgErreur = "[Encrypte] - Paramètre(s) null(s)";
                return null;
            }

            try
            {
                // With OAEP off, PKCS#1 v1.5 padding limits input to key size minus 11 bytes, i.e.
                // roughly 58 characters of UTF-16 with a 1024-bit key; longer text throws.
                return RSAEncrypt(uniEncodeur.GetBytes(s), rsa.ExportParameters(false));
            }
            catch (ArgumentNullException ex)
            {
                CyvelixLog.Error("[Encrypte] : " + ex.Message);
                sMsgErreur = "[EncryptePsw] - Exception: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Encodage de la chaine
        /// </summary>
        /// <param name="byAChiffrer">Chaine à encoder</param>
        /// <param name="InfoClé">Clé d'encodage</param>
        /// <returns>chaine encodée</returns>
        private static byte[] RSAEncrypt(byte[] byAChiffrer, RSAParameters InfoClé)
        {
            // vérification des paramètres
            if (byAChiffrer == null || byAChiffrer.Length == 0)
            {
                sMsgErreur = "[RSAEncrypt] - Paramètres nulls ou invalides";
                return null;
            }

            try
            {
                // On tente le chiffrage
                new RSACryptoServiceProvider().ImportParameters(InfoClé);
                // The parameters go into a throwaway provider and encryption uses the shared key,
                // so InfoClé has no effect on the result.
                return rsa.Encrypt(byAChiffrer, false);
            }
            catch (CryptographicException ex)
            {
                CyvelixLog.Error("[RSAEncrypt] : " + ex.Message);
                sMsgErreur = "[RSAEncrypt] - Exception: " + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Décodage de la chaine
        /// </summary>
        /// <param name="byCodé">tableau d'octets d'encodage</param>
        /// <param name="InfoClé">clé de décodage</param>
        /// <returns>chaine décodée</returns>
        private static byte[] RSADecrypt(byte[] byCodé, RSAParameters InfoClé)
        {
            // vérification des paramètres
            if (byCodé == null || byCodé.Length == 0)
            {
                sMsgErreur = "[RSADecrypt] - Paramètres nulls ou invalides";
                return null;
            }

            try
            {
                // tests de déchiffrage
                new RSACryptoServiceProvider().ImportParameters(InfoClé);
                // Decryption also uses the shared key; a wrong or altered input throws
                // CryptographicException, reported as null.
                return rsa.Decrypt(byCodé, false);
            }
            catch (CryptographicException ex)
            {
                CyvelixLog.Error("[RSADecrypt] : " + ex.Message);
                sMsgErreur = "[RSADecrypt] - Exception: " + ex.Message;
                return null;
            }
        }
    }
}
