/*
 * Process-wide state kept in static fields: the signed-in user's name and whether they are local,
 * environment, license key, laser-device flag, login path, file-based user name, password and
 * environment, and the chosen access points. Any code can read or replace these at any time;
 * nothing synchronizes access or checks values.
 */
using System;
using System.Collections.Generic;

namespace BelleVia
{
    class GlobalVar
    {
        /// <summary>
        /// Strings start as null and flags as false until some caller sets them.
        /// </summary>
        private static string nombreUsuario;
        private static bool isLocalUser;
        private static string environment;
        private static string licenseKey;
        private static bool laserDevice;
        private static string pathLogin;
        private static string fileUserName;
        private static string filePassword;
        private static string fileEnv;

        /// <summary>
        /// Starts as an empty list; the setter can swap it for any list or null.
        /// </summary>
        private static List<AccessPoint> accessPointSelection = new List<AccessPoint>();

        public static string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        public static string Environment
        {
            get { return environment; }
            set { environment = value; }
        }

        public static string NombreUsuario
        {
            get { return nombreUsuario; }
            set { nombreUsuario = value; }
        }

        public static bool IsLocalUser
        {
            get { return isLocalUser; }
            set { isLocalUser = value; }
        }

        public static List<AccessPoint> AccessPointSelection
        {
            // Hands out the stored list itself, so edits through it change the selection everyone
            // sees.
            get { return GlobalVar.accessPointSelection; }
            set { GlobalVar.accessPointSelection = value; }
        }

        public static bool LaserDevice
        {
            get { return GlobalVar.laserDevice; }
            set { GlobalVar.laserDevice = value; }
        }

        public static string PathLogin
        {
            get { return GlobalVar.pathLogin; }
            set { GlobalVar.pathLogin = value; }
        }

        public static string FilePassWord
        {
            get { return GlobalVar.filePassword; }
            set { GlobalVar.filePassword = value; }
        }

        public static string FileUserName
        {
            get { return GlobalVar.fileUserName; }
            set { GlobalVar.fileUserName = value; }
        }

        public static string FileEnv
        {
            get { return GlobalVar.fileEnv; }
            set { GlobalVar.fileEnv = value; }
        }
    }

}
