using System;
using System.IO;
using System.Data;
using System.Text;
using System.Web;
using System.Data.SqlClient;
using System.Security;
using System.Security.Cryptography;

namespace CalbeVo.Security
{
	//*************************************************************//
	// CryptageAESRijndael.cs                                      //
	// Description : Classe permettant le cryptage et le décryptage//
	// des mots de passes de la table utilisateur							 //
	//********************************************************//

	public static class CryptageAESRijndael
	{
		/// <summary>
		/// These lengths fix the stored layout: key (16 bytes), then IV (8 bytes, the RC2 block
		/// size), then ciphertext. Changing them makes existing stored values undecodable.
		/// </summary>
		private static int LONGUEUR_CLE = 16;
		private static int LONGUEUR_SCRAMBLE = 8;
		private static int LONGUEUR_TAILLE = 4;


		//*************************************************************//
		// Code()                                                      //
		// Description : Encode le paramètre s                         //
		// Paramètres : s : contient la chaîne à encoder               //
		//              byClé : renvoie la clé utilisée pour encoder   //
		//              byScramble : renvoie la chaîne utilisée pour   //
		//                           mélanger le codage                //
		// Renvoie : un tableau de byte contenant la chaîne encodée    //
		//********************************************************//
		public static byte[] Code(string s, ref byte[] byClé, ref byte[] byScramble)
		{
			// The result holds only the ciphertext; the caller must keep the key and IV returned
			// through the ref parameters.
			UTF8Encoding utf8 = new UTF8Encoding();
			RC2CryptoServiceProvider rc2CryptoServiceProvider = new RC2CryptoServiceProvider();
			byte[] byInputData = utf8.GetBytes(s);
			// Génération des clés et de la chaîne de scrambling
			byClé = new byte[LONGUEUR_CLE];
			byScramble = new byte[LONGUEUR_SCRAMBLE];
			// A fresh random key and IV are drawn on every call, so encoding the same string twice
			// gives different bytes.
			GénèreClés(ref byClé, ref byScramble);
			// Création de l'encodeur
			ICryptoTransform transform = rc2CryptoServiceProvider.CreateEncryptor(byClé, byScramble);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			// Ajout de la longueur du message codé au début du tableau
			byte[] bTaille = new byte[LONGUEUR_TAILLE];
			// The length is in characters, not UTF-8 bytes, to match the Substring in Décode. It
			// is written low byte first: length 300 gives 2C 01 00 00.
			bTaille[0] = (byte)(s.Length & 0xFF);
			bTaille[1] = (byte)((s.Length >> 8) & 0xFF);
			bTaille[2] = (byte)((s.Length >> 16) & 0xFF);
			bTaille[3] = (byte)((s.Length >> 24) & 0xFF);
			cryptoStream.Write(bTaille, 0, LONGUEUR_TAILLE);
			cryptoStream.Write(byInputData, 0, byInputData.Length);
			// Without this the final padded block is never written. With the default padding, 4
			// prefix bytes plus 5 data bytes give 16 bytes of ciphertext.
			cryptoStream.FlushFinalBlock();
			byte[] bByteTab = memoryStream.ToArray();
			return bByteTab;
		}

		//*************************************************************//
		// Décode()                                                    //
		// Description : Décode le paramètre byCode                    //
		// Paramètres : byCodé : contient la chaîne à décoder          //
		// Renvoie : la chaîne décodée                                 //
		//********************************************************//
		public static string Décode(byte[] byCodé)
		{
			UTF8Encoding utf8 = new UTF8Encoding();
			RC2CryptoServiceProvider rc2CryptoServiceProvider = new RC2CryptoServiceProvider();
			MemoryStream memoryStream = new MemoryStream(byCodé);
			// Extraction de la clé, de la chaîne de scrambling
			//  et du tableau codé
			byte[] byClé = new byte[LONGUEUR_CLE];
			byte[] byScramble = new byte[LONGUEUR_SCRAMBLE];
			// The input must follow the CryptePsw layout; fewer than 24 bytes gives a negative
			// size here and throws.
			byte[] byByteTab = new byte[byCodé.Length - (LONGUEUR_CLE + LONGUEUR_SCRAMBLE)];

			memoryStream.Read(byClé, 0, byClé.Length);
			memoryStream.Read(byScramble, 0, byScramble.Length);
			memoryStream.Read(byByteTab, 0, byByteTab.Length);
			ICryptoTransform transform = rc2CryptoServiceProvider.CreateDecryptor(byClé, byScramble);
			CryptoStream cryptoStream = new CryptoStream(new MemoryStream(byByteTab), transform, CryptoStreamMode.Read);
			byte[] byInputData = new byte[LONGUEUR_TAILLE];
			// Sized from the padded ciphertext, so it is larger than the plaintext. In the 16-byte
			// example it has 12 bytes for 5 real ones, and the extra bytes are dropped by the
			// Substring below.
			byte[] byOutput = new byte[byByteTab.Length - LONGUEUR_TAILLE];
			cryptoStream.Read(byInputData, 0, LONGUEUR_TAILLE);
			cryptoStream.Read(byOutput, 0, byOutput.Length);
			// Extraction de la longueur du message : 32 bits = 4 bytes
			int j = (Int32)((byInputData[0] | byInputData[1] << 8 | byInputData[2] << 16 | byInputData[3] << 24));
			string sMessage = utf8.GetString(byOutput).Substring(0, j);
			return sMessage;
		}

		//*************************************************************//
		// CryptePsw()                                                 //
		// Description : Crypte la chaîne de caractère                 //
		// Paramètres :                                                //
		// Renvoie : un boolean à vrai si tout se passe bien           //
		//********************************************************//
		public static bool CryptePsw(string sPsw, ref byte[] bPsw)
		{
			// Encodage du mot de passe
			try
			{
				// On any exception the method returns false and leaves bPsw unchanged, since bPsw
				// is only assigned after everything succeeds.
				byte[] byClé = null;
				byte[] byScramble = null;
				// Code le mot de passe, renvoie la clé et la chaîne
				// de scrambling
				byte[] bPasswd = Code(sPsw, ref byClé, ref byScramble);
				// Ecriture de la clé, de la chaîne de scrambling
				// et du tableau codé dans un seul tableau
				MemoryStream memoryStream = new MemoryStream();
				// This write order must match the read order in Décode: key, IV, ciphertext.
				memoryStream.Write(byClé, 0, byClé.Length);
				memoryStream.Write(byScramble, 0, byScramble.Length);
				memoryStream.Write(bPasswd, 0, bPasswd.Length);
				bPsw = memoryStream.ToArray();

				return true;
			}
			catch
			{
				return false;
			}
		}


		//*************************************************************//
		// GénèreClés()																								 //
		// Description : Génère aléatoirement la clé (16 bytes) et la  //
		//               chaîne de scrambling (8 bytes).               //
		//               Exemple : byClé= 255 102 58 199 90 123 98 121   //
		//                                140 104 37 139 37 145 145 12  //
		//               byScramble= 152 60 108 57 85 56 150 32					 //
		// Paramètres : byClé : un tableau qui contiendra la clé         //
		//              byScrambe : un tableau contenant la chaîne de    //
		//                          scrambling                           //
		//********************************************************//
		private static void GénèreClés(ref byte[] byClé, ref byte[] byScramble)
		{
			RC2CryptoServiceProvider rc2CryptoServiceProvider = new RC2CryptoServiceProvider();
			rc2CryptoServiceProvider.GenerateIV();
			byScramble = rc2CryptoServiceProvider.IV;
			rc2CryptoServiceProvider.GenerateKey();
			byClé = rc2CryptoServiceProvider.Key;
		}
	}
}
