// Stand-in for the socket.io client library SocketIO4Net (SocketIOClient.Client), which no
// registry here serves: only the members VCUtility calls, handing the socket.io work on to
// the NuGet package SocketIOClient 3.0.6.
using System;
using System.Threading;
using System.Threading.Tasks;
using SocketIOClient.Messages;

namespace SocketIOClient
{
    public class Client
    {
        private readonly SocketIO socket;

        public Client(string uri)
        {
            socket = new SocketIO(uri);
        }

        public bool IsConnected
        {
            get { return socket.Connected; }
        }

        // Returns once the connection is up, or after 10 s without it.
        public void Connect()
        {
            socket.ConnectAsync();
            for (int i = 0; i < 200 && !socket.Connected; i++)
            {
                Thread.Sleep(50);
            }
        }

        public void Emit(string eventName, object payload)
        {
            socket.EmitAsync(eventName, payload);
        }

        public void On(string eventName, Action<Message> action)
        {
            socket.On(eventName, response => action(new Message(eventName, response.ToString())));
        }

        // Does not wait: the caller may be the thread that delivers this socket's events.
        public void Close()
        {
            Task.Run(() => socket.DisconnectAsync());
        }
    }
}

namespace SocketIOClient.Messages
{
    // An event as received: Json.ToJsonString() gives {"name":"<event>","args":[...]}.
    public class Message
    {
        public Message(string eventName, string args)
        {
            Json = new JsonEncodedEventMessage(eventName, args);
        }

        public JsonEncodedEventMessage Json { get; private set; }
    }

    public class JsonEncodedEventMessage
    {
        private readonly string name;
        private readonly string args;

        public JsonEncodedEventMessage(string name, string args)
        {
            this.name = name;
            this.args = args;
        }

        public string ToJsonString()
        {
            return "{\"name\":\"" + name + "\",\"args\":" + args + "}";
        }
    }
}
