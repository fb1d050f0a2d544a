/*
 * Sends signed HTTP requests to a REST service and returns the reply body as a string. Callers
 * first set the static Endpoint, Password and UserEntity, which every call to CallRest reads.
 * CallRest signs the method, a timestamp and a path under the uriRest resource through
 * BuildAuthorization and firmarMensajeHMAC. It then builds the request with CreateRequest, writes
 * any POST body and decodes the reply. Each call overwrites the shared AuthorizationSignature.
 */
using log4net;
using System;
using System.Text;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using BelleVia;

namespace BelleVia
{
    public class REST
    {
        /// <summary>
        /// Shared by every call; CallRest replaces it with the newest signature before each
        /// request.
        /// </summary>
        private static string _authorizationSignature;
        private static string _endpoint;
        private static string _userEntity;
        private static string _password;
        private static string _userName;
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(REST));

        public static string AuthorizationSignature { get => _authorizationSignature; set => _authorizationSignature = value; }
        public static string Endpoint { get => _endpoint; set => _endpoint = value; }
        public static string UserEntity { get => _userEntity; set => _userEntity = value; }
        public static string Password { get => _password; set => _password = value; }
        public static string UserName { get => _userName; set => _userName = value; }


        /// <summary>
        /// Realizar la llamada REST
        /// </summary>
        /// <param name="method"></param>
        /// <param name="httpMethod"></param>
        /// <param name="data"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public static string CallRest(string method, HttpMethods httpMethod, string data, string contentType)
        {
            // This 14-digit local time string goes both into the signed text and into the OB_Date
            // header, so the two carry the same value.
            DateTime myDateTime = DateTime.Now;
            string timestamp = myDateTime.ToString("yyyyMMddHHmmss");
            string url = string.Empty;
            // For Constant.Validate, both the signed URI and the request URL have each
            // "accessControl" replaced by "terminal"; other methods use the resource URI and
            // Endpoint as they stand.
            if (method.Equals(Constant.Validate))
            {
                _authorizationSignature = BuildAuthorization(BelleVia.Properties.Resources.uriRest.Trim().Replace("accessControl", "terminal") + method, httpMethod, _password, timestamp);

                url = _endpoint.Replace("accessControl", "terminal") + method;
            }
            else
            {
                // The signed text uses the trimmed uriRest resource, while the request itself goes
                // to _endpoint; the two strings are built separately.
                _authorizationSignature = BuildAuthorization(BelleVia.Properties.Resources.uriRest.Trim() + method, httpMethod, _password, timestamp);

                url = _endpoint + method;
            }
            HttpWebRequest request = CreateRequest(url, httpMethod, data, contentType, _userEntity, _authorizationSignature, timestamp);
            string responseAsString = string.Empty;
            HttpWebResponse response = null;
            try
            {
                // Only POST writes a body. CreateRequest has already set ContentLength to the
                // UTF-8 byte count of data, which matches the StreamWriter's default UTF-8 output.
                if (httpMethod.Equals(HttpMethods.POST))
                {
                    StreamWriter requestWriter = new StreamWriter(request.GetRequestStream());
                    requestWriter.Write(data);
                    requestWriter.Close();
                }
                // GetResponse throws WebException for error statuses such as 404 or 500, so those
                // reach the catch block rather than the else branch.
                response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream receiveStream = response.GetResponseStream();
                    logger.Info("gzip length: " + response.ContentLength);
                    // The body is decoded as its Content-Encoding says: gzip, deflate or none. The
                    // length logged above is the size as sent.
                    string encoding = response.ContentEncoding.ToLower();
                    if (encoding.Contains("gzip"))
                        receiveStream = new GZipStream(receiveStream, CompressionMode.Decompress);
                    else if (encoding.Contains("deflate"))
                        receiveStream = new DeflateStream(receiveStream, CompressionMode.Decompress);
                    StreamReader readStream = new StreamReader(receiveStream);
                    string responseString = readStream.ReadToEnd();
                    logger.Info("response length: " + responseString.Length);
                    responseAsString = responseString;
                    response.Close();
                }
                else
                {
                    // A status other than 200 that does not throw, such as 201 or 204, yields
                    // null; the finally block still closes the response.
                    return null;
                }
                request.Abort();
            }
            catch (WebException ex)
            {
                
                // Network failures and error statuses are logged and turned into null, the same
                // result a non-200 reply gives.
                logger.Error("Error en la llamada a REST", ex);
                request.Abort();
                return null;
            }
            finally
            {
                // Closes the response, and its stream, on every way out.
                if (response != null) response.Close();
            }

            // An empty string here means a 200 reply with an empty body, as distinct from null.
            return responseAsString;
        }

        /// <summary>
        /// Crea la request del servicio REST
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="method"></param>
        /// <param name="data"></param>
        /// <param name="contentType"></param>
        /// <param name="userName"></param>
        /// <param name="authorizationSignature"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
      
        private static HttpWebRequest CreateRequest(string uri, HttpMethods method,
                                    string data, string contentType, string userName,
                                    string authorizationSignature, string timestamp)
        {

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method.ToString();
            // The header value is "OB_HMAC " followed by the 28-character Base64 signature from
            // BuildAuthorization.
            StringBuilder myAuthorization = new StringBuilder("OB_HMAC ");
            myAuthorization.Append(authorizationSignature);
            request.Headers.Add("Authorization", myAuthorization.ToString());
            request.Headers.Add("OB_Date", timestamp);
            request.Headers.Add("OB_Terminal", Constant.getDeviceId());
            // Asking for gzip or deflate is why CallRest checks Content-Encoding and decompresses
            // the body.
            request.Headers.Add("Accept-Encoding", "gzip,deflate");
            // OB_User is sent only when a name is given; CallRest passes _userEntity here.
            if (userName != null)
            {
                request.Headers.Add("OB_User", userName);
            }
            // Methods other than GET and DELETE get the content type, a 30-second timeout and a
            // ContentLength equal to the UTF-8 byte count of data, so "ñ" counts as 2.
            if (!method.Equals(HttpMethods.GET) && !method.Equals(HttpMethods.DELETE))
            {
                request.ContentType = contentType;
                request.Timeout = 30000;//for 30 s
                request.AllowWriteStreamBuffering = true;
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;
                request.ContentLength = encoding.GetByteCount(data);
            }
            else
            {
                // GET and DELETE declare an empty body and keep the default timeout.
                request.ContentLength = 0;
            }
            return request;
        }

        /// <summary>
        /// Lee la respuesta de la petición
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static string ReadResponse(HttpWebResponse response)
        {
            // Reads the whole body as UTF-8 without decompressing it; the using blocks dispose the
            // reader and the stream.
            string responseAsString = string.Empty;
            using (Stream stream = response.GetResponseStream())
            {
                System.Text.Encoding encode = System.Text.Encoding.GetEncoding("UTF-8");

                using (StreamReader reader = new StreamReader(stream, encode))
                {
                    // Read the content.
                    responseAsString = reader.ReadToEnd();
                    reader.Close();
                }
            }
            return responseAsString;
        }

        /// <summary>
        /// Construye la Authorization en base al uri, method y password de la entidad
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="method"></param>
        /// <param name="password"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        private static string BuildAuthorization(string uri, HttpMethods method, string password, string timestamp)
        {
            // The signed text is the method name, a newline, the timestamp, a newline and the URI,
            // for example "GET\n" + timestamp + "\n" + uri.
            StringBuilder toEncrypt = new StringBuilder(method.ToString() + "\n");
            toEncrypt.Append(timestamp).Append("\n");
            toEncrypt.Append(uri);
            // The key and the message are both turned into bytes with ASCII, so any non-ASCII
            // character becomes "?" before hashing; the 20-byte HMAC-SHA1 result becomes 28 Base64
            // characters.
            return firmarMensajeHMAC(toEncrypt.ToString(), password);
        }

        /// <summary>
        /// Firma el mensaje con la password de la entidad por HMAC
        /// </summary>
        /// <param name="mensaje"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static string firmarMensajeHMAC(string mensaje, string key)
        {
            // Create encoding object.
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();

            // Convert key into a byte array.
            byte[] keyBytes = encoding.GetBytes(key);

            // Create HMAC object.
            HMACSHA1 hmacSHA1 = new HMACSHA1(keyBytes);

            // Convert message into a byte array.
            byte[] messageBytes = encoding.GetBytes(mensaje);

            // Encrypt message.
            byte[] encryptedMensaje = hmacSHA1.ComputeHash(messageBytes);

            // Convert encrypted message into a base64-encoded string.
            return Convert.ToBase64String(encryptedMensaje);
        }

    }
}
