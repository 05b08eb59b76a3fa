/*
 * Encrypts and decrypts strings with Rijndael, using a 32-byte key and a 16-byte IV derived from
 * the password by PasswordDeriveBytes. Plaintext is handled as UTF-16 bytes and ciphertext as
 * Base64. Both methods derive the key and IV the same way, so the output of AESEncrypt256
 * round-trips through AESDecrypt256 with the same password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace pririNix
{
    public class AesUtil
    {
        public static string AESDecrypt256(string InputText, string key)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();

            byte[] encryptedData = Convert.FromBase64String(InputText);
            // The salt is the password's length written as decimal ASCII digits; a 12-character
            // password gives the bytes of "12".
            byte[] saltBytes = Encoding.ASCII.GetBytes(key.Length.ToString());

            PasswordDeriveBytes secretKey = new PasswordDeriveBytes(key, saltBytes);

            // The first GetBytes call yields the key and the second call continues the same stream
            // for the IV, so this order must match AESEncrypt256.
            ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));

            MemoryStream memoryStream = new MemoryStream(encryptedData);
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Padding is stripped on decryption, so the plaintext never exceeds the ciphertext
            // length.
            byte[] plainText = new byte[encryptedData.Length];

            int decryptedCount = cryptoStream.Read(plainText, 0, plainText.Length);

            memoryStream.Close();
            cryptoStream.Close();

            // Only the bytes actually produced are decoded, which drops the unused tail of the
            // buffer.
            return Encoding.Unicode.GetString(plainText, 0, decryptedCount);
        }

        public static string AESEncrypt256(string InputText, string key)
        {
            RijndaelManaged rijndaelManaged = new RijndaelManaged();

            byte[] plainText = Encoding.Unicode.GetBytes(InputText);
            byte[] saltBytes = Encoding.ASCII.GetBytes(key.Length.ToString());

            PasswordDeriveBytes secretKey = new PasswordDeriveBytes(key, saltBytes);

            ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));

            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            cryptoStream.Write(plainText, 0, plainText.Length);
            // This writes the final padded block; without it, ToArray would lack the last block
            // and decryption would fail.
            cryptoStream.FlushFinalBlock();

            byte[] cipherBytes = memoryStream.ToArray();

            memoryStream.Close();
            cryptoStream.Close();

            return Convert.ToBase64String(cipherBytes);
        }
    }
}
