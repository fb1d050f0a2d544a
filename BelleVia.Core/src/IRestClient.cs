/*
 * Contract for a client that raises connecting, connected and disconnected events and sends REST
 * calls that return a string.
 */
using System;
using log4net;
using BelleVia.Events;

namespace BelleVia
{
    public interface IRestClient
    {
        event EventHandler RestClientConnecting;
        event EventHandler RestClientConnected;
        event EventHandler RestClientDisconnected;
        /// <summary>
        /// If only method is given, the call defaults to GET with null data and null content type.
        /// </summary>
        string CallRest(string method, HttpMethods httpMethod = HttpMethods.GET, string data = null, string contentType = null);
        string CallRestValidate();
    }
}
