using System.Collections.Generic;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    public static class PlayerIO
    {
        /// <summary>
        /// Base address of the web API; each call posts to ApiEndpoint + "/" + method number.
        /// </summary>
        public static string ApiEndpoint;

        private static readonly QuickConnect quickConnect = new WebQuickConnect();

        public static QuickConnect QuickConnect { get { return quickConnect; } }
    }

    /// <summary>
    /// Signs in through the web API; each sign-in gets its own channel, which then carries the player's token.
    /// </summary>
    internal class WebQuickConnect : QuickConnect
    {
        public override void FacebookOAuthConnect(string gameId, string access_token, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback, Callback<PlayerIOError> errorCallback)
        {
            var channel = new NetworkServices.UnityNetworkServices(PlayerIO.ApiEndpoint);
            channel.FacebookOAuthConnect(gameId, access_token, partnerId,
                playerInsightSegments == null ? null : new List<string>(playerInsightSegments), "unity", null,
                result =>
                {
                    channel.PlayerToken = result.Token;
                    if (successCallback != null) successCallback(new Client(channel, result.UserId));
                }, errorCallback);
        }
    }

    public class PlayerInsightState
    {
    }
}
