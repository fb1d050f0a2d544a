using System;
using log4net;
using BelleVia.Events;

namespace BelleVia
{
    public interface IRestClient
    {
        /// <summary>
        /// These three events match the three StatusTypes values, one per connection state.
        /// </summary>
        event EventHandler Connected;
        event EventHandler Executing;
        event EventHandler Disconnected;
        string CallRest(string method, HttpMethods httpMethod, string data, string contentType);
        string CallRestValidate();
    }
}
