/*
 * Encrypts strings with AES in CBC mode and returns Base64, and reverses that. SolraLio stores an
 * encrypted copy of the init result in PlayerPrefs with Encrypt and reads it back in OfflineLogin
 * with Decrypt. Both methods use the same two static arrays, so text only decrypts with the key
 * and IV it was written with.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelbeTix
{
	public class AES
	{
		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private AES ()
		{
		}

		/// <summary>
		/// Holds 16 bytes, so the key is 128 bits; Init_Vector is the matching 16-byte IV.
		/// </summary>
		static byte[] Pass_Phrase = new byte[] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
		static byte[] Init_Vector = new byte[] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
		
		public static string Encrypt(string plainText) {
	        byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
	        RijndaelManaged aes = new RijndaelManaged();
	        aes.Mode = CipherMode.CBC;
	        ICryptoTransform encryptor = aes.CreateEncryptor (Pass_Phrase, Init_Vector);
	
	        MemoryStream memoryStream = new MemoryStream();
	        CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write);
	
	        cryptoStream.Write (plainBytes, 0, plainBytes.Length);
	        // Writes the padded last block, which would otherwise be missing from the array. For
	        // example, 5 plaintext bytes become one 16-byte block, which is 24 Base64 characters.
	        cryptoStream.FlushFinalBlock();
	
	        byte[] cipherBytes = memoryStream.ToArray();
	        memoryStream.Close();
	        cryptoStream.Close();
	
	        return Convert.ToBase64String (cipherBytes);
	    }
		
		public static string Decrypt(string cipherText) {
			try {
				byte[] cipherBytes = Convert.FromBase64String (cipherText);
				RijndaelManaged aes = new RijndaelManaged();
				aes.Mode = CipherMode.CBC;
				ICryptoTransform decryptor = aes.CreateDecryptor (Pass_Phrase, Init_Vector);
		
				MemoryStream memoryStream = new MemoryStream (cipherBytes);
				CryptoStream cryptoStream = new CryptoStream (memoryStream, decryptor, CryptoStreamMode.Read);
		
				// Padded ciphertext is never shorter than its plaintext, so this buffer is big
				// enough; decryptedCount gives the real length.
				byte[] plainBytes = new byte[cipherBytes.Length];
		
				int decryptedCount = cryptoStream.ReadAtLeast (plainBytes, plainBytes.Length, false);
		
				memoryStream.Close();
				cryptoStream.Close();
		
				return UTF8Encoding.UTF8.GetString (plainBytes, 0, decryptedCount);
			} catch (Exception) {
				Debug.LogWarning("Failed to decrypt");
				return null;
			}
	    }
		
	}
}
