/*
 * Asks the web API to create or join a room, then opens a Connection to the server endpoint the
 * API names, or to DevelopmentServer when one is set.
 */
using System.Collections.Generic;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    public class Multiplayer
    {
        private readonly NetworkServices channel;

        internal Multiplayer(NetworkServices channel)
        {
            this.channel = channel;
        }

        /// <summary>
        /// When set, rooms are created as development rooms and joined on this server instead of the
        /// endpoint the web API names.
        /// </summary>
        public ServerEndpoint DevelopmentServer { get; set; }

        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Read once here, so a change while the request is in flight does not affect it.
            // Whether it is set is also passed to the request as a flag.
            ServerEndpoint server = DevelopmentServer;
            channel.CreateJoinRoom(roomId, roomType, visible, roomData, joinData, server != null, info =>
            {
                // Only the first endpoint the API returns is used.
                if (server == null && info.Endpoints != null && info.Endpoints.Count > 0)
                    server = new ServerEndpoint(info.Endpoints[0].Address, info.Endpoints[0].Port);
                if (server == null)
                {
                    // With no endpoint at all, the error callback gets GeneralError and no
                    // connection is made.
                    if (errorCallback != null) errorCallback(new PlayerIOError(ErrorCode.GeneralError, "The room has no server endpoint"));
                    return;
                }
                new Connection().Open(server.Address, server.Port, info.JoinKey, successCallback, errorCallback);
            }, errorCallback);
        }
    }

    public class ServerEndpoint
    {
        public string Address { get; private set; }
        public int Port { get; private set; }

        public ServerEndpoint(string address, int port)
        {
            Address = address;
            Port = port;
        }
    }
}
