/*
 * Maps string dictionaries to key/value lists for requests. It also rebuilds DatabaseObject trees
 * from stored-object replies by switching on each value's type tag and recursing into nested
 * objects and arrays.
 */
using System;
using System.Collections.Generic;

namespace PlayerIOClient.Internal
{
    /// <summary>
    /// Turns caller-side values into message parts and stored objects back into DatabaseObject,
    /// keeping each value's type.
    /// </summary>
    internal static class Converter
    {
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // A null dictionary gives null, which the messages leave off the wire.
        public static List<NetworkServices.KeyValuePairArgs> Convert(Dictionary<string, string> dictionary)
        {
            if (dictionary == null) return null;
            var list = new List<NetworkServices.KeyValuePairArgs>();
            foreach (var pair in dictionary)
                list.Add(new NetworkServices.KeyValuePairArgs { Key = pair.Key, Value = pair.Value });
            return list;
        }

        public static DatabaseObject Convert(NetworkServices.DatabaseObjectArgs args)
        {
            // A reply with no object gives null, which BigDB passes on as no player object.
            return args == null ? null : Convert(args.Properties);
        }

        private static DatabaseObject Convert(List<NetworkServices.ObjectPropertyArgs> properties)
        {
            var result = new DatabaseObject();
            // A missing property list gives an empty object. Properties without a name are
            // skipped, and a repeated name keeps the later value.
            if (properties != null)
                foreach (var property in properties)
                    if (property != null && property.Name != null) result.Set(property.Name, Convert(property.Value));
            return result;
        }

        // DateTime values travel as milliseconds since 1970-01-01 UTC.
        private static object Convert(NetworkServices.ValueObjectArgs value)
        {
            if (value == null) return null;
            switch (value.ValueType)
            {
                case NetworkServices.ObjectValueType.Int: return value.IntValue;
                case NetworkServices.ObjectValueType.UInt: return value.UIntValue;
                case NetworkServices.ObjectValueType.Long: return value.LongValue;
                case NetworkServices.ObjectValueType.Bool: return value.BoolValue;
                case NetworkServices.ObjectValueType.Float: return value.FloatValue;
                case NetworkServices.ObjectValueType.Double: return value.DoubleValue;
                // A missing payload gives an empty array rather than null.
                case NetworkServices.ObjectValueType.ByteArray: return value.ByteArrayValue ?? new byte[0];
                // For example 86,400,000 gives 1970-01-02 00:00 UTC.
                case NetworkServices.ObjectValueType.DateTime: return epoch.AddMilliseconds(value.DateTimeValue);
                case NetworkServices.ObjectValueType.Obj: return Convert(value.ObjectProperties);
                case NetworkServices.ObjectValueType.Array:
                    // The array is as long as the highest slot index plus one, and unfilled slots
                    // stay null: indexes 0 and 3 give four elements, with 1 and 2 null. Negative
                    // indexes add no length and are skipped, and a repeated index keeps the later
                    // value.
                    var slots = value.ArrayProperties ?? new List<NetworkServices.ArrayPropertyArgs>();
                    int count = 0;
                    foreach (var slot in slots) if (slot != null) count = Math.Max(count, slot.Index + 1);
                    var array = new object[count];
                    foreach (var slot in slots) if (slot != null && slot.Index >= 0) array[slot.Index] = Convert(slot.Value);
                    return array;
                // String and any other type tag read the string payload, with null turned into an
                // empty string.
                default: return value.StringValue ?? "";
            }
        }
    }
}
