/*
 * Static helpers: reformatting a fixed-layout timestamp for display, parsing enum names, hashing
 * ASCII text into Base64 or hex, and finding the running assembly's folder, which is cached after
 * the first read.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Data.SqlServerCe;
using ObveTec.Crypto;

namespace BelleVia
{
    public class Utils
    {
        private static string applicationPath;
        /// <summary>
        /// Reads fixed positions, so "YYYY-MM-DD hh:mm" becomes "DD/MM/YYYY - hh:mm"; separators
        /// are not checked, and input under 16 characters throws ArgumentOutOfRangeException.
        /// </summary>
        public static string getFormattedDatetime(string campo)
        {
            StringBuilder sb = new StringBuilder(campo.Substring(8, 2));
            sb.Append("/");
            sb.Append(campo.Substring(5, 2));
            sb.Append("/");
            sb.Append(campo.Substring(0, 4));
            sb.Append(" - ");
            sb.Append(campo.Substring(11, 2));
            sb.Append(":");
            sb.Append(campo.Substring(14, 2));
            return sb.ToString();
        }

        public static string getFormattedDatetimeOrDefault(string campo)
        {
            // Same layout as getFormattedDatetime; an empty or short value gives "-".
            return campo != null && campo.Length >= 16 ? getFormattedDatetime(campo) : "-";
        }

        /// <summary>
        /// Case-sensitive; an unknown name, or a T that is not an enum, throws ArgumentException.
        /// </summary>
        public static T StringToEnum<T>(string name)
        {
            return (T)Enum.Parse(typeof(T), name, false);
        }

        /// <summary>
        /// Non-ASCII characters become '?' before hashing; the digest comes back as Base64.
        /// </summary>
        public string MD5String(string s)
        {
            ObveTec.Crypto.MD5 MD5 = ObveTec.Crypto.MD5.Create();
            byte[] byteHash;
            ASCIIEncoding AE = new ASCIIEncoding();
            byte[] byteArray = AE.GetBytes(s);
            byteHash = MD5.ComputeHash(byteArray);

            return Convert.ToBase64String(byteHash);
        }

        /// <summary>
        /// Same ASCII bytes and hash as MD5String, returned as lowercase hex: a byte of 10 gives
        /// "0a".
        /// </summary>
        public static string GetMD5(string stringToHash) 
        { 
            ObveTec.Crypto.MD5 md5 = ObveTec.Crypto.MD5.Create(); 
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(stringToHash); 
            byte[] md5data = md5.ComputeHash(bytes);
            string md5Hex = string.Empty;
            foreach (byte singleByte in md5data)
            {
                md5Hex += singleByte.ToString("x2");
            }
            return md5Hex;
        }

        public static string ApplicationPath
        {
            get
            {
                // Filled once on first read and reused after.
                if (applicationPath == null)
                    {
                        applicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    }
                    return applicationPath;
                }
        }
    }
}
