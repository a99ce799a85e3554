// Stand-in for the game's PlayerIO back end: the web API (sign-in, rooms, player objects,
// notifications) and the room server running the game's server-side code (saveLevelData,
// getPlayersData). Loopback only, state kept in memory while it runs.
// Sign-in accepts only the Facebook stand-in's access tokens "fbstandin-<facebook id>"; the
// PlayerIO user id is then "fb<facebook id>".
// Each push delivery is kept by device id (the endpoint's identifier) until the Google Cloud Messaging
// stand-in on that device takes it: GET /push/<device id> answers a JSON array of key/value objects.
// Usage: PlayerIOServer [--api-port 8180] [--room-port 8184]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using PlayerIOClient;
using PlayerIOClient.Internal;
using static PlayerIOClient.Internal.NetworkServices;
using ProtoMessage = PlayerIOClient.Internal.Message;
using RoomMessage = PlayerIOClient.Message;

namespace PlayerIOServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int apiPort = 8180, roomPort = 8184;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--api-port") apiPort = int.Parse(args[i + 1]);
                else if (args[i] == "--room-port") roomPort = int.Parse(args[i + 1]);
                else { Console.Error.WriteLine("Usage: PlayerIOServer [--api-port N] [--room-port N]"); return; }
            }
            Start(apiPort, roomPort);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts a server on 127.0.0.1; every console line goes to log (default Console.WriteLine).</summary>
        public static Server Start(int apiPort, int roomPort, Action<string> log = null)
        {
            return new Server(apiPort, roomPort, log ?? Console.WriteLine);
        }
    }

    public class Server
    {
        private const string Delimiter = "#";
        private const string TokenPrefix = "fbstandin-";

        private class User
        {
            public readonly SortedDictionary<int, List<KeyValuePair<string, object>>> Levels = new SortedDictionary<int, List<KeyValuePair<string, object>>>();
            public readonly List<NotificationsEndpointArgs> Endpoints = new List<NotificationsEndpointArgs>();
            public int Version;
        }

        private readonly object gate = new object(), logGate = new object();
        private readonly Action<string> log;
        private readonly HttpListener http = new HttpListener();
        private readonly TcpListener tcp;
        private readonly int roomPort;
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();   // player token -> user id
        private readonly Dictionary<string, string> joinKeys = new Dictionary<string, string>(); // join key -> user id
        private readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly Dictionary<string, List<Dictionary<string, string>>> deliveries = new Dictionary<string, List<Dictionary<string, string>>>(); // device id -> not taken yet

        internal Server(int apiPort, int roomPort, Action<string> log)
        {
            this.log = log;
            this.roomPort = roomPort;
            http.Prefixes.Add("http://127.0.0.1:" + apiPort + "/");
            http.Start();
            tcp = new TcpListener(IPAddress.Loopback, roomPort);
            tcp.Start();
            new Thread(serveApi) { IsBackground = true }.Start();
            new Thread(serveRooms) { IsBackground = true }.Start();
            Log("PlayerIO stand-in: web API at http://127.0.0.1:" + apiPort + "/<method>, room server at 127.0.0.1:" + roomPort);
        }

        public void Stop()
        {
            try { http.Close(); } catch (Exception) { }
            tcp.Stop();
            lock (gate)
            {
                foreach (TcpClient c in clients) c.Close();
                clients.Clear();
            }
        }

        private void Log(string line)
        {
            lock (logGate) log(line);
        }

        private User userOf(string id)
        {
            User u;
            if (!users.TryGetValue(id, out u)) users[id] = u = new User();
            return u;
        }

        private static string newKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        #region Web API

        private void serveApi()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = http.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => handleApi(context));
            }
        }

        private void handleApi(HttpListenerContext context)
        {
            byte[] answer;
            try
            {
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                string method = context.Request.Url.AbsolutePath.Trim('/');
                string token = context.Request.Headers["playertoken"];
                lock (gate) answer = call(method, body.ToArray(), token);
            }
            catch (Exception e)
            {
                Log("[api] failed: " + e.Message);
                answer = error(ErrorCode.GeneralError, "Bad request: " + e.Message);
            }
            try
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        // Reply layout read by UnityNetworkServices.readHeader: [1, length BE ushort, new token UTF-8] or [0],
        // then [1, result] or [0, PlayerIOErrorArgs].
        private static byte[] reply(string newToken, bool success, ProtoMessage body)
        {
            var s = new MemoryStream();
            if (newToken == null) s.WriteByte(0);
            else
            {
                byte[] t = Encoding.UTF8.GetBytes(newToken);
                s.WriteByte(1);
                s.WriteByte((byte)(t.Length >> 8));
                s.WriteByte((byte)t.Length);
                s.Write(t, 0, t.Length);
            }
            s.WriteByte(success ? (byte)1 : (byte)0);
            byte[] b = Serializer.Serialize(body);
            s.Write(b, 0, b.Length);
            return s.ToArray();
        }

        private static byte[] ok(ProtoMessage result) { return reply(null, true, result); }

        private static byte[] error(ErrorCode code, string text)
        {
            return reply(null, false, new PlayerIOErrorArgs { Code = (int)code, ErrorMessage = text });
        }

        private static T parse<T>(byte[] body) where T : ProtoMessage, new()
        {
            // One 0 byte stands for an empty body.
            if (body.Length == 0 || (body.Length == 1 && body[0] == 0)) return new T();
            return Serializer.Deserialize<T>(new MemoryStream(body));
        }

        private byte[] call(string method, byte[] body, string token)
        {
            if (method == "418") return facebookOAuthConnect(parse<FacebookOAuthConnectArgs>(body));
            if (method.StartsWith("push/")) return takeDeliveries(method.Substring("push/".Length));
            string user;
            if (token == null || !tokens.TryGetValue(token, out user))
            {
                Log("[api] " + method + " refused: unknown player token");
                return error(ErrorCode.AccessDenied, "Unknown or missing player token; connect first");
            }
            switch (method)
            {
                case "27": return createJoinRoom(user, parse<CreateJoinRoomArgs>(body));
                case "103": return loadMyPlayerObject(user);
                case "213":
                    Log("[api] 213 NotificationsRefresh " + user);
                    return ok(new NotificationsRefreshResult { Version = version(user), Endpoints = new List<NotificationsEndpointArgs>(userOf(user).Endpoints) });
                case "216": return registerEndpoints(user, parse<NotificationsRegisterEndpointsArgs>(body));
                case "219": return send(user, parse<SendNotificationsArgs>(body));
            }
            Log("[api] unknown method " + method + " from " + user);
            return error(ErrorCode.GeneralError, "Unknown method " + method);
        }

        private byte[] facebookOAuthConnect(FacebookOAuthConnectArgs args)
        {
            string accessToken = args.AccessToken ?? "";
            if (!accessToken.StartsWith(TokenPrefix) || accessToken.Length == TokenPrefix.Length)
            {
                Log("[api] 418 FacebookOAuthConnect refused: not a Facebook stand-in token");
                return error(ErrorCode.InvalidAuth, "Invalid Facebook access token");
            }
            string facebookId = accessToken.Substring(TokenPrefix.Length);
            string user = "fb" + facebookId;
            string token = newKey();
            tokens[token] = user;
            Log("[api] 418 FacebookOAuthConnect " + user);
            return reply(token, true, new FacebookOAuthConnectResult { Token = token, UserId = user, FacebookUserId = facebookId });
        }

        private byte[] createJoinRoom(string user, CreateJoinRoomArgs args)
        {
            // Only the room id is read from the arguments here; the room type and any other
            // arguments are ignored. Real PlayerIO uses the room type to choose the server code to
            // run, and a request naming an existing room joins that shared room. Here every join
            // gets a private connection that only answers its own messages.
            string roomId = string.IsNullOrEmpty(args.RoomId) ? "room-" + newKey().Substring(0, 8) : args.RoomId;
            string joinKey = newKey();
            joinKeys[joinKey] = user;
            Log("[api] 27 CreateJoinRoom " + user + " room " + roomId);
            return ok(new CreateJoinRoomInfo
            {
                RoomId = roomId,
                JoinKey = joinKey,
                Endpoints = new List<EndpointArgs> { new EndpointArgs { Address = "127.0.0.1", Port = roomPort } }
            });
        }

        private byte[] loadMyPlayerObject(string user)
        {
            var properties = new List<ObjectPropertyArgs>();
            User u = userOf(user);
            if (u.Levels.Count > 0)
            {
                var levels = u.Levels.Select(l => property(l.Key.ToString(), objectValue(l.Value.Select(f => property(f.Key, value(f.Value))))));
                properties.Add(property("levels", objectValue(levels)));
            }
            Log("[api] 103 LoadMyPlayerObject " + user + " (" + u.Levels.Count + " level(s))");
            return ok(new LoadMyPlayerObjectResult { PlayerObject = new DatabaseObjectArgs { Key = user, Version = "1", Properties = properties } });
        }

        private static ObjectPropertyArgs property(string name, ValueObjectArgs value)
        {
            return new ObjectPropertyArgs { Name = name, Value = value };
        }

        private static ValueObjectArgs objectValue(IEnumerable<ObjectPropertyArgs> properties)
        {
            return new ValueObjectArgs { ValueType = ObjectValueType.Obj, ObjectProperties = properties.ToList() };
        }

        private static ValueObjectArgs value(object v)
        {
            if (v is int) return new ValueObjectArgs { ValueType = ObjectValueType.Int, IntValue = (int)v };
            if (v is uint) return new ValueObjectArgs { ValueType = ObjectValueType.UInt, UIntValue = (uint)v };
            if (v is long) return new ValueObjectArgs { ValueType = ObjectValueType.Long, LongValue = (long)v };
            if (v is bool) return new ValueObjectArgs { ValueType = ObjectValueType.Bool, BoolValue = (bool)v };
            if (v is float) return new ValueObjectArgs { ValueType = ObjectValueType.Float, FloatValue = (float)v };
            if (v is double) return new ValueObjectArgs { ValueType = ObjectValueType.Double, DoubleValue = (double)v };
            if (v is byte[]) return new ValueObjectArgs { ValueType = ObjectValueType.ByteArray, ByteArrayValue = (byte[])v };
            return new ValueObjectArgs { ValueType = ObjectValueType.String, StringValue = (string)v };
        }

        private string version(string user)
        {
            return "v" + userOf(user).Version;
        }

        private byte[] registerEndpoints(string user, NotificationsRegisterEndpointsArgs args)
        {
            List<NotificationsEndpointArgs> mine = userOf(user).Endpoints;
            foreach (NotificationsEndpointArgs e in args.Endpoints ?? new List<NotificationsEndpointArgs>())
            {
                int i = mine.FindIndex(m => m.Type == e.Type && m.Identifier == e.Identifier);
                if (i >= 0) mine[i] = e; else mine.Add(e);
                Log("[api] 216 NotificationsRegisterEndpoints " + user + ": " + e.Type + " " + e.Identifier + (e.Enabled ? "" : " (disabled)"));
            }
            userOf(user).Version++;
            return ok(new NotificationsRegisterEndpointsResult { Version = version(user), Endpoints = new List<NotificationsEndpointArgs>(mine) });
        }

        private byte[] send(string user, SendNotificationsArgs args)
        {
            List<NotificationArgs> notifications = args.Notifications ?? new List<NotificationArgs>();
            Log("[api] 219 NotificationsSend from " + user + ": " + notifications.Count + " notification(s)");
            foreach (NotificationArgs n in notifications)
            {
                User recipient;
                if (n.Recipient == null || !users.TryGetValue(n.Recipient, out recipient)) continue;
                List<KeyValuePairArgs> pairs = n.Data ?? new List<KeyValuePairArgs>();
                string data = string.Join(", ", pairs.Select(d => d.Key + "=" + d.Value));
                var fields = new Dictionary<string, string>();
                foreach (KeyValuePairArgs d in pairs) fields[d.Key] = d.Value;
                foreach (NotificationsEndpointArgs e in recipient.Endpoints)
                    if (e.Enabled && e.Type == n.EndpointType)
                    {
                        Log("[push] to " + n.Recipient + " via " + e.Type + " device " + e.Identifier + " : " + data);
                        List<Dictionary<string, string>> waiting;
                        if (!deliveries.TryGetValue(e.Identifier, out waiting)) deliveries[e.Identifier] = waiting = new List<Dictionary<string, string>>();
                        waiting.Add(fields);
                    }
            }
            return ok(new NotificationsSendResult());
        }

        private byte[] takeDeliveries(string device)
        {
            List<Dictionary<string, string>> waiting;
            if (!deliveries.Remove(device, out waiting)) waiting = new List<Dictionary<string, string>>();
            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(waiting));
        }

        #endregion

        #region Room server

        private void serveRooms()
        {
            while (true)
            {
                TcpClient client;
                try { client = tcp.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (gate) clients.Add(client);
                new Thread(() => serveRoom(client)) { IsBackground = true }.Start();
            }
        }

        private void serveRoom(TcpClient client)
        {
            string user = null;
            try
            {
                NetworkStream s = client.GetStream();
                if (s.ReadByte() != (byte)ConnectionType.Binary) return;
                RoomMessage join = RoomMessage.ReadFrame(s);
                if (join != null && join.Type == "join" && join.Count > 0 && join[0] is string)
                    lock (gate)
                        if (joinKeys.TryGetValue((string)join[0], out user)) joinKeys.Remove((string)join[0]);
                if (user == null)
                {
                    Log("[room] join refused: unknown join key");
                    write(s, new RoomMessage("playerio.joinresult", false, (int)ErrorCode.AccessDenied, "Unknown join key"));
                    return;
                }
                write(s, new RoomMessage("playerio.joinresult", true));
                Log("[room] join " + user);
                for (RoomMessage m; (m = RoomMessage.ReadFrame(s)) != null; )
                {
                    RoomMessage answer;
                    lock (gate) answer = handle(user, m);
                    if (answer != null) write(s, answer);
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException || e is SocketException)) Log("[room] " + user + " failed: " + e.Message);
            }
            finally
            {
                lock (gate) clients.Remove(client);
                client.Close();
                if (user != null) Log("[room] " + user + " left");
            }
        }

        private static void write(Stream s, RoomMessage m)
        {
            byte[] frame = m.ToFrame();
            s.Write(frame, 0, frame.Length);
        }

        private static List<object> values(RoomMessage m)
        {
            var list = new List<object>();
            for (uint i = 0; i < m.Count; i++) list.Add(m[i]);
            return list;
        }

        private RoomMessage handle(string user, RoomMessage m)
        {
            List<object> v = values(m);
            int hash = v.FindIndex(x => Delimiter.Equals(x));
            if (m.Type == "saveLevelData")
            {
                // ["level", name..., "#", level number, value...]
                if (hash < 1 || v.Count != 2 * hash + 1 || !"level".Equals(v[0]) || !(v[hash + 1] is int) || v.Take(hash).Any(x => !(x is string)))
                {
                    Log("[room] saveLevelData from " + user + " refused: bad layout");
                    return new RoomMessage("saveLevelData", false, "Expected level, names, #, level number, values");
                }
                int level = (int)v[hash + 1];
                var record = new List<KeyValuePair<string, object>>();
                for (int i = 1; i < hash; i++) record.Add(new KeyValuePair<string, object>((string)v[i], v[hash + 1 + i]));
                userOf(user).Levels[level] = record;
                Log("[room] saveLevelData " + user + " level " + level + ": " + string.Join(", ", record.Select(f => f.Key + "=" + f.Value)));
                return new RoomMessage("saveLevelData", true);
            }
            if (m.Type == "getPlayersData")
            {
                // [level or -1, id..., "#", field...]; no fields means all of them.
                if (hash < 1 || !(v[0] is int))
                {
                    Log("[room] getPlayersData from " + user + " refused: bad layout");
                    return new RoomMessage("getPlayersData");
                }
                int wanted = (int)v[0];
                List<string> ids = v.Skip(1).Take(hash - 1).OfType<string>().ToList();
                List<string> fields = v.Skip(hash + 1).OfType<string>().ToList();
                var answer = new RoomMessage("getPlayersData");
                int records = 0;
                foreach (string id in ids)
                {
                    User u;
                    if (!users.TryGetValue(id, out u)) continue;
                    foreach (var level in u.Levels)
                    {
                        if (wanted != -1 && level.Key != wanted) continue;
                        var names = new List<object> { "level", "playerId" };
                        var data = new List<object> { level.Key, id };
                        foreach (var f in level.Value)
                        {
                            if (f.Key == "level" || f.Key == "playerId" || (fields.Count > 0 && !fields.Contains(f.Key))) continue;
                            names.Add(f.Key);
                            data.Add(f.Value);
                        }
                        foreach (object x in names) answer.Add(x);
                        answer.Add(Delimiter);
                        foreach (object x in data) answer.Add(x);
                        answer.Add(Delimiter);
                        records++;
                    }
                }
                Log("[room] getPlayersData " + user + ": level " + wanted + ", " + ids.Count + " id(s) -> " + records + " record(s)");
                return answer;
            }
            Log("[room] " + user + " sent unknown message " + m.Type);
            return null;
        }

        #endregion
    }
}
