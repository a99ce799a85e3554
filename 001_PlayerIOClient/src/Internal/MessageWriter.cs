using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Writes protobuf wire format: field keys, varints (negative int32 sign-extended to ten bytes),
    /// little-endian fixed32/fixed64 and length-delimited strings, bytes and nested messages.
    /// </summary>
    internal class MessageWriter
    {
        private readonly Stream stream;

        public MessageWriter(Stream stream)
        {
            this.stream = stream;
        }

        public void WriteTag(int field, WireType wireType) { WriteVarint((uint)(field << 3) | (uint)wireType); }
        public void WriteInt32(int value) { WriteVarint((ulong)(long)value); }
        public void WriteUInt32(uint value) { WriteVarint(value); }
        public void WriteInt64(long value) { WriteVarint((ulong)value); }
        public void WriteBool(bool value) { stream.WriteByte(value ? (byte)1 : (byte)0); }
        public void WriteFloat(float value) { var b = new byte[4]; BinaryPrimitives.WriteSingleLittleEndian(b, value); stream.Write(b, 0, 4); }
        public void WriteDouble(double value) { var b = new byte[8]; BinaryPrimitives.WriteDoubleLittleEndian(b, value); stream.Write(b, 0, 8); }
        public void WriteString(string value) { WriteBytes(Encoding.UTF8.GetBytes(value)); }

        public void WriteBytes(byte[] value)
        {
            WriteVarint((uint)value.Length);
            stream.Write(value, 0, value.Length);
        }

        // The length comes from the size cached under sizeCacheId, so the nested message is measured once per pass.
        public void WriteMessage(Message message, object sizeCacheId)
        {
            WriteVarint((uint)message.CalculateSize(sizeCacheId));
            message.Serialize(this, sizeCacheId);
        }

        public void WriteVarint(ulong value)
        {
            while (value > 0x7F)
            {
                stream.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            stream.WriteByte((byte)value);
        }
    }
}
