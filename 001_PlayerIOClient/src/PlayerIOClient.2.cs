/*
 * Declares an abstract Facebook OAuth connect call that reports a Client on success or a
 * PlayerIOError on failure through callbacks. It also declares the handler shapes for disconnect
 * and message-received events.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using UnityEngine;

namespace PlayerIOClient
{
    public abstract class QuickConnect {
        public abstract void FacebookOAuthConnect(string gameId, string access_token, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback);
    }
    
    public delegate void DisconnectEventHandler(object sender, string message);
    public delegate void MessageReceivedEventHandler(object sender, Message e);
}
