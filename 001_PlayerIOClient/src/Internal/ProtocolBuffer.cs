using System;

namespace PlayerIOClient.Internal.ProtocolBuffer
{
    /// <summary>
    /// Thrown when incoming protobuf bytes do not fit the message: a known field with the wrong
    /// wire type, a truncated value or a malformed key.
    /// </summary>
    internal class InvalidProtocolBufferException : Exception
    {
        public InvalidProtocolBufferException(int tag, string name)
            : base("Field " + tag + " (" + name + ") has an unexpected wire type") { }

        internal InvalidProtocolBufferException(string message) : base(message) { }
    }
}
