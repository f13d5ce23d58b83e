using System;


namespace BELLATIA.Common.Helpers
{
    /// <summary>
    /// This module is used to hash passwords. (OBSOLET)
    /// </summary>
    public static class PasswordHash
    {
        /// <summary>
        /// Creates a hash for the password. This does not work well for URL's. Please don't try to encode this into the URL.
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        [Obsolete("Use BELLATIA.Common.Crypto instead.")]
        public static string CreateHash(string password)
        {
            // Each member only forwards to Crypto, so behaviour and hash format are whatever
            // Crypto defines.
            return Crypto.CreateHash(password);
        }

        /// <summary>
        /// Validates a password against a hash implementation. For IA 6.2, we only support one hashing algorithim technically.
        /// But by exposing this here, we permit crafting a hashing algorithim here without making changes to the caller.
        /// </summary>
        /// <param name="password"></param>
        /// <param name="correctHash"></param>
        /// <returns></returns>
        [Obsolete("Use BELLATIA.Common.Crypto instead.")]

        public static bool ValidatePassword(string password, string correctHash)
        {
            return Crypto.ValidatePassword(password, correctHash);
        }

        /// <summary>
        /// Creates a hash of the password based on a salt.
        /// </summary>
        /// <param name="password"></param>
        /// <param name="salt"></param>
        /// <returns></returns>
        [Obsolete("Use BELLATIA.Common.Crypto instead.")]

        private static string HashFromPwAndSalt(string password, string salt)
        {
            // Private and forwarding only, so no caller in this class reaches it.
            return Crypto.HashFromPwAndSalt(password, salt);
        }
    }
}
