// Stand-in for the NASetup64 device library (no registry serves it here). It talks to the zone
// devices, or to the device stand-in in stubs/DeviceStandIn, over UDP. A request is one datagram:
// a line "OPERATION|MAC" and then its body; each device that it reaches answers with a line "OK" or
// "ERR" and then its body. Settings travel as the DeviceEx2 payload.
using System.Net;
using System.Net.Sockets;
using System.Text;
using LT.NASetup64.ZoneController.Classes;

namespace LT.NASetup64.ZoneController
{
    public class NASetup64
    {
        // The search (broadcast) address and the device port: the environment variables
        // NASETUP64_ADDRESS and NASETUP64_PORT point them elsewhere, e.g. at 127.0.0.1.
        private static IPAddress SearchAddress =>
            IPAddress.Parse(Environment.GetEnvironmentVariable("NASETUP64_ADDRESS") ?? IPAddress.Broadcast.ToString());

        private static int DevicePort => int.Parse(Environment.GetEnvironmentVariable("NASETUP64_PORT") ?? "9610");

        /// <summary>Every device that answers the search within a second and a half.</summary>
        public List<DeviceInfo> NpSearchAll() =>
            Exchange(SearchAddress, "SEARCH", "", null, true).Select(a => ToInfo(a.From, a.Body)).ToList();

        /// <summary>The device at that address, or null.</summary>
        public static DeviceInfo NpSearchOne(string ip) =>
            Address(ip) is IPAddress to ? Exchange(to, "SEARCH", "", null, false).Select(a => ToInfo(a.From, a.Body)).FirstOrDefault() : null;

        /// <summary>The settings read through the search address, addressed by MAC; null without an answer.</summary>
        public static DeviceEx2 NpReadSettingEx(DeviceInfo info) => Read(SearchAddress, info.Mac, info.FirmwareVersion);

        /// <summary>The settings read straight from that address; null for an unusable address or no answer.</summary>
        public static DeviceEx2 NpReadSettingExWithIP(string ip, string version) => Address(ip) is IPAddress to ? Read(to, "", version) : null;

        public static int NpLogIn(DeviceEx2 device, bool broadcast, string password) =>
            Command(device, broadcast, "LOGIN", Encoding.UTF8.GetBytes(password ?? ""));

        public static int NpWriteSettingEx(DeviceEx2 device, bool broadcast) =>
            Command(device, broadcast, "WRITE", device.getOriginalPayload());

        public static int NpLogOut(DeviceEx2 device, bool broadcast) => Command(device, broadcast, "LOGOUT", null);

        /// <summary>Sends the numbered "address|description" entries to the device at that address.</summary>
        public static int UpdateMulticastList(string ip, Dictionary<int, string> list) => SendList(ip, "MCAST", list);

        /// <summary>Sends the numbered "sip|description|group" entries to the device at that address.</summary>
        public static int UpdateContactList(string ip, Dictionary<int, string> list) => SendList(ip, "CONTACTS", list);

        private static IPAddress Address(string ip) => IPAddress.TryParse(ip?.Trim(), out IPAddress address) ? address : null;

        private static DeviceEx2 Read(IPAddress to, string mac, string version) =>
            Exchange(to, "READ", mac, null, false).Select(a => new DeviceEx2(a.Body, version)).FirstOrDefault();

        // Broadcast goes through the search address by MAC; otherwise to the device's address, the
        // one that setOldLocalIP recorded before a new LocalIP was set.
        private static int Command(DeviceEx2 device, bool broadcast, string operation, byte[] body)
        {
            IPAddress to = broadcast ? SearchAddress : Address(device.OldLocalIP ?? device.getLocalIP());
            return to != null && Exchange(to, operation, device.Mac, body, false).Count == 1 ? 1 : 0;
        }

        private static int SendList(string ip, string operation, Dictionary<int, string> list)
        {
            string lines = string.Concat(list.Select(entry => entry.Key + "=" + entry.Value + "\n"));
            return Address(ip) is IPAddress to && Exchange(to, operation, "", Encoding.UTF8.GetBytes(lines), false).Count == 1 ? 1 : 0;
        }

        private static DeviceInfo ToInfo(IPEndPoint from, byte[] payload)
        {
            var device = new DeviceEx2(payload, "");
            return new DeviceInfo
            {
                Mac = device.Mac,
                LocalIP = device.getLocalIP(),
                DeviceName = device.getDeviceName(),
                DeviceNumber = device.getDeviceNumber(),
                DeviceTypeName = device.DeviceTypeName,
                FirmwareVersion = device.FirmwareVersion,
                OEMBoard = device.OEMBoard,
                // A device that does not answer from the address it reports is reached by broadcast.
                USE_BROADCAST = from.Address.ToString() != device.getLocalIP(),
            };
        }

        /// <summary>
        /// Sends one request and gathers the bodies of the "OK" answers: every answer within the
        /// time when all is set, else the first one.
        /// </summary>
        private static List<(IPEndPoint From, byte[] Body)> Exchange(IPAddress to, string operation, string mac, byte[] body, bool all)
        {
            var answers = new List<(IPEndPoint, byte[])>();
            var buffer = new byte[65536];
            DateTime end = DateTime.UtcNow.AddMilliseconds(all ? 1500 : 2000);
            try
            {
                using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true };
                socket.Bind(new IPEndPoint(IPAddress.Any, 0));
                socket.SendTo([.. Encoding.UTF8.GetBytes(operation + "|" + mac + "\n"), .. body ?? []], new IPEndPoint(to, DevicePort));
                while ((all || answers.Count == 0) && DateTime.UtcNow < end)
                {
                    socket.ReceiveTimeout = Math.Max(1, (int)(end - DateTime.UtcNow).TotalMilliseconds);
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int size = socket.ReceiveFrom(buffer, ref from);
                    int newline = Array.IndexOf(buffer, (byte)'\n', 0, size);
                    if (newline > 0 && Encoding.UTF8.GetString(buffer, 0, newline) == "OK")
                    {
                        answers.Add(((IPEndPoint)from, buffer[(newline + 1)..size]));
                    }
                    else if (!all)
                    {
                        break;
                    }
                }
            }
            catch (SocketException)
            {
                // No (further) answer in time, or the address cannot be reached.
            }
            return answers;
        }
    }
}
