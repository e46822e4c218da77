using System;
using System.Runtime.CompilerServices;
using System.IO;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

using System.Security;
using System.Security.Cryptography;

namespace CalbeVo.Security
{
	/// <summary>
	/// Gére le cryptage et le décryptage d'un string en plein texte par AES
	/// Il vous faut la clé privée et le vecteur d'initialisation pour décrypter
	/// </summary>
	public sealed class RijndaelCryptoManager
	{
		private RijndaelCryptoManager()
		{
		}

		public RijndaelCryptoManager( byte[] key, byte[] iv )
		{
			this.Key = key;
			this.IV = iv;
		}

		private readonly RijndaelManaged rManaged = new RijndaelManaged
		{
			// Mode de chiffrement par blocs CBC
			Mode = CipherMode.CBC
		};

		public byte[] Key
		{
			get
			{
				// Si notre algo existe on renvoi la clé sinon rien.
				return rManaged?.Key;
			}
			private set { rManaged.Key = value; }
		}

		public byte[] IV
		{
			get
			{
				// Si notre algo existe on renvoi le vecteur d'initialisation sinon rien.
				return rManaged?.IV;
			}
			private set { rManaged.IV = value; }
		}

		private RijndaelCryptoManager BuildRandomKeyAndIv()
		{
			// On construit aléatoirement la clé et le vecteur d'initialisation de la classe
			rManaged.GenerateKey();
			rManaged.GenerateIV();
			return this;
		}

		public static RijndaelCryptoManager CreateWithRandomKeyAndId()
		{
			var rijcm = new RijndaelCryptoManager();
			rijcm.BuildRandomKeyAndIv();
			return rijcm;
		}

		public string Encrypt( string clearText )
		{
			if (IV == null || Key == null)
			{
				throw new InvalidOperationException( "Définir une clé et un vecteur d'initialisation avant" );
			}
			var toEncrypt = Encoding.UTF8.GetBytes( clearText );
			var enc = rManaged.CreateEncryptor( Key, IV );
			/* On chiffre le texte avec MemoryStream->CryptoStream->Return string Base64*/
			using (var ms = new MemoryStream())
			{
				using (var cryptStream = new CryptoStream( ms, enc, CryptoStreamMode.Write ))
				{
					cryptStream.Write( toEncrypt, 0, toEncrypt.Length );
					cryptStream.FlushFinalBlock(); // On vide le bloc final
					return Convert.ToBase64String( ms.ToArray() );
				}
			}
		}

		public string Decrypt( string cipherText )
		{
			if (IV == null || Key == null)
			{
				throw new InvalidOperationException( "Définir une clé et un vecteur d'initialisation avant" );
			}
			var toEncrypt = Convert.FromBase64String( cipherText );
			var enc = rManaged.CreateDecryptor( Key, IV );
			/* On déchiffre le texte avec MemoryStream->CryptoStream->return string*/
			using (var ms = new MemoryStream( toEncrypt ))
			{
				using (var csDecr = new CryptoStream( ms, enc, CryptoStreamMode.Read ))
				{
					var decryStream = new byte[toEncrypt.Length];
					var length = csDecr.Read( decryStream, 0, decryStream.Length );
					return Encoding.UTF8.GetString( decryStream, 0, length );
				}
			}
		}
	}
}
