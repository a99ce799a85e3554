/*
 * Enums for the kinds of stored values and for get, set and remove operations.
 */
namespace PlayerIOClient.Internal
{
    public enum DataType { String, Int, UInt, Long, Bool, Float, Double, ByteArray, DateTime, Array, Obj }
    internal enum ValueType { Get, Set, Remove }
}
