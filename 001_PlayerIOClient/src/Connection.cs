/*
 * Opens a room connection on a background thread that connects over TCP, sends a protocol byte and
 * a join frame, waits for the join result and then reads frames until the socket ends. The worker
 * never calls user code itself. Every callback, message event and the final closed flag go through
 * ActionQueue.Post, so they run on the main loop in the order the worker produced them. The joined
 * and closed flags together give Connected.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using PlayerIOClient.Internal;

namespace PlayerIOClient
{
    /// <summary>
    /// A joined room over TCP. A worker thread connects, joins and reads frames; everything it learns
    /// reaches the caller through ActionQueue, in the engine's main loop and in arrival order.
    /// </summary>
    public class Connection
    {
        public event MessageReceivedEventHandler OnMessage;

        private readonly TcpClient tcp = new TcpClient();
        private Stream stream;
        private bool joined;
        private bool closed;

        internal Connection()
        {
        }

        /// <summary>
        /// True from the join result until the server closes the socket or Disconnect is called.
        /// </summary>
        public bool Connected { get { return joined && !closed; } }

        internal void Open(string address, int port, string joinKey, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            // Creates the queue's runner on the calling thread before the worker starts, since a
            // runner created after the worker had posted would drop those posts.
            ActionQueue.Runner();
            var thread = new Thread(() => run(address, port, joinKey, successCallback, errorCallback));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Send(string type, params object[] parameters)
        {
            Send(new Message(type, parameters));
        }

        public void Send(Message message)
        {
            byte[] frame = message.ToFrame();
            if (!Connected) return;
            try
            {
                stream.Write(frame, 0, frame.Length);
            }
            catch (Exception)
            {
                Disconnect();
            }
        }

        public void Disconnect()
        {
            closed = true;
            tcp.Close();
        }

        private void run(string address, int port, string joinKey, Callback<Connection> successCallback, Callback<PlayerIOError> errorCallback)
        {
            bool answered = false;
            try
            {
                tcp.Connect(address, port);
                stream = tcp.GetStream();
                stream.WriteByte((byte)ConnectionType.Binary);
                byte[] join = new Message("join", joinKey).ToFrame();
                stream.Write(join, 0, join.Length);

                Message result = Message.ReadFrame(stream);
                // Anything other than a join result whose first value is a bool counts as no
                // answer, so the catch below reports it as a network error.
                if (result == null || result.Type != "playerio.joinresult" || result.Count < 1 || !(result[0] is bool))
                    throw new IOException("The room server did not answer the join");
                answered = true;
                if (!(bool)result[0])
                {
                    // A refused join takes its code from value 1 when that is an int, and its text
                    // from value 2. For example (false, 1, "full") gives AccessDenied with the
                    // text "full".
                    var error = new PlayerIOError(result.Count > 1 && result[1] is int ? (ErrorCode)(int)result[1] : ErrorCode.GeneralError,
                        result.Count > 2 ? result[2] as string : "Join refused");
                    tcp.Close();
                    ActionQueue.Post(() => { if (errorCallback != null) errorCallback(error); });
                    return;
                }
                ActionQueue.Post(() =>
                {
                    // If Disconnect ran before this action, joined stays false and the success
                    // callback is not invoked.
                    if (closed) return;
                    joined = true;
                    if (successCallback != null) successCallback(this);
                });

                Message message;
                while ((message = Message.ReadFrame(stream)) != null)
                {
                    // A fresh local is taken per frame because the lambda would otherwise capture
                    // message, which the next ReadFrame overwrites before the main loop runs the
                    // action.
                    Message received = message;
                    ActionQueue.Post(() =>
                    {
                        MessageReceivedEventHandler handler = OnMessage;
                        if (!closed && handler != null) handler(this, received);
                    });
                }
            }
            catch (Exception e)
            {
                // Once the join was answered, a read error ends the loop the same way a clean
                // close does.
                if (!answered)
                {
                    tcp.Close();
                    var error = new PlayerIOError(ErrorCode.NetworkIssue, "Unable to connect to the room server at " + address + ":" + port + ": " + e.Message);
                    ActionQueue.Post(() => { if (errorCallback != null) errorCallback(error); });
                    return;
                }
            }
            tcp.Close();
            // Posted rather than set here, so messages queued before the close are still delivered
            // while Connected is true.
            ActionQueue.Post(() => { closed = true; });
        }
    }
}
