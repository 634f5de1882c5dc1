using System;
using System.Security.Cryptography;
using System.Text;

namespace PrinoVia.Helpers
{
	public class Encryption
	{
		// example: var decryptedString = EncryptOrDecrypt(encryptedString, "encryption key");
		public static string EncryptOrDecrypt(string pmText, string pmKey)
		{
			if (pmText == null) return null;
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < pmText.Length; i++)
			{
				char c = pmText[i];
				// The key repeats cyclically. With a 3-char key, text char 4 uses key char 1. An
				// empty pmKey makes the modulo throw DivideByZeroException, so pmKey must be
				// non-empty.
				UInt32 rtKeyCharPos = (uint)(i % pmKey.Length);
				UInt32 rtKeyChar = (uint)pmKey[(int)rtKeyCharPos];
				// Xor is symmetric, so Encrypt(Encrypt(x)) == x
				char encryptedChar = (char)(c ^ rtKeyChar);
				builder.Append(encryptedChar);
			}
			return builder.ToString();
		}

		// example: var encryptedString = EncryptString(dataToEncrypt, "password", "saltKey");
		public static string EncryptString(string pmDataToEncrypt, string pmPassword, string pmSalt)
		{
			// Encrypting and decrypting are the same XOR call with pmSalt as the key, so
			// EncryptString and DecryptString each undo the other when given the same pmSalt.
			return EncryptOrDecrypt(pmDataToEncrypt, pmSalt);
		}

		// example: var decryptedString = DecryptString(encryptedString, "password", "saltKey");
		public static string DecryptString(string pmDataToEncrypt, string pmPassword, string pmSalt)
		{
			return EncryptOrDecrypt(pmDataToEncrypt, pmSalt);
		}
	}
}
