// Stand-in for the maker's Encryption library (Encryption.Keys.Key), which can't be had here.
// A cipher of its own: AES-256-CBC with a key derived from the size argument and a random IV
// written before the cipher text, all as Base64. It is not the maker's algorithm, so text that
// the real library encrypted does not decrypt here.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encryption.Keys
{
    public class Key
    {
        public string Encryption(int size, string data)
        {
            using (Aes aes = NewAes(size))
            using (ICryptoTransform enc = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(data);
                byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }

        /// <summary>
        /// Throws (FormatException or CryptographicException) on text that Encryption did not make
        /// with the same size.
        /// </summary>
        public string Decryption(int size, string data)
        {
            byte[] all = Convert.FromBase64String(data);
            using (Aes aes = NewAes(size))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (all.Length <= iv.Length) throw new CryptographicException("Data too short.");
                Array.Copy(all, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes NewAes(int size)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("DockKey/" + size));
            }
            return aes;
        }
    }
}
