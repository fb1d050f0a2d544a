/*
 * License check contract that takes a license string and returns a string result.
 */
namespace BelleVia.Service
{
    public interface ILicenseService
    {
        string ValidateKey(string license);
    }
}
