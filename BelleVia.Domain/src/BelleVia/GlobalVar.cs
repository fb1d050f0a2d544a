/*
 * Holds process-wide state in static fields behind plain get/set properties: a license key, the
 * login user name, flags for a local user and a laser device, and the list of selected access
 * points. Every reader sees whatever value was last set, since nothing here copies or checks it.
 * LicenseKey and NombreUsuario start null and IsLocalUser and LaserDevice start false until
 * assigned.
 */
namespace BelleVia
{
    public static class GlobalVar
    {
        /// <summary>
        /// Licencia de uso de sistema
        /// </summary>
        private static string licenseKey;

        public static string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        /// <summary>
        /// Nombre de usuario para Login
        /// </summary>
        private static string username;

        public static string NombreUsuario
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// Comprueba si es usuario del sistema
        /// </summary>
        private static bool _isLocalUser;

        public static bool IsLocalUser
        {
            get { return _isLocalUser; }
            set { _isLocalUser = value; }
        }

        private static System.Collections.Generic.List<Domain.ViewModels.AccessPointViewModel> selectedAccessPoints;

        public static System.Collections.Generic.List<Domain.ViewModels.AccessPointViewModel> SelectedAccessPoints
        {
            get { return selectedAccessPoints; }
            set { selectedAccessPoints = value; }
        }

        /// <summary>
        /// Comprueba si es dispositivo Laser
        /// </summary>
        private static bool _laserDevice = false;

        public static bool LaserDevice
        {
            get { return _laserDevice; }
            set { _laserDevice = value; }
        }

        /// <summary>
        /// Runs before any member is first used, so SelectedAccessPoints starts as an empty list
        /// rather than null; a later set can still replace it with another list or with null.
        /// </summary>
        static GlobalVar()
        {
            SelectedAccessPoints = new System.Collections.Generic.List<Domain.ViewModels.AccessPointViewModel>();
        }
    }
}
