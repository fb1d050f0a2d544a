/*
 * Declares a concrete subclass of MD5 with a parameterless constructor and no added behavior.
 */
namespace ObveTec.Crypto
{
  public class MD5CryptoServiceProvider : MD5
  {
    public MD5CryptoServiceProvider()
    {
    }
  }
}
