/*
 * Encrypts and decrypts license strings with AES under a fixed Base64 key. The output is Base64
 * text whose first 16 bytes are the IV, followed by the ciphertext. EncryptLicense writes this
 * layout and DecryptLicense reads it back, so the two must agree on the IV length and the key.
 */
using System.Runtime.Versioning;
using Brasatra.RMS.Utilities.Extensions;

namespace Brasatra.RMS.App.Client.Tools.Support
{
    public static class NotificationCenterLicenseDecryptor
    {
        private const string _key = "<BASE64_LICENSE_AES_KEY>";

        [UnsupportedOSPlatform("browser")]
        public static string EncryptLicense(string license)
        {
            using var aes = System.Security.Cryptography.Aes.Create();
            aes.Key = Convert.FromBase64String(_key);
            // A fresh random IV on each call means the same license encrypts to different output
            // each time. The IV is stored unencrypted ahead of the ciphertext.
            aes.IV  = System.Security.Cryptography.RandomNumberGenerator.GetBytes(16);
            using var ms = new MemoryStream();
            ms.Write(aes.IV);
            var inBuffer = System.Text.Encoding.UTF8.GetBytes(license);
            using var cs = new System.Security.Cryptography.CryptoStream(ms, aes.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inBuffer);
            // FlushFinalBlock writes the padded last block into ms before ToArray reads it.
            // Without it the output would lack its final block.
            cs.FlushFinalBlock();
            return Convert.ToBase64String(ms.ToArray());
        }

        [UnsupportedOSPlatform("browser")]
        public static string DecryptLicense(string encryptedLicense)
        {
            try
            {
                using var ms = new MemoryStream(Convert.FromBase64String(encryptedLicense));
                // Takes the IV from the front of the stream to match the layout EncryptLicense
                // writes. The decryptor then reads only the bytes that follow.
                var ivBuffer = ms.ReadByteArray(16);
                using var aes = System.Security.Cryptography.Aes.Create();
                aes.Key = Convert.FromBase64String(_key);
                aes.IV = ivBuffer;
                using var cs = new System.Security.Cryptography.CryptoStream(ms, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read);
                using var outMs = new MemoryStream();
                cs.CopyTo(outMs);
                var outBuffer = outMs.ToArray();
                return System.Text.Encoding.UTF8.GetString(outBuffer);
            }
            catch
            {
                // Any failure, such as bad Base64 or a wrong key, returns null instead of
                // throwing.
                return null;
            }
        }
    }
}
