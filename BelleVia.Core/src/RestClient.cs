/*
 * Sends signed HTTP requests to a REST API and turns each outcome into a string. Both public calls
 * stamp the current local time and sign the method, timestamp and URI with the context's password
 * through BuildAuthorization and ComputeMessageHmac. They then build the request with
 * CreateRequest and read and decompress the response. Status goes out on the event bus as
 * Executing before each call, then Connected or Disconected after it. The endpoint URL and
 * password are read from the RestClientContext at call time, so a call uses whatever values were
 * last written there.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using BelleVia.Configuration;
using BelleVia.Security.Cryptography;
using BelleVia.Events;
using log4net;

namespace BelleVia
{
    public class RestClient : IRestClient
    {
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IDeviceService _deviceService;
        private readonly RestClientContext _context;
        private string _authorizationSignature;
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RestClient));
        private readonly IEventBus _eventBus;

        public RestClient(IApplicationConfiguration applicationConfiguration, IDeviceService deviceService, IEventBus eventBus, RestClientContext context)
        {
            _applicationConfiguration = applicationConfiguration;
            _deviceService = deviceService;
            _context = context;
            _eventBus = eventBus;

        }
       
        #region IRestClient Members

        public event EventHandler RestClientConnecting;
        public event EventHandler RestClientConnected;
        public event EventHandler RestClientDisconnected;

        #endregion

        /// <summary>
        /// Returns the HTTP status name on success, such as "OK" for 200. On failure it returns the
        /// exception message, "Error 500", or the error status name. Only WebException is caught;
        /// any other exception propagates with the last published status still Executing.
        /// </summary>
        public string CallRestValidate()
        {
            _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Executing)));
            var dateNow = DateTime.Now;
            string nowFormatted = dateNow.ToString("yyyyMMddHHmmss");
            // The signed URI is built from the configured RestApi.Uri, while the request goes to
            // the context endpoint URL. Both swap "accessControl" for "terminal" and append
            // "validate", so a base ending in "accessControl/" becomes "terminal/validate".
            _authorizationSignature = BuildAuthorization(_applicationConfiguration.RestApi.Uri.Trim().Replace("accessControl", "terminal") + "validate", HttpMethods.GET, _context.Password, nowFormatted);

            var uri = _context.Endpoint.Url.Trim().Replace("accessControl", "terminal") + "validate";
            var req = CreateRequest(uri, HttpMethods.GET, null, null, _context.UserEntity, _authorizationSignature, nowFormatted);
            #region Request XML operation

            string strResponseStatusCode = string.Empty;
            string strVal = string.Empty;
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)req.GetResponse();
                strResponseStatusCode = response.StatusCode.ToString();
                using (var responseStream = response.GetResponseStream())
                {
                    // The body is always read through GZipStream here; its text is only logged,
                    // and the status name is what gets returned.
                    using (var props = new GZipStream(responseStream, CompressionMode.Decompress))
                    {
                        using (var reader = new StreamReader(props))
                        {
                            strVal = reader.ReadToEnd();
                            logger.Info("response length: " + strVal);
                        }
                    }
                }
                _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Connected)));
            }
            catch (WebException webEx)
            {
                // This exception will be raised if the server didn't return 200 - OK
                // Retrieve more information about the error

                if (webEx.Response == null)
                {
                    strResponseStatusCode = webEx.Message;
                }
                else
                {
                    // A 500 is reported as a fixed string; any other code uses the enum name, so a
                    // 401 gives "Unauthorized".
                    if ((int)((HttpWebResponse)webEx.Response).StatusCode == 500)
                        strResponseStatusCode = "Error 500";
                    else
                        strResponseStatusCode = ((HttpWebResponse)webEx.Response).StatusCode.ToString();
                }
                _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Disconected)));
            }
            finally
            {
                // Close the response to free resources
                if (response != null) response.Close();
            }
            #endregion
            
            req.Abort();
            return strResponseStatusCode;
        }

        /// <summary>
        /// Returns the response body on success. A failure returns "Error: " followed by the
        /// exception message or the status name, except a 500, which gives "Error 500" without the
        /// colon. Callers that tell success from failure must handle both forms.
        /// </summary>
        public string CallRest(string method, HttpMethods httpMethod, string data, string contentType)
        {
            _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Executing)));
                var dateNow = DateTime.Now;
                string nowFormatted = dateNow.ToString("yyyyMMddHHmmss");
                // The signature covers the configured RestApi.Uri joined with method, while the
                // request is sent to the endpoint URL joined with method.
                _authorizationSignature = BuildAuthorization(_applicationConfiguration.RestApi.Uri.Trim() + method, httpMethod, _context.Password, nowFormatted);

                var uri = _context.Endpoint.Url.Trim() + method;
                var req = CreateRequest(uri, httpMethod, data, contentType, _context.UserEntity, _authorizationSignature, nowFormatted);
                #region Request XML operation

                HttpWebResponse response = null;
                string strResponseStatusCode = string.Empty;
                try
                {
                    // POST and PUT write the body whose length CreateRequest declared.
                    if (httpMethod == HttpMethods.POST || httpMethod == HttpMethods.PUT)
                    {
                        // StreamWriter over a bare stream writes UTF-8 without a byte-order mark,
                        // so the bytes sent match the UTF-8 count that CreateRequest set as
                        // ContentLength. Writing in another encoding would break that match.
                        using (var streamWriter = new StreamWriter(req.GetRequestStream()))
                        {
                            streamWriter.Write(data);
                            streamWriter.Close();
                        }
                    }

                    response = (HttpWebResponse)req.GetResponse();
                    strResponseStatusCode = response.StatusCode.ToString();
                    using (var responseStream = response.GetResponseStream())
                    {
                        // Decoded as the Content-Encoding header says: gzip, deflate or none.
                        string encoding = (response.ContentEncoding ?? string.Empty).ToLower();
                        using (Stream props = encoding.Contains("gzip") ? new GZipStream(responseStream, CompressionMode.Decompress)
                            : encoding.Contains("deflate") ? new DeflateStream(responseStream, CompressionMode.Decompress) : responseStream)
                        {
                            using (var reader = new StreamReader(props))
                            {
                                strResponseStatusCode = reader.ReadToEnd();
                                logger.Info("response REST: " + strResponseStatusCode);
                            }
                        }
                    }
                    _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Connected)));
                }
                catch (WebException webEx)
                {
                    // This exception will be raised if the server didn't return 200 - OK
                    // Retrieve more information about the error

                    if (webEx.Response == null)
                    {
                        strResponseStatusCode = string.Format("Error: {0}",webEx.Message);
                    }
                    else
                    {
                        if ((int)((HttpWebResponse)webEx.Response).StatusCode == 500)
                            strResponseStatusCode = "Error 500";
                        else
                            strResponseStatusCode = string.Format("Error: {0}", ((HttpWebResponse)webEx.Response).StatusCode.ToString());
                        // The error response holds the connection until it is closed.
                        webEx.Response.Close();
                    }
                    _eventBus.Trigger<StatusChangedEventData>(new StatusChangedEventData((StatusTypes.Disconected)));
                }
                finally
                {
                    // Close the response to free resources
                    if (response != null) response.Close();

                }
                #endregion

            return strResponseStatusCode;
        }

        /// <summary>
        /// Adds the HMAC Authorization header, the OB_Date timestamp, the device id and, when a
        /// user name is given, OB_User. The timestamp passed here must be the same one that was
        /// signed, or the header and the signature disagree.
        /// </summary>
        private HttpWebRequest CreateRequest(string uri, HttpMethods method, string data, string contentType, string userName, string authorizationSignature, string timestamp)
        {
            var req = (HttpWebRequest)WebRequest.Create(uri);
           req.Method = method.ToString();

            req.Headers.Add("Authorization", "OB_HMAC " + authorizationSignature);
            req.Headers.Add("OB_Date", timestamp);
            req.Headers.Add("OB_Terminal", _deviceService.getDeviceId());
            // Advertises compression; CallRest decodes whichever of gzip or deflate the response
            // declares.
            req.Headers.Add("Accept-Encoding", "gzip,deflate");
            if (userName!=null)
                req.Headers.Add("OB_User", userName);
            // The 30-second timeout and the body length apply only to methods that carry a body; a
            // null data counts as an empty body.
            if(method != HttpMethods.GET && method != HttpMethods.DELETE)
            {
                req.ContentType = contentType;
                req.Timeout = 30000;
                req.AllowWriteStreamBuffering = true;
                // This is a byte count, not a character count: data "é" gives ContentLength 2,
                // because UTF-8 encodes that character in two bytes.
                req.ContentLength = Encoding.UTF8.GetByteCount(data ?? string.Empty);
          }else
           {
                req.ContentLength =  0;

           }
            
            return req;
        }

        /// <summary>
        /// The signed text is the method name, the 14-digit timestamp and the URI joined by "\n",
        /// for example "GET\n" + timestamp + "\n" + uri. Any change to this order or separator
        /// changes every signature.
        /// </summary>
        private string BuildAuthorization(string uri, HttpMethods method, string password, string timestamp)
        {
            var origenBuilder = new StringBuilder();

            origenBuilder.Append(method.ToString())
                .Append("\n")
                .Append(timestamp)
                .Append("\n")
                .Append(uri);
            return ComputeMessageHmac(origenBuilder.ToString(), password);
        }

        /// <summary>
        /// Key and message are encoded as ASCII, so any non-ASCII character in the password or URI
        /// becomes '?' before hashing. The hash is returned as Base64 text for the Authorization
        /// header.
        /// </summary>
        private string ComputeMessageHmac(string message, string key)
        {
            Encoding enc = Encoding.ASCII;
            var keyByte = enc.GetBytes(key);
            var msgBytes = enc.GetBytes(message);
            var hmac = new HmacSha1(keyByte);
            var hmachash = hmac.ComputeHash(msgBytes);
            return Convert.ToBase64String(hmachash);
        }
    }
}
