/*
 * Computes the byte counts that MessageWriter produces for the same values, so a message can be
 * measured before it is written and nested lengths can go out first.
 */
using System.Text;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Encoded sizes in bytes, matching what MessageWriter writes for the same value.
    /// </summary>
    internal static class MessageSize
    {
        public static int GetVarintSize(ulong value)
        {
            int size = 1;
            // One byte per seven bits: 127 takes 1 byte and 300 takes 2.
            while (value > 0x7F) { value >>= 7; size++; }
            return size;
        }

        public static int GetTagSize(int field) { return GetVarintSize((uint)(field << 3)); }
        /// <summary>
        /// A negative int is sign-extended to 64 bits, so it always takes ten bytes.
        /// </summary>
        public static int GetInt32Size(int value) { return GetVarintSize((ulong)(long)value); }
        public static int GetUInt32Size(uint value) { return GetVarintSize(value); }
        public static int GetInt64Size(long value) { return GetVarintSize((ulong)value); }
        public static int GetBoolSize(bool value) { return 1; }
        public static int GetFloatSize(float value) { return 4; }
        public static int GetDoubleSize(double value) { return 8; }
        public static int GetBytesSize(byte[] value) { return GetVarintSize((uint)value.Length) + value.Length; }

        public static int GetStringSize(string value)
        {
            int length = Encoding.UTF8.GetByteCount(value);
            return GetVarintSize((uint)length) + length;
        }

        public static int GetMessageSize(Message message, object sizeCacheId)
        {
            // The size is measured under sizeCacheId, and the result includes the length prefix
            // written before the body.
            int size = message.CalculateSize(sizeCacheId);
            return GetVarintSize((uint)size) + size;
        }
    }
}
