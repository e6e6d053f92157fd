using System;
using System.Security.Cryptography;
using System.Text;

namespace Bill_Record_v2
{
    // <summary>
    //      FileEncryption encrypts and decrypts the lines of the account files
    //      with Rijndael (CBC); the key is derived from the pass phrase and salt.
    //      The instance fields hold the settings that the program uses.
    // </summary>
    public class FileEncryption
    {
        public string passPhrase = "Bill Record Pa55phrase";
        public string saltValue = "Bi11Sa1tValue";
        public string hashAlgorithm = "SHA1";
        public int passwordIterations = 2;
        public string initVector = "@1B2c3D4e5F6g7H8";       // must be 16 bytes
        public int keySize = 256;

        public FileEncryption()
        {
        }

        // <summary>
        //      Encrypt returns the Base64 text of the encrypted line
        // </summary>
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            ICryptoTransform encryptor = makeCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateEncryptor();
            byte[] cipherTextBytes = encryptor.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length);
            return Convert.ToBase64String(cipherTextBytes);
        }

        // <summary>
        //      Decrypt gives back the line that Encrypt took;
        //      the end of a file (null) decrypts to "null"
        // </summary>
        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            if (cipherText == null)
            {
                return "null";
            }
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            ICryptoTransform decryptor = makeCipher(passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize).CreateDecryptor();
            byte[] plainTextBytes = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
            return Encoding.UTF8.GetString(plainTextBytes);
        }

        private static RijndaelManaged makeCipher(string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, Encoding.ASCII.GetBytes(saltValue), hashAlgorithm, passwordIterations);
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Key = password.GetBytes(keySize / 8);
            symmetricKey.IV = Encoding.ASCII.GetBytes(initVector);
            return symmetricKey;
        }
    }
}
