/*
 * Stores PlayerPrefs values as encrypted text. Each setter turns the value into a string, encrypts
 * it with Rijndael, Base64-encodes it and saves it with PlayerPrefs.SetString. Each getter reads
 * that string back, decrypts it and parses it where needed. Ints and floats are saved as strings
 * too, so they can only be read back through these getters and not through PlayerPrefs.GetInt or
 * GetFloat.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System;
using System.Text;


namespace UnityEncryptionMethodes {
    public class EncryptionMethodes {
        /// <summary>
        /// EncryptString and DecryptString both read this key and IV, so a stored value decrypts
        /// only with the same pair it was written with.
        /// </summary>
        static byte[] cryptoKey = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA=="); //16 bytes = 128 bit key
        static byte[] cryptoIV = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");  //16 bytes = 128 bit, not larger.

            public static string EncryptString(string plainText) {
                //instantiate encryption algorithm with key and IV
                var rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Key = cryptoKey;
                rijndaelManaged.IV = cryptoIV;

                //write the following to a memory stream using a crypto stream
                MemoryStream ms = new MemoryStream();
                ICryptoTransform transform = rijndaelManaged.CreateEncryptor();
                CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
                var plainBytes = UTF8Encoding.UTF8.GetBytes(plainText);
                cs.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock pads and writes the last block, and without it the stream would
                // miss data. RijndaelManaged defaults to 16-byte blocks with PKCS7 padding, so the
                // two-byte text "42" becomes 16 bytes, which is 24 Base64 characters.
                cs.FlushFinalBlock();

                //read encrypted content out of MemoryStream
                byte[] outBuffer = ms.ToArray();
                ms.Close();
                cs.Close();

                //Convert encrypted data into a base64-encoded string
                string encryptedString = Convert.ToBase64String(outBuffer, 0, outBuffer.Length);

                //Return encrypted string
                return encryptedString;
            }

            public static string DecryptString(string cipherText) {
                //algorithm with key and IV
                var rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Key = cryptoKey;
                rijndaelManaged.IV = cryptoIV;

                //write the following to a memory stream using a crypto stream
                MemoryStream ms = new MemoryStream();
                ICryptoTransform transform = rijndaelManaged.CreateDecryptor();

                CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
                string result;
                try {
                    // Non-Base64 input throws at this point. The finally block still closes both
                    // streams, and the exception reaches the caller.
                    byte[] plainBytes = Convert.FromBase64String(cipherText);
                    cs.Write(plainBytes, 0, plainBytes.Length);
                    cs.FlushFinalBlock();

                    //Read decrypted content out of MemoryStream
                    byte[] outBuffer = ms.ToArray();
                    result = UTF8Encoding.UTF8.GetString(outBuffer, 0, outBuffer.Length);
                }
                finally {
                    //close
                    ms.Close();
                    cs.Close();
                }
                return result;
            }
    }

    public class SecurePlayerPrefs {

    public static float GetFloat(string key) {
        string outFloatValue = PlayerPrefs.GetString(key);
        // PlayerPrefs.GetString returns an empty string for a missing key, which maps to 0 without
        // decrypting. Any other text is decrypted and passed to float.Parse, which throws if it is
        // not a number.
        return outFloatValue == "" ? 0 : float.Parse(EncryptionMethodes.DecryptString(outFloatValue));
    }

    public static int GetInt(string key) {
        string outIntValue = PlayerPrefs.GetString(key);
        return outIntValue == "" ? 0 : int.Parse(EncryptionMethodes.DecryptString(outIntValue));
    }

    public static string GetString(string key) {
        // Unlike GetFloat and GetInt, this passes the stored text straight to DecryptString
        // without checking for an empty string.
        return EncryptionMethodes.DecryptString(PlayerPrefs.GetString(key));

    }

    public static void SetFloat(string key, float value) {
        // value.ToString() and the float.Parse in GetFloat both use the current culture. A value
        // stored as "1,5" reads back as 1.5 only under a culture that uses a comma as the decimal
        // separator.
        PlayerPrefs.SetString(key, EncryptionMethodes.EncryptString(value.ToString()));
    }

    public static void SetString(string key, string value) {
        PlayerPrefs.SetString(key, EncryptionMethodes.EncryptString(value));
    }

    public static void SetInt(string key, int value) {
        // A stored 0 is saved as non-empty encrypted text, so GetInt decrypts it rather than
        // taking the empty-string path.
        PlayerPrefs.SetString(key, EncryptionMethodes.EncryptString(value.ToString()));
    }

}
}
