/*
 * Saves an object as XML through a caller-supplied crypto transform into a file and reads it back
 * through the same stream chain, so saving needs an encryptor and loading needs the matching
 * decryptor.
 */
using System.Security.Cryptography; // Needed for ICryptoTransform
using System.IO; // Needed for STream Stuff
using System.Xml.Serialization; // To serialize our container


namespace CalbeVo.Security
{
	public static class SimpleCrypto
	{
		public static void EncryptAndSerialize<T>( T inf, string filename, ICryptoTransform key )
		{
			// FileMode.Create overwrites any existing file; the CryptoStream is disposed first,
			// which writes the final padded block before the file closes.
			using (var fs = System.IO.File.Open( filename, FileMode.Create ))
			using (var cs = new CryptoStream( fs, key, CryptoStreamMode.Write ))
			{
				var xs = new XmlSerializer( typeof( T ) );
				xs.Serialize( cs, inf );
			}
		}

		public static T DecryptAndDeserialize<T>( string filename, ICryptoTransform key )
		{
			// FileMode.Open throws if the file does not exist.
			using (var fs = System.IO.File.Open( filename, FileMode.Open ))
			using (var cs = new CryptoStream( fs, key, CryptoStreamMode.Read ))
			{
				var xs = new XmlSerializer( typeof( T ) );
				return (T)xs.Deserialize( cs );
			}
		}
	}
}
