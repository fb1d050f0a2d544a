namespace ObveTec.Crypto
{
    /// <summary>
    /// MD5 hash (RFC 1321); the platform's implementation computes it.
    /// </summary>
    public abstract class MD5
    {
        public static MD5 Create()
        {
            return new MD5CryptoServiceProvider();
        }

        public byte[] ComputeHash(byte[] buffer)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return md5.ComputeHash(buffer);
            }
        }
    }
}
