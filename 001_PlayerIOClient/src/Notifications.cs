/*
 * Keeps the player's notification endpoints in step with the server through a version string.
 * Refresh and RegisterEndpoint both send the last version received and pass the reply to update,
 * which replaces MyEndpoints only when the version changed. Send converts notifications into
 * request entries and reports success as the channel does.
 */
using System.Collections.Generic;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    public class Notifications
    {
        private readonly NetworkServices channel;
        /// <summary>
        /// Null until the first reply, so the first Refresh or registration always fills
        /// MyEndpoints.
        /// </summary>
        private string version;

        internal Notifications(NetworkServices channel)
        {
            this.channel = channel;
            MyEndpoints = new NotificationEndpoint[0];
        }

        /// <summary>
        /// The player's endpoints as of the last Refresh or RegisterEndpoint.
        /// </summary>
        public NotificationEndpoint[] MyEndpoints { get; private set; }

        public void Refresh(Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            channel.NotificationsRefresh(version, result =>
            {
                update(result.Version, result.Endpoints);
                if (successCallback != null) successCallback();
            }, errorCallback);
        }

        public void RegisterEndpoint(string endpointType, string identifier, Dictionary<string, string> configuration, bool enabled, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            var endpoint = new NetworkServices.NotificationsEndpointArgs { Type = endpointType, Identifier = identifier, Configuration = Converter.Convert(configuration), Enabled = enabled };
            // The request carries exactly one endpoint per call.
            channel.NotificationsRegisterEndpoints(version, new List<NetworkServices.NotificationsEndpointArgs> { endpoint }, result =>
            {
                update(result.Version, result.Endpoints);
                if (successCallback != null) successCallback();
            }, errorCallback);
        }

        public void Send(Notification[] notifications, Callback successCallback, Callback<PlayerIOError> errorCallback)
        {
            var list = new List<NetworkServices.NotificationArgs>();
            // Null entries are skipped, and each remaining notification's data is copied into
            // key/value pairs.
            foreach (Notification notification in notifications)
                if (notification != null)
                    list.Add(new NetworkServices.NotificationArgs { Recipient = notification.Recipient, EndpointType = notification.EndpointType, Data = Converter.Convert(notification.Data) });
            channel.NotificationsSend(list, successCallback, errorCallback);
        }

        // The server sends the endpoint list when it differs from the version we gave; an unchanged version keeps ours.
        private void update(string newVersion, List<NetworkServices.NotificationsEndpointArgs> endpoints)
        {
            // With "a" stored, a reply carrying "a" keeps the current array and one carrying "b"
            // replaces it. With no stored version, every reply is applied.
            if (newVersion == version && version != null) return;
            version = newVersion;
            var list = new List<NotificationEndpoint>();
            if (endpoints != null)
                foreach (var endpoint in endpoints)
                    list.Add(new NotificationEndpoint { Type = endpoint.Type, Identifier = endpoint.Identifier, Enabled = endpoint.Enabled });
            // A new array is assigned, so arrays that callers got earlier are not changed.
            MyEndpoints = list.ToArray();
        }
    }

    public class NotificationEndpoint
    {
        public string Type { get; internal set; }
        public string Identifier { get; internal set; }
        public bool Enabled { get; internal set; }
    }

    public class Notification
    {
        /// <summary>
        /// Filled only through Set and read by Notifications.Send.
        /// </summary>
        internal readonly Dictionary<string, string> Data = new Dictionary<string, string>();

        public Notification(string recipient, string endpointType)
        {
            Recipient = recipient;
            EndpointType = endpointType;
        }

        public string Recipient { get; private set; }
        public string EndpointType { get; private set; }

        public void Set(string key, string value)
        {
            // Setting a key again replaces its value.
            Data[key] = value;
        }
    }
}
