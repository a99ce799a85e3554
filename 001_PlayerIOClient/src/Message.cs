/*
 * Builds and parses the framed binary messages exchanged with a room. Values are type-checked as
 * they are added, ToFrame encodes the type and values into one length-prefixed frame, and
 * ReadFrame reads a whole frame from the stream before decoding it. The first value in a frame is
 * the type, so a frame with no values, or whose first value is not a string, does not become a
 * message.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    /// <summary>
    /// A room message: a type and typed values. On the wire a frame is an int32 big-endian body length,
    /// then the body: the type and each value, every one a DataType byte followed by its big-endian payload.
    /// </summary>
    public class Message
    {
        private readonly List<object> values = new List<object>();

        /// <summary>
        /// A null parameters array, as in new Message(type, null), gives a message with no values.
        /// </summary>
        public Message(string type, params object[] parameters)
        {
            Type = type;
            if (parameters != null)
                foreach (object value in parameters) Add(value);
        }

        public string Type { get; private set; }
        public uint Count { get { return (uint)values.Count; } }
        public object this[uint index] { get { return values[(int)index]; } }

        public void Add(object value)
        {
            // Only types the frame format can encode are accepted, so null or a short is rejected
            // here rather than when sending.
            if (!(value is string || value is int || value is uint || value is long || value is bool
                || value is float || value is double || value is byte[]))
                throw new ArgumentException("Message values can not be of type " + (value == null ? "null" : value.GetType().Name));
            values.Add(value);
        }

        internal byte[] ToFrame()
        {
            var body = new MemoryStream();
            write(body, Type);
            foreach (object value in values) write(body, value);
            // For new Message("hi", 5) the body is 7 bytes for the type (1 tag, 4 length, 2 text)
            // plus 5 for the int, so the frame is 16 bytes starting 00 00 00 0C.
            var frame = new byte[4 + body.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, (int)body.Length);
            body.ToArray().CopyTo(frame, 4);
            return frame;
        }

        // Blocks until a whole frame is read; null when the stream ends cleanly before a frame.
        internal static Message ReadFrame(Stream s)
        {
            var head = new byte[4];
            // Reads all four length bytes or until the stream ends. No bytes at all is a clean
            // end, while a partial length is an error.
            int got = s.ReadAtLeast(head, 4, false);
            if (got == 0) return null;
            if (got < 4) throw new EndOfStreamException();
            // The whole body is read first, so decoding a value can not run into the next frame; a
            // value that runs past the body ends in EndOfStreamException.
            var body = new MemoryStream(read(s, BinaryPrimitives.ReadInt32BigEndian(head)));
            Message message = null;
            while (body.Position < body.Length)
            {
                object value = readValue(body);
                // The first decoded value is the type, and a non-string there fails the cast.
                if (message == null) message = new Message((string)value);
                else message.values.Add(value);
            }
            if (message == null) throw new InvalidDataException("Empty room message frame");
            return message;
        }

        private static void write(Stream s, object value)
        {
            byte[] b;
            DataType type;
            // Strings and byte arrays carry a four-byte length before their bytes, and the other
            // types have a fixed size. Add has already limited values to these types, so the final
            // branch handles byte[] only.
            if (value is string) { type = DataType.String; b = lengthPrefixed(Encoding.UTF8.GetBytes((string)value)); }
            else if (value is int) { type = DataType.Int; BinaryPrimitives.WriteInt32BigEndian(b = new byte[4], (int)value); }
            else if (value is uint) { type = DataType.UInt; BinaryPrimitives.WriteUInt32BigEndian(b = new byte[4], (uint)value); }
            else if (value is long) { type = DataType.Long; BinaryPrimitives.WriteInt64BigEndian(b = new byte[8], (long)value); }
            else if (value is bool) { type = DataType.Bool; b = new[] { (bool)value ? (byte)1 : (byte)0 }; }
            else if (value is float) { type = DataType.Float; BinaryPrimitives.WriteSingleBigEndian(b = new byte[4], (float)value); }
            else if (value is double) { type = DataType.Double; BinaryPrimitives.WriteDoubleBigEndian(b = new byte[8], (double)value); }
            else { type = DataType.ByteArray; b = lengthPrefixed((byte[])value); }
            s.WriteByte((byte)type);
            s.Write(b, 0, b.Length);
        }

        private static byte[] lengthPrefixed(byte[] bytes)
        {
            var b = new byte[4 + bytes.Length];
            BinaryPrimitives.WriteInt32BigEndian(b, bytes.Length);
            bytes.CopyTo(b, 4);
            return b;
        }

        private static object readValue(Stream s)
        {
            // The body loop stops at the end of the body before calling here, so ReadByte's -1
            // does not reach this switch. An unknown tag byte throws.
            var type = (DataType)s.ReadByte();
            switch (type)
            {
                case DataType.String: return Encoding.UTF8.GetString(read(s, BinaryPrimitives.ReadInt32BigEndian(read(s, 4))));
                case DataType.Int: return BinaryPrimitives.ReadInt32BigEndian(read(s, 4));
                case DataType.UInt: return BinaryPrimitives.ReadUInt32BigEndian(read(s, 4));
                case DataType.Long: return BinaryPrimitives.ReadInt64BigEndian(read(s, 8));
                case DataType.Bool: return read(s, 1)[0] != 0;
                case DataType.Float: return BinaryPrimitives.ReadSingleBigEndian(read(s, 4));
                case DataType.Double: return BinaryPrimitives.ReadDoubleBigEndian(read(s, 8));
                case DataType.ByteArray: return read(s, BinaryPrimitives.ReadInt32BigEndian(read(s, 4)));
                default: throw new InvalidDataException("Unknown room message value type " + (int)type);
            }
        }

        private static byte[] read(Stream s, int count)
        {
            // A negative length read from the frame is rejected before allocating, and a short
            // stream makes ReadExactly throw.
            if (count < 0) throw new InvalidDataException("Negative length in room message");
            var buffer = new byte[count];
            s.ReadExactly(buffer);
            return buffer;
        }
    }
}
