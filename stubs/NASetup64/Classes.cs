// Stand-in for the NASetup64 device library's DeviceInfo, Param and DeviceHeartbeat.
using System.Text;

namespace LT.NASetup64.ZoneController.Classes
{
    /// <summary>A device as the search found it.</summary>
    public class DeviceInfo
    {
        public string Mac { get; set; }
        public string LocalIP { get; set; }
        public string DeviceName { get; set; }
        public string DeviceNumber { get; set; }
        public string DeviceTypeName { get; set; }
        public string FirmwareVersion { get; set; }
        public string OEMBoard { get; set; }
        public bool USE_BROADCAST { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>Login details.</summary>
    public class Param
    {
        private string user;
        private string password;

        public void SetUser(string user) => this.user = user;
        public void SetPassword(string password) => this.password = password;
    }

    /// <summary>
    /// A device's 239-byte heartbeat announcement. Its text fields are NUL-padded UTF-8: the MAC at
    /// byte 4 (18 bytes), the name at 22 (64), the firmware version at 86 (32) and the device number
    /// at 118 (32).
    /// </summary>
    public class DeviceHeartbeat
    {
        public static byte[] hb_initial_ack = Ack("HBACK1", 13);
        public static byte[] hb_full_ack = Ack("HBACK2", 80);

        public DeviceHeartbeat(byte[] packet, string ip)
        {
            Mac = Field(packet, 4, 18);
            DeviceName = Field(packet, 22, 64);
            FirmwareVersion = Field(packet, 86, 32);
            DeviceNumber = Field(packet, 118, 32);
            LocalIP = ip;
        }

        public string Mac { get; set; }
        public string LocalIP { get; set; }
        public string DeviceName { get; set; }
        public string DeviceNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime LastSeen { get; set; }

        private static string Field(byte[] packet, int offset, int length) => Encoding.UTF8.GetString(packet, offset, length).Split('\0')[0];

        private static byte[] Ack(string text, int length)
        {
            var ack = new byte[length];
            Encoding.ASCII.GetBytes(text).CopyTo(ack, 0);
            return ack;
        }
    }
}
