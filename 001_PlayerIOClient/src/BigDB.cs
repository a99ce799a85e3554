using System.Collections;
using System.Collections.Generic;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    public class BigDB
    {
        private readonly NetworkServices channel;

        internal BigDB(NetworkServices channel)
        {
            this.channel = channel;
        }

        // Gives null when the server has no player object.
        public void LoadMyPlayerObject(Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback = null)
        {
            new LoadMyPlayerObjectCall { Channel = channel }.CallAsync(successCallback, errorCallback);
        }

        private class LoadMyPlayerObjectCall : NetworkServices.LoadMyPlayerObjectCall<DatabaseObject>
        {
            public override DatabaseObject Convert(NetworkServices.LoadMyPlayerObjectResult output)
            {
                return Converter.Convert(output.PlayerObject);
            }
        }
    }

    /// <summary>
    /// A stored object: properties by name, each keeping its type (int, uint, long, bool, float, double,
    /// string, byte[], DateTime, object[] or a nested DatabaseObject).
    /// </summary>
    public class DatabaseObject : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get
            {
                object value;
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }

        internal void Set(string propertyName, object value)
        {
            properties[propertyName] = value;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return properties.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
