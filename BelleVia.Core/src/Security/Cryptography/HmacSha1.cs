namespace BelleVia.Security.Cryptography
{
    /// <summary>
    /// HMAC-SHA1 (RFC 2104) of a message with the given key, as the server checks it.
    /// </summary>
    public class HmacSha1
    {
        private readonly byte[] _key;

        public HmacSha1(byte[] key)
        {
            _key = key;
        }

        public byte[] ComputeHash(byte[] message)
        {
            using (var hmac = new System.Security.Cryptography.HMACSHA1(_key))
            {
                return hmac.ComputeHash(message);
            }
        }
    }
}
