/*
 * Supplies the database file location, its password and a time-stamped handshake token.
 */
using System;
using System.IO;

namespace Igloo.Core.Protection
{
    public class CredentialManager
    {
        public string DbLocation { get; set; }
        public string DbPassword { get; }
        public string HandshakeToken
        {
            get
            {
                // A new token is built on every read from local time to the second, so two reads a
                // second apart give different tokens.
                DateTime time = DateTime.Now;
                return Encryption.Encrypt($"AGSVALUE_{time.ToString("yyyy-MM-dd HH-mm-ss")}");
            }
        }

        public CredentialManager(string dirPath)
        {
            DbLocation = Path.Combine(dirPath, "igloo.igdb");
            DbPassword = "<DB_PASSWORD>";
        }
    }
}
