using System.IO;

namespace PlayerIOClient.Internal
{
    internal static class Serializer
    {
        public static byte[] Serialize(Message message)
        {
            // A fresh id per pass, so no size cached by an earlier pass is reused.
            object sizeCacheId = new object();
            message.CalculateSize(sizeCacheId);
            var stream = new MemoryStream();
            message.Serialize(new MessageWriter(stream), sizeCacheId);
            return stream.ToArray();
        }

        // Reads fields until the stream ends.
        public static T Deserialize<T>(Stream stream) where T : Message, new()
        {
            var message = new T();
            message.Deserialize(new MessageReader(stream));
            return message;
        }
    }
}
