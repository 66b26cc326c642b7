/*
 * Drives the heartbeat server over real loopback UDP sockets, with a client playing a device that
 * sends packets of various sizes. It checks the size of each reply and which packets raise a
 * progress update. A 239-byte announcement should be acked with 13 bytes and reported, a 136-byte
 * beat acked with 80 bytes but not reported, and a 100-byte packet ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LT.NASetup64.ZoneController.Classes;
using Xunit;
using ZoneController.classes;

namespace ZoneController.Tests
{
    public class HeartbeatTests
    {
        // A device's announcement: NUL-padded text, the MAC at 4, the name at 22, the firmware
        // version at 86 and the device number at 118.
        private static byte[] Announcement(string mac, string name, string firmware, string number)
        {
            var packet = new byte[239];
            Encoding.UTF8.GetBytes(mac).CopyTo(packet, 4);
            Encoding.UTF8.GetBytes(name).CopyTo(packet, 22);
            Encoding.UTF8.GetBytes(firmware).CopyTo(packet, 86);
            Encoding.UTF8.GetBytes(number).CopyTo(packet, 118);
            return packet;
        }

        /// <summary>
        /// Waits for one reply and returns its length, or null when the receive timeout expires,
        /// since a timed-out Receive throws SocketException.
        /// </summary>
        private static int? AckSize(UdpClient device, int milliseconds = 5000)
        {
            device.Client.ReceiveTimeout = milliseconds;
            try
            {
                IPEndPoint from = null;
                return device.Receive(ref from).Length;
            }
            catch (SocketException)
            {
                return null;
            }
        }

        [Fact]
        public async Task Announcement_and_beat_are_acked_and_other_sizes_ignored()
        {
            int port;
            // Binds an ephemeral port and releases it, so the server can start on a port that was
            // just free.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var server = new HBServer(IPAddress.Loopback, port);
            var updates = new BlockingCollection<DeviceHeartbeat>();
            // Updates are queued so the test thread can wait for one with a timeout instead of
            // polling.
            server.OnProgressUpdate += updates.Add;
            server.Start();

            using var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var endpoint = new IPEndPoint(IPAddress.Loopback, port);

            await device.SendAsync(Announcement("02:00:00:00:00:01", "Lobby", "V5.1.1", "7"), endpoint);
            Assert.Equal(13, AckSize(device));
            Assert.True(updates.TryTake(out DeviceHeartbeat heartbeat, 5000));
            Assert.Equal(("02:00:00:00:00:01", "127.0.0.1", "Lobby", "V5.1.1", "7"),
                (heartbeat.Mac, heartbeat.LocalIP, heartbeat.DeviceName, heartbeat.FirmwareVersion, heartbeat.DeviceNumber));

            await device.SendAsync(new byte[136], endpoint);
            Assert.Equal(80, AckSize(device));

            await device.SendAsync(new byte[100], endpoint);
            // A short wait is enough to show there is no reply. The beat that follows checks that
            // the server still answers after ignoring a packet.
            Assert.Null(AckSize(device, 500));
            await device.SendAsync(new byte[136], endpoint);
            Assert.Equal(80, AckSize(device));
            Assert.Empty(updates);
        }
    }
}
