using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    /// <summary>
    /// A signed-in player: every service below sends through the same channel and its player token.
    /// </summary>
    public class Client
    {
        public string ConnectUserId { get; private set; }
        public Multiplayer Multiplayer { get; private set; }
        public BigDB BigDB { get; private set; }
        public Notifications Notifications { get; private set; }

        internal Client(NetworkServices channel, string connectUserId)
        {
            ConnectUserId = connectUserId;
            Multiplayer = new Multiplayer(channel);
            BigDB = new BigDB(channel);
            Notifications = new Notifications(channel);
        }
    }
}
