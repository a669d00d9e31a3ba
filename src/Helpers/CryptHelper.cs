/*
 * Encrypt turns a string into Base64 AES ciphertext using one lazily built static provider.
 * Decrypt turns that Base64 ciphertext back into the original string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class CryptHelper
    {
        private const string AES_KEY = "AES_KEY_16_BYTES"; //AES Key
        private const string AES_IV = "AES_IV__16_BYTES"; //AES初期化ベクトル
        private const uint KEY_LENGTH = 32u; //Keyのバイト数

        private static AesCryptoServiceProvider AesProvider;

        public static void Initialize(bool ignore = false)
        {
            // Runs the setup only once. Later calls return early unless ignore is true, which
            // rebuilds the provider from scratch.
            if (AesProvider != null && !ignore)
                return;

            AesProvider = new AesCryptoServiceProvider();
            AesProvider.BlockSize = 128;
            AesProvider.KeySize = 128;
            // Key and IV come from the UTF-8 bytes of the constants and must be 16 bytes each to
            // fit the 128-bit sizes set above; other lengths make these setters throw.
            AesProvider.IV = Encoding.UTF8.GetBytes(AES_IV);
            AesProvider.Key = Encoding.UTF8.GetBytes(AES_KEY) ;
            AesProvider.Mode = CipherMode.CBC;
            AesProvider.Padding = PaddingMode.PKCS7;
        }

        /// <summary>
        /// 暗号化処理
        /// </summary>
        /// <param name="message">一時的にAuthKeyに暗号化して格納するため、受け取るのは平文</param>
        public static string Encrypt(string message)
        {
            if (string.IsNullOrEmpty(message))
                return message;

            Initialize();
            // Text is taken as UTF-16 bytes. Example: a 3-character string is 6 bytes, which PKCS7
            // pads to one 16-byte block, giving 24 Base64 characters.
            byte[] dataBytes = Encoding.Unicode.GetBytes(message);

            using (var encTransform = AesProvider.CreateEncryptor())
            {
                //final...FinalBlock... 分割しない場合はこちら
                return Convert.ToBase64String(encTransform.TransformFinalBlock(dataBytes, 0, dataBytes.Length));
            }
        }

        /// <summary>
        /// 復号化処理
        /// </summary>
        /// <param name="encrypted">AuthKeyに含まれる暗号化文字列</param>
        public static string Decrypt(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
                return encrypted;

            Initialize();
            // Null or empty input was returned above; any other input must be valid Base64, or
            // FromBase64String throws FormatException.
            byte[] encodeBytes = Convert.FromBase64String(encrypted);

            using (var decTransform = AesProvider.CreateDecryptor())
            {
                return Encoding.Unicode.GetString(decTransform.TransformFinalBlock(encodeBytes, 0, encodeBytes.Length));
            }
        }
    }
}
