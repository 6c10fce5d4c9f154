/*
 * Encrypts a string to Base64 and back with Rijndael in CBC mode, using a key and IV fixed in the
 * code, so Decrypt only reverses output that Encrypt produced with the same constants.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Fenrinor.Infra
{
    public class UTEncrypt
    {
        public static string Encrypt(string plainText)
        {
            // The 32-byte key (keySize/8) comes from PasswordDeriveBytes over the passphrase and
            // the ASCII salt, using SHA1 with 2 iterations, and the ASCII IV string must encode to
            // the 16-byte block size. FlushFinalBlock writes the padded last block before the
            // memory stream is read, and the cipher bytes are then Base64 encoded.
            string passPhrase = @"PASSPHRASE_PLACEHOLDER"; String saltValue = @"SALT_PLACEHOLDER"; String hashAlgorithm = "SHA1"; int passwordIterations = 2; String initVector = @"IV_PLACEHOLDER16"; int keySize = 256; byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector); byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue); byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);  byte[] keyBytes = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations).GetBytes(keySize / 8);  var algorithm = new RijndaelManaged {Mode = CipherMode.CBC};  var symmetricKey = algorithm.CreateEncryptor(keyBytes, initVectorBytes); var memoryStream = new MemoryStream();  var cryptoStream = new CryptoStream(memoryStream, symmetricKey, CryptoStreamMode.Write);  cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);  cryptoStream.FlushFinalBlock();  byte[] cipherTextBytes = memoryStream.ToArray();  memoryStream.Close();  cryptoStream.Close();  return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string cipherText)
        {
            // Rebuilds the same key and IV, decodes the Base64 input (invalid text throws
            // FormatException) and reads into a buffer as long as the ciphertext, which is never
            // shorter than the plaintext; only the bytes actually read are decoded as UTF-8.
            string passPhrase = @"PASSPHRASE_PLACEHOLDER"; String saltValue = @"SALT_PLACEHOLDER"; String hashAlgorithm = "SHA1"; int passwordIterations = 2; String initVector = @"IV_PLACEHOLDER16"; int keySize = 256;  byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector); byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue); byte[] cipherTextBytes = Convert.FromBase64String(cipherText); byte[] keyBytes = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations).GetBytes(keySize / 8);  var rijndaelCipher = new RijndaelManaged { Mode = CipherMode.CBC }; var symmetricKey = rijndaelCipher.CreateDecryptor(keyBytes, initVectorBytes); var memoryStream = new MemoryStream(cipherTextBytes); var cryptoStream = new CryptoStream(memoryStream, symmetricKey, CryptoStreamMode.Read); byte[] plainTextBytes = new byte[cipherTextBytes.Length]; int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);  memoryStream.Close();  cryptoStream.Close();  return System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }
}
