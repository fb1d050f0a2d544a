/*
 * Implements the REST client interface without any network access: validation always returns "OK",
 * and every call returns an empty string.
 */
using System;

namespace BelleVia
{
    public class FakeRestClient : IRestClient
    {
        public event EventHandler RestClientConnecting;
        public event EventHandler RestClientConnected;
        public event EventHandler RestClientDisconnected;

        public string CallRestValidate()
        {
            return "OK";
        }

        public string CallRest(string method, HttpMethods httpMethod, string data, string contentType)
        {
            return string.Empty;
        }
    }
}
