/*
 * Connection type codes, stored as explicit byte values listed out of numeric order.
 */
namespace PlayerIOClient.Internal
{
    internal enum ConnectionType : byte {
        Auto = 2,
        WebsocketRfc6544Binary = 11,
        WebsocketV76Base64 = 12,
        Binary = 0,
        Http = 71,
    }
}
