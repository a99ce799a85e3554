/*
 * Tests the client's wire handling in three ways: protobuf objects and room message frames are
 * round-tripped in memory, and a development room is joined over a loopback TCP listener. A nested
 * database object is serialized behind unknown fields of every wire type, then read back and
 * converted, with every value type checked. The join and sign-in tests change static client state
 * such as PlayerIO.ApiEndpoint. They step the engine on the test thread through RunFramesUntil,
 * which is where the success and error callbacks run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using PlayerIOClient;
using PlayerIOClient.Internal;
using Xunit;
using Message = PlayerIOClient.Message;
using NS = PlayerIOClient.Internal.NetworkServices;

// The client's own wire rules: protobuf messages, room frames, and joining a room over TCP.
public class PlayerIOClientTests
{
    /// <summary>
    /// Sets the value's type before the callback fills it, so each property line only has to assign
    /// the one field that its type uses.
    /// </summary>
    static NS.ObjectPropertyArgs Prop(string name, NS.ObjectValueType type, Action<NS.ValueObjectArgs> set)
    {
        var value = new NS.ValueObjectArgs { ValueType = type };
        set(value);
        return new NS.ObjectPropertyArgs { Name = name, Value = value };
    }

    [Fact]
    public void NestedMessageKeepsValuesAndSkipsUnknownFields()
    {
        var level = new List<NS.ObjectPropertyArgs> {
            Prop("score", NS.ObjectValueType.Int, v => v.IntValue = -5),
            Prop("time", NS.ObjectValueType.Float, v => v.FloatValue = 1.5f) };
        var obj = new NS.DatabaseObjectArgs { Key = "me", Creator = 7, Properties = new List<NS.ObjectPropertyArgs> {
            Prop("levels", NS.ObjectValueType.Obj, v => v.ObjectProperties = new List<NS.ObjectPropertyArgs> {
                Prop("3", NS.ObjectValueType.Obj, w => w.ObjectProperties = level) }),
            Prop("big", NS.ObjectValueType.Long, v => v.LongValue = -1L << 40),
            Prop("d", NS.ObjectValueType.Double, v => v.DoubleValue = -2.25),
            Prop("u", NS.ObjectValueType.UInt, v => v.UIntValue = uint.MaxValue),
            Prop("on", NS.ObjectValueType.Bool, v => v.BoolValue = true),
            Prop("raw", NS.ObjectValueType.ByteArray, v => v.ByteArrayValue = new byte[] { 1, 2 }),
            Prop("name", NS.ObjectValueType.String, v => v.StringValue = "Ana"),
            Prop("list", NS.ObjectValueType.Array, v => v.ArrayProperties = new List<NS.ArrayPropertyArgs> {
                new NS.ArrayPropertyArgs { Index = 1, Value = new NS.ValueObjectArgs { ValueType = NS.ObjectValueType.Int, IntValue = 9 } } }) } };

        // Unknown fields of every wire type in front: varint 15, fixed64 14, fixed32 13, bytes 12, group 11.
        byte[] unknown = { 15 << 3, 0x96, 0x01, 14 << 3 | 1, 1, 2, 3, 4, 5, 6, 7, 8, 13 << 3 | 5, 1, 2, 3, 4,
            12 << 3 | 2, 2, 9, 9, 11 << 3 | 3, 8, 1, 11 << 3 | 4 };
        // The unknown bytes come first, so the reader must skip all five wire types before it
        // reaches Key. The group skip ends at the end-group tag (11 << 3 | 4) after its inner
        // varint field (tag 8, value 1).
        var back = Serializer.Deserialize<NS.DatabaseObjectArgs>(new MemoryStream(unknown.Concat(Serializer.Serialize(obj)).ToArray()));

        Assert.Equal("me", back.Key);
        Assert.Equal(7u, back.Creator);
        DatabaseObject db = Converter.Convert(back);
        var saved = (DatabaseObject)((DatabaseObject)db["levels"])["3"];
        // Expects the nested object to list its properties in the order they were sent: score,
        // then time.
        Assert.Equal(new object[] { -5, 1.5f }, saved.Select(p => p.Value).ToArray());
        Assert.Equal(-1L << 40, db["big"]);
        Assert.Equal(-2.25, db["d"]);
        Assert.Equal(uint.MaxValue, db["u"]);
        Assert.Equal(true, db["on"]);
        Assert.Equal(new byte[] { 1, 2 }, db["raw"]);
        Assert.Equal("Ana", db["name"]);
        // Only index 1 was sent, so the array comes back with two slots and null at index 0.
        Assert.Equal(new object[] { null, 9 }, db["list"]);
        // A key that is not present reads as null rather than throwing.
        Assert.Null(db["missing"]);

        // A negative int32 is sign-extended to a ten-byte varint.
        Assert.Equal(11, Serializer.Serialize(new NS.PlayerIOErrorArgs { Code = -1 }).Length);
        // The tag byte is field 1 with wire type varint followed by value 5, and the test expects
        // this input to be rejected rather than skipped like the unknown fields above.
        Assert.Throws<PlayerIOClient.Internal.ProtocolBuffer.InvalidProtocolBufferException>(() =>
            Serializer.Deserialize<NS.DatabaseObjectArgs>(new MemoryStream(new byte[] { 1 << 3 | 0, 5 })));
    }

    [Fact]
    public void RoomFramesKeepEveryValueType()
    {
        // The first four bytes hold the big-endian length of the 11 bytes that follow, so the
        // whole frame is 15 bytes.
        Assert.Equal(new byte[] { 0, 0, 0, 11, 0, 0, 0, 0, 1, (byte)'t', 1, 0, 0, 0, 1 }, new Message("t", 1).ToFrame());
        // Carries one argument of each value type, plus a non-ASCII string and an empty string at
        // the end.
        var sent = new Message("all", "text ü", -3, 4u, -5L, true, 1.25f, -2.5, new byte[] { 1, 2, 3 }, "");
        var stream = new MemoryStream();
        // Writes both frames back to back in one stream, so the reader has to stop exactly at the
        // end of the first frame.
        foreach (var m in new[] { sent, new Message("empty") }) stream.Write(m.ToFrame());
        stream.Position = 0;

        Message got = Message.ReadFrame(stream);
        Assert.Equal("all", got.Type);
        Assert.Equal(sent.Count, got.Count);
        for (uint i = 0; i < sent.Count; i++)
        {
            // Compares types as well as values, so that a uint 4 read back as an int or a long
            // would fail here.
            Assert.Equal(sent[i].GetType(), got[i].GetType());
            Assert.Equal(sent[i], got[i]);
        }
        Message empty = Message.ReadFrame(stream);
        Assert.Equal("empty", empty.Type);
        Assert.Equal(0u, empty.Count);
        // At the end of the stream ReadFrame returns null instead of throwing.
        Assert.Null(Message.ReadFrame(stream));
    }

    // Answers method 27 at once, checking it asks for a development room.
    class RoomChannel : NS
    {
        /// <summary>
        /// Read again on each Call, so the test can switch the key between the two joins.
        /// </summary>
        public string JoinKey;
        /// <summary>
        /// The synchronous form throws, so the join passes only if Multiplayer uses the callback
        /// form.
        /// </summary>
        public override O Call<A, O, E>(int method, A args) { throw new NotSupportedException(); }
        public override void Call<A, O, E>(int method, A args, Callback<O> success, Callback<E> error)
        {
            Assert.Equal(27, method);
            Assert.True(((NS.CreateJoinRoomArgs)(object)args).IsDevRoom);
            // Calls success before Call returns, so the room lookup finishes at once and only the
            // TCP join is asynchronous.
            success((O)(object)new NS.CreateJoinRoomInfo { RoomId = "r", JoinKey = JoinKey });
        }
        public override string PlayerToken { set { } }
    }

    /// <summary>
    /// Steps the engine in 0.02 s ticks on the calling thread, so queued callbacks run here. The 5
    /// ms sleep lets network threads make progress. After 10 s of real time the test fails.
    /// </summary>
    static void RunFramesUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            UnityEngine.EngineHost.Step(0.02f);
            Thread.Sleep(5);
        }
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void JoinRefusedThenJoinedUntilServerCloses()
    {
        // Port 0 lets the OS choose a free loopback port, which is then read back.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // Accepts exactly two connections, one per CreateJoinRoom call below, and then stops
        // listening.
        var server = Task.Run(() =>
        {
            for (int i = 0; i < 2; i++)
                using (var client = listener.AcceptTcpClient())
                {
                    var s = client.GetStream();
                    // Expects a single connection-type byte of 0 before the join frame.
                    if (s.ReadByte() != 0) throw new InvalidDataException("no connection type");
                    Message join = Message.ReadFrame(s);
                    // Accepts only when the first argument is "good", which is the JoinKey that
                    // RoomChannel hands out.
                    bool ok = join.Type == "join" && (string)join[0] == "good";
                    s.Write((ok ? new Message("playerio.joinresult", true)
                        : new Message("playerio.joinresult", false, (int)ErrorCode.AccessDenied, "not you")).ToFrame());
                    // Sends one message and then disposes the client, so the connection is
                    // expected to end up disconnected.
                    if (ok) s.Write(new Message("hello", 42).ToFrame());
                }
            listener.Stop();
        });
        int mainThread = Thread.CurrentThread.ManagedThreadId;
        var channel = new RoomChannel { JoinKey = "bad" };
        // DevelopmentServer sends the join to the loopback listener instead of an address returned
        // by the room lookup.
        var multiplayer = new Multiplayer(channel) { DevelopmentServer = new ServerEndpoint("127.0.0.1", port) };

        PlayerIOError refused = null;
        multiplayer.CreateJoinRoom(null, "game", true, null, null, c => Assert.Fail("joined"), e => refused = e);
        RunFramesUntil(() => refused != null);
        // The error code and text in the server's refusal frame come back in the PlayerIOError.
        Assert.Equal(ErrorCode.AccessDenied, refused.ErrorCode);
        Assert.Equal("not you", refused.Message);

        channel.JoinKey = "good";
        Connection connection = null;
        var received = new List<Message>();
        var threads = new HashSet<int>();
        multiplayer.CreateJoinRoom(null, "game", true, null, null, c =>
        {
            threads.Add(Thread.CurrentThread.ManagedThreadId);
            Assert.True(c.Connected);
            connection = c;
            c.OnMessage += (sender, m) => { threads.Add(Thread.CurrentThread.ManagedThreadId); received.Add(m); };
        }, e => Assert.Fail(e.Message));
        // Waits for three things: the connected callback, exactly one message, and the disconnect
        // after the server closes.
        RunFramesUntil(() => connection != null && received.Count == 1 && !connection.Connected);
        Assert.Equal(42, received[0][0]);
        // Every callback ran on the test thread, because RunFramesUntil steps the engine there.
        Assert.Equal(new[] { mainThread }, threads);
        Assert.True(server.Wait(5000));
    }

    // A web API error reply reaches the error callback with the server's code and text; an error
    // report reaches the server.
    [Fact]
    public void SignInErrorReplyReachesTheErrorCallback()
    {
        // Disposing the server at the end stops it.
        using var server = new TestServer();
        // ApiEndpoint is static, so it is pointed at this server for the calls that follow.
        PlayerIO.ApiEndpoint = "http://127.0.0.1:" + server.Api;
        PlayerIOError error = null;
        PlayerIO.QuickConnect.FacebookOAuthConnect("game", "not-a-facebook-token", "", null, c => Assert.Fail("signed in"), e => error = e);
        RunFramesUntil(() => error != null);
        Assert.Equal(ErrorCode.InvalidAuth, error.ErrorCode);
        Assert.Contains("Facebook", error.Message);

        // An error report goes out as method 50 by the callback form, which the Unity transport allows.
        new NS.UnityNetworkServices(PlayerIO.ApiEndpoint).WriteError("game", "failed", "", "", null);
        // TestServer records console lines, and the report counts as arrived once a line starting
        // with "[api] 50 " shows up.
        RunFramesUntil(() => server.Lines.Any(l => l.StartsWith("[api] 50 ")));
    }
}
