/*
 * Holds the parts of an HTTP response as public fields, with headers as a name-to-value
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PlayerIOClient.Internal {
    internal class HttpResponse
    {
        public int StatusCode;
        public string StatusText;
        public byte[] Content;
        public Dictionary<string, string> Headers;
        public string ContentType;
    }
}
