/*
 * Holds a login and password pair, writes it to a DES-encrypted file and later restores it into
 * the same instance. Both methods derive the DES key and IV from the string K with the same
 * padding. A file written by RememberConnectionInfo can therefore be read back only with the same
 * K and path. When no path is given, both methods use the same DF.dat file under the common
 * application data folder.
 */
using CalbeVo.Security;
using System;
using System.IO;

namespace CalbeVo.Helpers
{
    public class ConnectInfoHelper
    {

        ////////////////////////////////  Login ///////////////////////////////////
        public string Log { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Store Socket Information
        /// </summary>
        public void RememberConnectionInfo(string K, string strDataPath = null)
        {
            // Only the writer creates the default folder; the reader just returns false when the
            // file is absent.
            if (string.IsNullOrEmpty(strDataPath))
            {
                strDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\CyvelixSyncService\\Data\\";
                if (!Directory.Exists(strDataPath))
                {
                    Directory.CreateDirectory(strDataPath);
                }
                strDataPath = System.IO.Path.Combine(strDataPath, "DF.dat");
            }
            
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            // Pads K to eight characters, each added one character code above the previous one,
            // e.g. "abc" becomes "abcdefgh". An empty K throws on K[-1]. The same bytes serve as
            // both key and IV, and DES takes 8-byte keys, so K should be at most eight ASCII
            // characters; non-ASCII characters encode as '?'.
            while (K.Length < 8)
            {
                K += (char)((byte)K[K.Length - 1] + 1);
            }
            byte[] KeyBytes = System.Text.Encoding.ASCII.GetBytes(K);
            System.Security.Cryptography.ICryptoTransform TCrypto = des.CreateEncryptor(KeyBytes, KeyBytes);

            SimpleCrypto.EncryptAndSerialize<ConnectInfoHelper>(this, strDataPath, TCrypto);
        }

        /// <summary>
        /// Get Socket Information
        /// </summary>
        public bool GetConnectionInfo(string K, string strDataPath = null)
        {
            if (string.IsNullOrEmpty(strDataPath))
            {
                strDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\CyvelixSyncService\\Data\\DF.dat";
            }

            if (!System.IO.File.Exists(strDataPath))
            {
                return false;
            }

            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            // Must pad exactly as RememberConnectionInfo does; otherwise the derived key differs
            // and the file cannot be decrypted.
            while (K.Length < 8)
            {
                K += (char)((byte)K[K.Length - 1] + 1);
            }
            byte[] KeyBytes = System.Text.Encoding.ASCII.GetBytes(K);
            System.Security.Cryptography.ICryptoTransform TCrypto = des.CreateDecryptor(KeyBytes, KeyBytes);

            var ci = SimpleCrypto.DecryptAndDeserialize<ConnectInfoHelper>(strDataPath, TCrypto);
            
            // Replaces the fields of this instance only on success; a null result leaves them
            // unchanged.
            if (ci != null)
            {
                this.Log = ci.Log;
                this.Password = ci.Password;
                return true;
            }
            else
                return false;

        }
    }
}
