using System;
using System.Security.Cryptography;

namespace BELLATIA.Common
{
    /// <summary>
    /// Salted password hashes (PBKDF2). CreateHash returns the salt and the hash in one string,
    /// "salt:hash", both in Base64, which ValidatePassword takes back.
    /// </summary>
    public static class Crypto
    {
        private const int SaltBytes = 24;
        private const int HashBytes = 24;
        private const int Iterations = 10000;

        public static string CreateHash(string password)
        {
            var salt = new byte[SaltBytes];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            var saltText = Convert.ToBase64String(salt);
            return saltText + ":" + HashFromPwAndSalt(password, saltText);
        }

        /// <summary>
        /// A hash that is not "salt:hash" with a Base64 salt never validates.
        /// </summary>
        public static bool ValidatePassword(string password, string correctHash)
        {
            var parts = (correctHash ?? string.Empty).Split(':');
            if (parts.Length != 2)
            {
                return false;
            }
            try
            {
                return HashFromPwAndSalt(password, parts[0]) == parts[1];
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The Base64 hash of the password with the Base64 salt.
        /// </summary>
        public static string HashFromPwAndSalt(string password, string salt)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, Convert.FromBase64String(salt), Iterations))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(HashBytes));
            }
        }
    }
}
