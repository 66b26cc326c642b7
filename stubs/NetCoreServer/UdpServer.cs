// Stand-in for the NetCoreServer package (no registry serves it here): the part of UdpServer that
// HBServer uses. Start binds the address and calls OnStarted; each ReceiveAsync reads one datagram
// and hands it to OnReceived; SendAsync sends and then calls OnSent; socket errors go to OnError.
using System.Net;
using System.Net.Sockets;

namespace NetCoreServer
{
    public class UdpServer
    {
        private readonly IPEndPoint endpoint;
        private readonly byte[] receiveBuffer = new byte[65536];
        private Socket socket;

        public UdpServer(IPAddress address, int port) => endpoint = new IPEndPoint(address, port);

        public bool Start()
        {
            socket = new Socket(endpoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(endpoint);
            OnStarted();
            return true;
        }

        public void ReceiveAsync() => Run(async () =>
        {
            var result = await socket.ReceiveFromAsync(receiveBuffer, SocketFlags.None, new IPEndPoint(IPAddress.Any, 0));
            OnReceived(result.RemoteEndPoint, receiveBuffer, 0, result.ReceivedBytes);
        });

        public bool SendAsync(EndPoint endpoint, byte[] buffer, long offset, long size)
        {
            Run(async () =>
            {
                int sent = await socket.SendToAsync(buffer.AsMemory((int)offset, (int)size), SocketFlags.None, endpoint);
                OnSent(endpoint, sent);
            });
            return true;
        }

        private async void Run(Func<Task> operation)
        {
            try
            {
                await operation();
            }
            catch (SocketException e)
            {
                OnError(e.SocketErrorCode);
            }
        }

        protected virtual void OnStarted() { }
        protected virtual void OnReceived(EndPoint endpoint, byte[] buffer, long offset, long size) { }
        protected virtual void OnSent(EndPoint endpoint, long sent) { }
        protected virtual void OnError(SocketError error) { }
    }
}
