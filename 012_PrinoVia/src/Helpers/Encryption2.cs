using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Security;

namespace PrinoVia.Helpers
{
    /// <summary>
    /// Encryption class with new features to support key base encrytion decryption
    /// </summary>
    public class Encryption2 : System.IDisposable

    {
        #region privat props
        private string _SaltPassword;
        private string _SaltKey;
        /// <summary>
        /// Cached cipher used only by EncryptString64 and DecryptString64. It is built lazily from
        /// the salts current at first use. Changing SaltPassword or SaltKey afterwards has no
        /// effect on it until DestroyAes or Dispose.
        /// </summary>
        private AesManaged aes;
        #endregion


        #region Public methods
        /// <summary>
        /// Destroys the aes material
        /// </summary>
        public void DestroyAes()
        {
            if (aes != null)
            {
                // Clear wipes the key and IV. Setting the field to null lets CreateAes build a
                // fresh instance on the next call.
                aes.Clear();
            }
            aes = null;
        }
        #endregion


        #region Private methods
        /// <summary>
        /// Creates the aes material
        /// </summary>
        private void CreateAes()
        {
            if (aes == null)
            {
                // The UTF-8 bytes of _SaltKey are the derivation salt, and Rfc2898DeriveBytes
                // rejects salts shorter than 8 bytes.
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(_SaltPassword, System.Text.Encoding.UTF8.GetBytes(_SaltKey));
                aes = new AesManaged();
                // Key and IV come from one derived byte stream in this order: 32 key bytes for the
                // default 256-bit size, then 16 IV bytes. Swapping the two lines changes both
                // values, and existing EncryptString64 output would no longer decrypt.
                aes.Key = key.GetBytes(aes.KeySize / 8);
                aes.IV = key.GetBytes(aes.BlockSize / 8);
            }
        }
        #endregion


        #region ctor
        /// <summary>
        /// Constructor 
        /// </summary>
        public Encryption2()
        {
            // Every instance built with this constructor derives the same key and IV, so their
            // EncryptString64 outputs are interchangeable.
            _SaltPassword = "SALT_PASSWORD_PLACEHOLDER";
            _SaltKey = "SALT_KEY_PLACEHOLDER";

        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="sp">Salt Password</param>
        /// <param name="sk">Salt Key</param>
        public Encryption2(string sp, string sk)
        {

            // No checks here. A null or short sk only fails later, at key derivation.
            _SaltKey = sk;
            _SaltPassword = sp;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Speichert/Liest den Password SALT. Spalt muss vor Benutzung gesetzt sein
        /// </summary>
        public string SaltPassword
        {
            get { return _SaltPassword; }
            // GetSaltedHash reads this on every call, so changing it changes every hash produced
            // afterwards.
            set { _SaltPassword = value; }
        }

        /// <summary>
        /// Speichert/Liest den Key SALT. Spalt muss vor Benutzung gesetzt sein
        /// </summary>
        public string SaltKey
        {
            get { return _SaltKey; }
            set { _SaltKey = value; }
        }
        #endregion


        #region Public Encrypt and Decrypt
        /// <summary>
        /// Encrypts text and returns the IV length, the IV and the cipher as byte array
        /// </summary>
        /// <param name="plainText">Data to Encrypt</param>
        /// <param name="sPassword">Encryption Password</param>
        /// <returns></returns>
        public byte[] EncryptText(string plainText, string sPassword)
        {
            // check arguments
            if (plainText == null || plainText.Length <= 0)
                return null;
            // Empty text or password yields null, the same result as a failed encryption.
            if (sPassword == null || sPassword.Length <= 0)
                return null;

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                try
                {
                    using (AesManaged aesAlg = new AesManaged())
                    {
                        // Generate a key from the password
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sPassword, System.Text.Encoding.UTF8.GetBytes(_SaltKey));
                        // Only the key is derived from the password; the IV is generated fresh by
                        // AesManaged. DecryptText must also take exactly 16 bytes, giving a
                        // 128-bit key, or nothing decrypts.
                        aesAlg.Key = key.GetBytes(16);

                        // prepend the IV
                        msEncrypt.Write(BitConverter.GetBytes(aesAlg.IV.Length), 0, 4);
                        // Output layout is a 4-byte IV length in machine byte order, then the IV,
                        // then the ciphertext. With a 16-byte IV the header is 20 bytes.
                        msEncrypt.Write(aesAlg.IV, 0, aesAlg.IV.Length);

                        // Create a encrypted stream to perform the stream transform
                        using (CryptoStream csEncrypt = new CryptoStream((Stream)msEncrypt,
                            aesAlg.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
                        {

                            // Convert the passed string to a byte array
                            StreamWriter swEncrypt = new StreamWriter(csEncrypt, Encoding.Unicode);
                            // The text is encoded as UTF-16, and DecryptText reads it back with
                            // the same encoding. For example, "abc" becomes 6 bytes.
                            byte[] toEncrypt = Encoding.Unicode.GetBytes(plainText);
                            csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
                            // Writes the padded last block, so the ciphertext length is a multiple
                            // of 16. The 6 bytes of "abc" become 16, making 36 bytes in total.
                            csEncrypt.FlushFinalBlock();
                        }

                        // Return the encrypted byte array
                        return msEncrypt.ToArray();
                    }
                }
                catch
                {
                    // Any exception gives null. Callers cannot tell it apart from the empty-input
                    // case.
                    return null;
                }
            }

        }


        /// <summary>
        /// Decrypt Text
        /// </summary>
        /// <param name="cipherText">Encrypted Text to decrypt</param>
        /// <param name="sPassword">Password for decryption</param>
        /// <returns>decrypted text</returns>
        public string DecryptText(byte[] cipherText, string sPassword)
        {

            // Check arguments
            if (cipherText == null || cipherText.Length == 0)
            {
                // DecryptText returns "" rather than null for empty input, bad layout, a wrong
                // password or any exception.
                return "";
            }

            if (sPassword == null || sPassword.Length <= 0)
            {
                return "";
            }

            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                try
                {
                    using (AesManaged aesAlg = new AesManaged())
                    {
                        // Generate the key from the shared secret and the salt
                        Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sPassword, System.Text.Encoding.UTF8.GetBytes(_SaltKey));
                        aesAlg.Key = key.GetBytes(16);

                        // Get the initialization vector from the encrypted stream
                        byte[] bytesIV = new byte[4];
                        // Reads the 4-byte IV length that EncryptText wrote first.
                        if (msDecrypt.Read(bytesIV, 0, bytesIV.Length) != bytesIV.Length)
                            return "";
                        // The length comes straight from the data. A negative value throws, and
                        // the catch turns that into "".
                        byte[] vector = new byte[BitConverter.ToInt32(bytesIV, 0)];
                        if (msDecrypt.Read(vector, 0, vector.Length) != vector.Length)
                            return "";

                        // AES accepts only a 16-byte IV. Any other length throws here and also
                        // ends as "".
                        aesAlg.IV = vector;

                        // Create the streams used for decryption.
                        using (CryptoStream csDecrypt = new CryptoStream((Stream)msDecrypt,
                            aesAlg.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt, Encoding.Unicode))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            string strFormat = srDecrypt.ReadToEnd();
                            if (srDecrypt != null)
                                srDecrypt.Close();

                            srDecrypt.Dispose();
                            if (csDecrypt != null)
                                csDecrypt.Close();
                            csDecrypt.Dispose();

                            // Return the decrypted bytes from the decrypting stream.
                            return strFormat;

                        }
                    }
                }
                catch
                {
                    // A wrong password or salt usually surfaces as a padding
                    // CryptographicException during ReadToEnd and lands here.
                    return "";
                }
            }
        }
        #endregion

        #region another Encyryption
        /// <summary>
        /// Independent of the instance fields. Key and IV are both derived from password and salt
        /// with 10000 iterations, so the same input always gives the same Base64 output. Nothing is
        /// stored with the ciphertext, and DecryptString2 must re-derive with identical arguments.
        /// </summary>
        public string EncryptString2(string dataToEncrypt, string password, string salt)
        {
            if (string.IsNullOrEmpty(dataToEncrypt))
                return "";
            AesManaged aes = null;
            MemoryStream ms = null;
            CryptoStream cs = null;
            try
            {
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 10000);
                aes = new AesManaged();
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
                ms = new MemoryStream();
                cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
                byte[] msBytes = Encoding.UTF8.GetBytes(dataToEncrypt);
                cs.Write(msBytes, 0, msBytes.Length);
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch (System.Exception)
            {
                return "";
            }
            finally
            {
                if (cs != null) cs.Close();
                if (ms != null) ms.Close();
                if (aes != null) aes.Clear();
            }
        }

        public string DecryptString2(string dataToDecrypt, string password, string salt)
        {
            if (string.IsNullOrEmpty(dataToDecrypt))
                return "";
            // Strings shorter than 4 characters are returned unchanged, as is anything that fails
            // to decrypt. A caller therefore cannot tell decrypted text from passed-through input.
            if (dataToDecrypt.Length < 4)
            {
                return dataToDecrypt;
            }

            AesManaged aes = null;
            MemoryStream ms = null;
            try
            {
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 10000);
                aes = new AesManaged();
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
                ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                byte[] toEncrypt = Convert.FromBase64String(dataToDecrypt);
                cs.Write(toEncrypt, 0, toEncrypt.Length);
                cs.FlushFinalBlock();
                byte[] plainBytesFile = ms.ToArray();
                if (cs != null) cs.Dispose();
                return Encoding.UTF8.GetString(plainBytesFile, 0, plainBytesFile.Length);
            }
            catch (System.Exception)
            {
                return dataToDecrypt;
            }
            finally
            {
                if (ms != null) ms.Dispose();
                if (aes != null) aes.Clear();
            }
        }

        public byte[] EncryptBytes(byte[] byteData, string sPassword)
        {
            // The bytes travel as a Base64 string, which EncryptText then encodes as UTF-16. A
            // null byteData throws ArgumentNullException before any check.
            string sData = BytesToBase64(byteData);
            return EncryptText(sData, sPassword);
        }


        /// <summary>
        /// entschlüsselt Daten
        /// </summary>
        /// <param name="cipherData">zu entschüsselnde Daten</param>
        /// <param name="sPassword">Verschlüsselungspasswort</param>
        /// <returns>byte-array mit unverschlüsselten Daten</returns>
        public byte[] DecryptBytes(byte[] cipherData, string sPassword)
        {
            string sData = DecryptText(cipherData, sPassword);
            // On failure DecryptText returns "", and Convert.FromBase64String("") gives an empty
            // array, so failures come back as an empty array, not null.
            return Base64ToBytes(sData);
        }


        /// <summary>
        /// packt byte-Array als String
        /// </summary>
        /// <param name="byteData">byte-Array</param>
        /// <returns></returns>
        public string BytesToText(byte[] byteData)
        {
            if (byteData != null)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                return encoding.GetString(byteData, 0, byteData.Length);
            }
            else return "";
        }


        /// <summary>
        /// packt String in byte-Array
        /// </summary>
        /// <param name="sText">Text</param>
        /// <returns>byte-Array</returns>
        public byte[] TextToBytes(string sText)
        {
            // A null sText throws NullReferenceException. An empty one gives null rather than an
            // empty array.
            if (sText.Length != 0)
            {
                UTF8Encoding encoding = new UTF8Encoding();
                return encoding.GetBytes(sText);
            }
            else return null;
        }


        /// <summary>
        /// konvertiert byte-Array nach Base64
        /// kann als Sonderzeichen '+', '/' und '=' enthalten
        /// </summary>
        /// <param name="byteData">byte-Array</param>
        /// <returns>Base64-String</returns>
        public string BytesToBase64(byte[] byteData)
        {
            return Convert.ToBase64String(byteData);
        }


        /// <summary>
        /// konvertiert String mit Base64-Verschlüsselung nach byte-Array
        /// </summary>
        /// <param name="sText_Base64">Base64-String</param>
        /// <returns>byte-Array</returns>
        public byte[] Base64ToBytes(string sText_Base64)
        {
            return Convert.FromBase64String(sText_Base64);
        }


        /// <summary>
        /// konvertiert String nach Base64
        /// kann als Sonderzeichen '+', '/' und '=' enthalten
        /// </summary>
        /// <param name="sText">Text-String</param>
        /// <returns>Base64-String</returns>
        public string TextToBase64(string sText)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return Convert.ToBase64String(encoding.GetBytes(sText));
        }


        /// <summary>
        /// konvertiert String mit Base64-Verschlüsselung nach String
        /// </summary>
        /// <param name="sText_Base64">Base64-String</param>
        /// <returns>Text-String</returns>
        public string Base64ToText(string sText_Base64)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteData = Convert.FromBase64String(sText_Base64);
            return encoding.GetString(byteData, 0, byteData.Length);
        }
        #endregion



        #region Hash and helper methods
        /// <summary>
        /// Vergleicht Klartextpasswort mit Hash plus Salt
        /// </summary>
        /// <param name="sPassword">Klartext-Passwort</param>
        /// <param name="sSaltedHashRef">Hashwert des Passworts zusammen mit Salt</param>
        /// <returns></returns>
        public bool VerifyHash(string sPassword, string sSaltedHashRef)
        {
            // Ordinal, case-sensitive comparison of the Base64 hash strings.
            return GetSaltedHash(sPassword).Equals(sSaltedHashRef);
        }

        /// <summary>
        /// erzeugt Hash des Passworts plus Salt
        /// </summary>
        /// <param name="sPassword">Klartext-Passwort</param>
        /// <returns>Hashwert des Passworts mit Salt</returns>
        public string GetSaltedHash(string sPassword)
        {
            // The salt is appended after the password. Changing the order or SaltPassword makes
            // every stored hash stop matching.
            return GetHash(sPassword + _SaltPassword);
        }


        /// <summary>
        /// generiert einen Hash aus einem Klartext
        /// (derzeit SHA256)
        /// </summary>
        /// <param name="sPassword">Klartext-Passwort</param>
        /// <returns>Hashwert des Passworts</returns>
        public string GetHash(string sPassword)
        {
            byte[] byteData = Encoding.UTF8.GetBytes(sPassword);
            SHA256Managed sha = new SHA256Managed();
            byte[] hashData = sha.ComputeHash(byteData);
            sha.Clear();
            // A 32-byte SHA-256 hash becomes a 44-character Base64 string.
            return Convert.ToBase64String(hashData);
        }


        /// <summary>
        /// generiert ein neues GUID (ähnlich UUID in Javascript)
        /// </summary>
        /// <returns>GUID</returns>
        public string NewGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Erstellt einen String aus 1-9, a-z, A-Z (ohne o/O) mit angegebener Länge.
        /// </summary>
        /// <param name="iLength"></param>
        /// <returns></returns>
        public string NewRandomString(int iLength)
        {
            // Create a random string for password salts.
            char[] chars = "abcdefghijklmnpqrstuvwxyzABCDEFGHIJKLMNPQRSTUVWXYZ123456789".ToCharArray();
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            Byte[] randomNumber = new Byte[iLength];
            random.GetBytes(randomNumber);
            StringBuilder saltString = new StringBuilder();
            foreach (byte rnByte in randomNumber)
            {
                // The byte values 0–255 map onto 59 characters. Indices 0–19 receive five byte
                // values each and the rest four. A negative iLength throws; 0 gives "".
                saltString.Append(chars[rnByte % chars.Length]);
            }
            return saltString.ToString();
        }
        #endregion

        #region Connector Encryptionen
        /// <summary>
        /// Fixed password shared by EncryptStringx and DecryptStringx. Output from one instance
        /// decrypts on any other only while both use the same _SaltKey.
        /// </summary>
        private string pw = "CONNECTOR_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// decrypts base64 encoded decrypted string from cipher
        /// </summary>
        /// <param name="text64"></param>
        /// <returns></returns>
        public string DecryptStringx(string text64)
        {
            if (string.IsNullOrEmpty(text64))
                return null;
            // Invalid Base64 throws FormatException here, unlike decryption failures, which come
            // back as "".
            byte[] cipherBytes = Base64ToBytes(text64);

            string t = DecryptText(cipherBytes, pw);
            return t;
        }

        /// <summary>
        /// encrypts string, returns base64 encoded encrypted string as cipher 
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string EncryptStringx(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            byte[] cipher = EncryptText(text, pw);
            // If EncryptText returned null after an internal exception, BytesToBase64 throws
            // ArgumentNullException.
            string t = BytesToBase64(cipher);
            return t;
        }

        public string EncryptString64(string dataToEncrypt)
        {
            if (string.IsNullOrEmpty(dataToEncrypt))
                return "";

            if (aes == null)
            {
                // The first call fixes the key and IV from the salts current at that moment.
                CreateAes();
            }
            MemoryStream ms = null;
            CryptoStream cs = null;
            try
            {
                ms = new MemoryStream();
                // The IV is fixed, so equal inputs give equal outputs. There is no catch, so
                // errors propagate to the caller, unlike EncryptString2.
                cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write);
                byte[] msBytes = Encoding.UTF8.GetBytes(dataToEncrypt);
                cs.Write(msBytes, 0, msBytes.Length);
                cs.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            finally
            {
                // Don't dispose the AesManaged object because it could be reused
                if (cs != null)
                    cs.Close();
                if (ms != null)
                    ms.Close();
            }
        }

        public string DecryptString64(string dataToDecrypt)
        {
            if (string.IsNullOrEmpty(dataToDecrypt))
                return "";
            if (aes == null)
            {
                CreateAes();
            }
            MemoryStream ms = null;
            CryptoStream cs = null;
            try
            {
                ms = new MemoryStream();
                // Bad Base64 or a wrong key throws FormatException or CryptographicException
                // rather than returning "" or the input.
                cs = new CryptoStream(ms, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
                byte[] toEncrypt = Convert.FromBase64String(dataToDecrypt);
                cs.Write(toEncrypt, 0, toEncrypt.Length);
                cs.FlushFinalBlock();
                byte[] plainBytesFile = ms.ToArray();
                return Encoding.UTF8.GetString(plainBytesFile, 0, plainBytesFile.Length);
            }
            finally
            {
                // Don't dispose the AesManaged object because it could be reused
                if (cs != null)
                    cs.Close();
                if (ms != null)
                    ms.Close();
            }
        }
        #endregion

        public void Dispose()
        {
            // After Dispose, a later EncryptString64 or DecryptString64 call rebuilds aes, because
            // CreateAes only checks for null.
            DestroyAes();
        }
    }
}
