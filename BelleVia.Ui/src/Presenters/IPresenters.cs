/*
 * Two empty interfaces named for the license and login presenters.
 */
namespace BelleVia.Ui.Presenters
{
    public interface ILicensePresenter
    {
    }

    public interface ILoginPresenter
    {
    }
}
