/*
 * Declares what a message type must do to write itself, read itself and report its size. It also
 * gives the wire type codes, which follow the Protocol Buffers numbering.
 */
namespace PlayerIOClient.Internal
{
    internal interface Message
    {
        void Serialize(MessageWriter writer, object sizeCacheId);
        void Deserialize(MessageReader reader);
        int CalculateSize(object cacheId);
    }

    internal enum WireType : uint
    {
        Varint = 0,
        Fixed64 = 1,
        LengthDelimited = 2,
        StartGroup = 3,
        EndGroup = 4,
        Fixed32 = 5,
    }
}
