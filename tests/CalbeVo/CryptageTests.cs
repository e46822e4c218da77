/*
 * Checks three encryption helpers: password storage through CryptageAESRijndael, a key-holding
 * RijndaelCryptoManager, and CryptageRSA text coding read back in a second application domain.
 * Each test encodes, then decodes and compares with the clear text.
 */
using System;
using CalbeVo.Security;
using Xunit;

namespace Tests.CalbeVoTests
{
    public class CryptageTests
    {
        [Fact]
        public void A_stored_password_decodes_back_and_is_never_stored_twice_the_same()
        {
            byte[] first = null, second = null;

            // CryptePsw fills the array passed by ref and reports success through its return
            // value.
            Assert.True(CryptageAESRijndael.CryptePsw("Mot de passé 2024", ref first));
            Assert.True(CryptageAESRijndael.CryptePsw("Mot de passé 2024", ref second));

            Assert.Equal("Mot de passé 2024", CryptageAESRijndael.Décode(first));
            Assert.Equal("Mot de passé 2024", CryptageAESRijndael.Décode(second));
            // Two encodings of the same password differ, yet each decodes, so each stored array
            // carries what Décode needs.
            Assert.NotEqual(first, second); // a new key each time
        }

        [Fact]
        public void A_manager_keeps_its_own_key_when_another_is_created()
        {
            var zeroKey = new RijndaelCryptoManager(new byte[32], new byte[16]);
            // Creating another manager with a random key in between must leave the first manager's
            // key as it was.
            RijndaelCryptoManager.CreateWithRandomKeyAndId();
            string sent = zeroKey.Encrypt("Mot de passe");

            // A fresh manager built from equal key and IV arrays decodes the text, so the result
            // depends only on those arrays.
            Assert.Equal("Mot de passe", new RijndaelCryptoManager(new byte[32], new byte[16]).Decrypt(sent));
        }

        [Fact]
        public void An_RSA_coded_text_still_decodes_after_a_restart()
        {
            byte[] coded = CryptageRSA.ByteCode("Rendez-vous à 14h");
            // A new domain has its own static state, so decoding there shows the RSA key is not
            // kept only in the first domain's memory.
            var restarted = AppDomain.CreateDomain("restart", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The byte array crosses domains by serialization; the clear text comes back the
                // same way under "clear".
                restarted.SetData("coded", coded);
                restarted.DoCallBack(DecodeInThisDomain);
                Assert.Equal("Rendez-vous à 14h", restarted.GetData("clear"));
            }
            finally
            {
                // Unloading in finally frees the domain even when the assert fails.
                AppDomain.Unload(restarted);
            }
        }

        /// <summary>
        /// Static so DoCallBack can run it in the other domain without an instance to carry across.
        /// </summary>
        private static void DecodeInThisDomain()
        {
            var domain = AppDomain.CurrentDomain;
            domain.SetData("clear", CryptageRSA.Décode((byte[])domain.GetData("coded")));
        }
    }
}
