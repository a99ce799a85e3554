/*
 * Declares the shared callback delegates, a room description kept in private fields, and an
 * internal delegate that returns a Client from game, token, user and partner details.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using PlayerIOClient.Internal;
using UnityEngine;

namespace PlayerIOClient
{
    /// <summary>
    /// The QuickConnect call uses this to return a value, such as Callback&lt;Client&gt; or
    /// Callback&lt;PlayerIOError&gt;; the non-generic form carries no value.
    /// </summary>
    public delegate void Callback<T>(T value);
    public delegate void Callback();

    public class RoomInfo
    {
        private string realId;
        private string roomType;
        private int onlineUsers;
        private Dictionary<string, string> roomData;
    }
}

namespace PlayerIOClient.Internal
{
    internal delegate Client ConnectBruteForceCallback(string gameId, string gameFSRedirectMap, string token, string connectUserId, bool showBranding, string partnerId, PlayerInsightState playerInsightState);
}
