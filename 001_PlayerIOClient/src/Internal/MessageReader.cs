/*
 * Decodes protobuf fields for messages, whose Deserialize loop calls ReadHeader until it returns
 * false, reads each value with the matching Read method and calls Skip for fields it does not
 * know. position counts the bytes taken from the stream, and limit is the absolute position where
 * the current message ends. This lets ReadMessage narrow the limit for a nested message while
 * every read checks against it.
 */
using System.Buffers.Binary;
using System.IO;
using System.Text;
using PlayerIOClient.Internal.ProtocolBuffer;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Reads protobuf wire format from a stream. A nested message is read within the limit set by its
    /// length; at the top level the end of the stream ends the message.
    /// </summary>
    internal class MessageReader
    {
        private readonly Stream stream;
        private long position;
        /// <summary>
        /// long.MaxValue marks the top level, where only the end of the stream stops reading.
        /// </summary>
        private long limit = long.MaxValue;

        public MessageReader(Stream stream)
        {
            this.stream = stream;
        }

        // False at the end of the current message.
        public bool ReadHeader(out int tag, out WireType wireType)
        {
            tag = 0;
            wireType = WireType.Varint;
            if (position >= limit) return false;
            int first = stream.ReadByte();
            if (first < 0)
            {
                // The stream may end cleanly only between top-level fields.
                if (limit == long.MaxValue) return false;
                throw new InvalidProtocolBufferException("Message ends inside a nested message");
            }
            position++;
            ulong key = ReadVarint(first);
            // The low three bits are the wire type and the rest are the field number; key 18 gives
            // tag 2 with wire type 2.
            tag = (int)(key >> 3);
            wireType = (WireType)(key & 7);
            if (tag == 0 || wireType > WireType.Fixed32) throw new InvalidProtocolBufferException("Invalid field key " + key);
            return true;
        }

        /// <summary>
        /// The varint is cut to its low 32 bits, so a negative int written sign-extended to ten
        /// bytes reads back as the same value.
        /// </summary>
        public int ReadInt32() { return (int)ReadVarint(); }
        public uint ReadUInt32() { return (uint)ReadVarint(); }
        public long ReadInt64() { return (long)ReadVarint(); }
        public bool ReadBool() { return ReadVarint() != 0; }
        public float ReadFloat() { return BinaryPrimitives.ReadSingleLittleEndian(ReadRaw(4)); }
        public double ReadDouble() { return BinaryPrimitives.ReadDoubleLittleEndian(ReadRaw(8)); }
        public string ReadString() { return Encoding.UTF8.GetString(ReadBytes()); }
        public byte[] ReadBytes() { return ReadRaw(ReadLength()); }

        public T ReadMessage<T>(T message) where T : Message
        {
            int length = ReadLength();
            long outer = limit;
            // Reads inside the nested message stop at its end because ReadHeader sees position
            // reach this limit. The outer limit is restored afterwards for the fields that follow.
            limit = position + length;
            message.Deserialize(this);
            limit = outer;
            return message;
        }

        public void Skip(int tag, WireType wireType)
        {
            switch (wireType)
            {
                case WireType.Varint: ReadVarint(); break;
                case WireType.Fixed64: ReadRaw(8); break;
                case WireType.Fixed32: ReadRaw(4); break;
                case WireType.LengthDelimited: ReadRaw(ReadLength()); break;
                // A group carries no length, so its fields are skipped one by one, recursing into
                // inner groups, until an end marker with the same tag appears.
                case WireType.StartGroup:
                    int inner;
                    WireType innerType;
                    while (true)
                    {
                        if (!ReadHeader(out inner, out innerType)) throw new InvalidProtocolBufferException("Group " + tag + " not ended");
                        if (innerType == WireType.EndGroup)
                        {
                            if (inner != tag) throw new InvalidProtocolBufferException("Group " + tag + " ended by " + inner);
                            break;
                        }
                        Skip(inner, innerType);
                    }
                    break;
                // Reached by an end-group marker when no group is open.
                default: throw new InvalidProtocolBufferException("Unexpected end of group " + tag);
            }
        }

        private int ReadLength()
        {
            ulong length = ReadVarint();
            // Checked before any buffer is allocated, so a length beyond the rest of the message
            // fails without allocating.
            if (length > int.MaxValue || position + (long)length > limit) throw new InvalidProtocolBufferException("Length past the end of the message");
            return (int)length;
        }

        private ulong ReadVarint()
        {
            return ReadVarint(ReadByte());
        }

        private ulong ReadVarint(int first)
        {
            // Seven bits per byte, lowest first, continuing while the high bit is set; the bytes
            // 0xAC 0x02 give 44 + 2 * 128 = 300.
            ulong value = (ulong)(first & 0x7F);
            int shift = 7;
            int b = first;
            while ((b & 0x80) != 0)
            {
                // Ten bytes already give 70 bits, so an eleventh is rejected.
                if (shift > 63) throw new InvalidProtocolBufferException("Varint longer than ten bytes");
                b = ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                shift += 7;
            }
            return value;
        }

        private int ReadByte()
        {
            if (position >= limit) throw new InvalidProtocolBufferException("Value past the end of the message");
            int b = stream.ReadByte();
            if (b < 0) throw new InvalidProtocolBufferException("Truncated message");
            position++;
            return b;
        }

        private byte[] ReadRaw(int count)
        {
            if (position + count > limit) throw new InvalidProtocolBufferException("Value past the end of the message");
            var bytes = new byte[count];
            // ReadExactly throws on a short stream, and that is turned into the same protocol
            // error as other truncations.
            try { stream.ReadExactly(bytes); }
            catch (EndOfStreamException) { throw new InvalidProtocolBufferException("Truncated message"); }
            position += count;
            return bytes;
        }
    }
}
