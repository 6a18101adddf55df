// A replacement for the Photon client library (ExitGames.Client.Photon), not served by any registry.
// PhotonPeer really connects over TCP and frames its traffic with PhotonCodec. Where the environment variable
// M2_SERVER (host:port) is set, Connect dials it instead of the address it is given, so that no run dials the
// game's own server addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Tcp = 1
    }

    public enum DebugLevel : byte
    {
        ERROR = 1
    }

    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;

        public object this[byte parameterCode]
        {
            get { return EventData.Find(Parameters, parameterCode); }
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;

        public object this[byte key]
        {
            get { return Find(Parameters, key); }
        }

        // the parameter under that key, null when absent (responses read theirs the same way)
        internal static object Find(Dictionary<byte, object> parameters, byte key)
        {
            object value;
            return parameters != null && parameters.TryGetValue(key, out value) ? value : null;
        }
    }

    public class PhotonPeer
    {
        /// <summary>One connection; a reader thread belongs to it and stops reporting once it is no longer current.</summary>
        private class Link
        {
            public TcpClient Client = new TcpClient();
            public NetworkStream Stream;
        }

        private readonly IPhotonPeerListener listener;
        private readonly object sync = new object();
        private readonly Queue<object> arrived = new Queue<object>();
        private Link link;

        /// <summary>
        /// protocolType is ignored and the link is always TCP, whereas the Photon library picks the
        /// transport from it.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        public bool Connect(string serverAddress, string applicationName)
        {
            string address = Environment.GetEnvironmentVariable("M2_SERVER");
            if (string.IsNullOrEmpty(address))
            {
                address = serverAddress;
            }
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            Link newLink = new Link();
            lock (sync)
            {
                if (link != null)
                {
                    link.Client.Close();
                }
                link = newLink;
            }
            Thread reader = new Thread(() => Run(newLink, address, applicationName));
            reader.IsBackground = true;
            reader.Start();
            return true;
        }

        /// <summary>
        /// This only hands received items to the listener on the caller's thread; unlike the
        /// library's Service, it sends nothing.
        /// </summary>
        public void Service()
        {
            List<object> items;
            lock (sync)
            {
                items = new List<object>(arrived);
                arrived.Clear();
            }
            foreach (object item in items)
            {
                if (item is StatusCode status)
                {
                    listener.OnStatusChanged(status);
                }
                else if (item is OperationResponse response)
                {
                    listener.OnOperationResponse(response);
                }
                else if (item is EventData eventData)
                {
                    listener.OnEvent(eventData);
                }
                else
                {
                    listener.DebugReturn(DebugLevel.ERROR, (string)item);
                }
            }
        }

        /// <summary>
        /// The frame is written to the socket at once on the calling thread, whereas the Photon
        /// library queues the operation and sends it when Service or SendOutgoingCommands runs.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            Link current;
            lock (sync)
            {
                current = link;
            }
            if (current == null || current.Stream == null)
            {
                return false;
            }
            PhotonFrame frame = new PhotonFrame();
            frame.Kind = PhotonFrame.Request;
            frame.Code = customOpCode;
            frame.Parameters = customOpParameters;
            try
            {
                lock (current)
                {
                    PhotonCodec.Write(current.Stream, frame);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        public void Disconnect()
        {
            lock (sync)
            {
                if (link == null)
                {
                    return;
                }
                link.Client.Close();
                link = null;
                arrived.Enqueue(StatusCode.Disconnect);
            }
        }

        /// <summary>Connects, then queues what arrives until the connection ends (on the link's own thread).</summary>
        private void Run(Link current, string address, string applicationName)
        {
            try
            {
                int colon = address.LastIndexOf(':');
                string host = colon < 0 ? address : address.Substring(0, colon);
                int port = colon < 0 ? 5055 : int.Parse(address.Substring(colon + 1));
                current.Client.NoDelay = true;
                current.Client.Connect(host, port);
                NetworkStream stream = current.Client.GetStream();
                PhotonFrame hello = new PhotonFrame();
                hello.Kind = PhotonFrame.Connect;
                hello.DebugMessage = applicationName;
                PhotonCodec.Write(stream, hello);
                lock (sync)
                {
                    if (link != current)
                    {
                        return;
                    }
                    current.Stream = stream;
                    arrived.Enqueue(StatusCode.Connect);
                }
            }
            catch (Exception e)
            {
                Report(current, "Connect to " + address + " failed: " + e.Message, StatusCode.ExceptionOnConnect);
                return;
            }

            try
            {
                PhotonFrame frame;
                while ((frame = PhotonCodec.Read(current.Stream)) != null)
                {
                    object item = ToItem(frame);
                    lock (sync)
                    {
                        if (link != current)
                        {
                            return;
                        }
                        arrived.Enqueue(item);
                    }
                }
                Report(current, null, StatusCode.Disconnect);
            }
            catch (Exception e)
            {
                Report(current, "Connection lost: " + e.Message, StatusCode.Disconnect);
            }
        }

        private void Report(Link current, string message, StatusCode status)
        {
            lock (sync)
            {
                if (link != current)
                {
                    return;
                }
                link = null;
                current.Client.Close();
                if (message != null)
                {
                    arrived.Enqueue(message);
                }
                arrived.Enqueue(status);
            }
        }

        private static object ToItem(PhotonFrame frame)
        {
            if (frame.Kind == PhotonFrame.Event)
            {
                EventData eventData = new EventData();
                eventData.Code = frame.Code;
                eventData.Parameters = frame.Parameters;
                return eventData;
            }
            OperationResponse response = new OperationResponse();
            response.OperationCode = frame.Code;
            response.ReturnCode = frame.ReturnCode;
            response.DebugMessage = frame.DebugMessage;
            response.Parameters = frame.Parameters;
            return response;
        }
    }
}
