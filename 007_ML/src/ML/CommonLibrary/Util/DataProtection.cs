namespace ML.CommonLibrary.Util
{
    /// <summary>
    /// The name the store and the tray call; the one implementation is the detector's
    /// Detection.Database.DataProtection, which this library compiles from 001's file. The store
    /// keeps empty values unencrypted (null paths, empty stream URLs) and decrypts what it reads,
    /// so an empty value decrypts to itself.
    /// </summary>
    public static class DataProtection
    {
        public static string Encrypt(this string text) => Detection.Database.DataProtection.Encrypt(text);

        public static string Decrypt(this string encryptedText) => string.IsNullOrEmpty(encryptedText) ? encryptedText : Detection.Database.DataProtection.Decrypt(encryptedText);
    }
}
