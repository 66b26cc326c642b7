// Stand-in for the NASetup64 device library's DeviceEx2: one device's settings, kept as named values.
// The payload (getOriginalPayload, and what the byte constructor reads) is those values as UTF-8
// "Name=Value" lines; each get and set below reads or writes the value named after it.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace LT.NASetup64.ZoneController.Classes
{
    public class DeviceEx2
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>The address the device had when setOldLocalIP was called; requests go there.</summary>
        internal string OldLocalIP;

        public DevicePort port0;
        public DevicePort port1;

        public DeviceEx2()
        {
            port0 = new DevicePort(this, "port0.");
            port1 = new DevicePort(this, "port1.");
        }

        public DeviceEx2(byte[] payload, string firmwareVersion) : this()
        {
            foreach (string line in Encoding.UTF8.GetString(payload).Split('\n'))
            {
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    values[line[..split]] = line[(split + 1)..];
                }
            }
            values.TryAdd("FirmwareVersion", firmwareVersion);
        }

        public byte[] getOriginalPayload() =>
            Encoding.UTF8.GetBytes(string.Concat(values.Select(value => value.Key + "=" + value.Value + "\n")));

        internal string Get(string name) => values.TryGetValue(name, out string value) ? value : "";

        internal void Put(string name, object value) =>
            values[name] = Convert.ToString(value, CultureInfo.InvariantCulture).Replace("\n", " ");

        // A member's value is named after the member, less its "get" or "set".
        internal static string Name(string member) => member.StartsWith("get") || member.StartsWith("set") ? member[3..] : member;

        private string Text([CallerMemberName] string member = "") => Get(Name(member));
        private int Number([CallerMemberName] string member = "") => int.TryParse(Text(member), out int value) ? value : 0;
        private double Real([CallerMemberName] string member = "") =>
            double.TryParse(Text(member), CultureInfo.InvariantCulture, out double value) ? value : 0;
        private bool Flag([CallerMemberName] string member = "") => Text(member) == bool.TrueString;
        private void Set(object value, [CallerMemberName] string member = "") => Put(Name(member), value);

        public string Mac => Text();
        public string FirmwareVersion => Text();
        public string UserName => Text();
        public string OEMBoard => Text();
        public string DeviceTypeName => Text();

        public void setOldLocalIP() => OldLocalIP = getLocalIP();

        public string getDeviceNumber() => Text();
        public void setDeviceNumber(string value) => Set(value);
        public string getDeviceName() => Text();
        public void setDeviceName(string value) => Set(value);
        public string getDeviceTypeName() => Text();
        public void setDeviceTypeName(string value) => Set(value);
        public string getUserName() => Text();
        public void setUserName(string value) => Set(value);
        public string getPassword() => Text();
        public void setPassword(string value) => Set(value);

        public bool getDHCP() => Flag();
        public void setDHCP(bool value) => Set(value);
        public bool getAutoDNS() => Flag();
        public void setAutoDNS(bool value) => Set(value);
        public string getLocalIP() => Text();
        public void setLocalIP(string value) => Set(value);
        public string getGatewayIP() => Text();
        public void setGatewayIP(string value) => Set(value);
        public string getNetMask() => Text();
        public void setNetMask(string value) => Set(value);
        public string getDNS_SERVER_0() => Text();
        public void setDNS_SERVER_0(string value) => Set(value);
        public string getDNS_SERVER_1() => Text();
        public void setDNS_SERVER_1(string value) => Set(value);
        public string getURL_SERVER_0() => Text();
        public void setURL_SERVER_0(string value) => Set(value);
        public int getServerPort() => Number();
        public void setServerPort(int value) => Set(value);
        public string[] getNTPServers() => new[] { Get("NTPServer1"), Get("NTPServer2") };

        public void setNTPServers(string first, string second)
        {
            Put("NTPServer1", first);
            Put("NTPServer2", second);
        }

        public int getComVolume() => Number();
        public void setComVolume(int value) => Set(value);
        public int getTalkRingVolume() => Number();
        public void setTalkRingVolume(int value) => Set(value);
        public int getMulticastVolume() => Number();
        public void setMulticastVolume(int value) => Set(value);
        public string getBtn01CustomService1() => Text();
        public void setBtn01CustomService1(string value) => Set(value);
        public string getBtn02CustomService1() => Text();
        public void setBtn02CustomService1(string value) => Set(value);

        public int getSIPPort() => Number();
        public void setSIPPort(int value) => Set(value);
        public string getSipServer() => Text();
        public void setSipServer(string value) => Set(value);
        public string getSIPPassword() => Text();
        public void setSIPPassword(string value) => Set(value);
        public string getSIPNumber() => Text();
        public void setSIPNumber(string value) => Set(value);

        public string getMcast1IpAddress() => Text();
        public void setMcast1IpAddress(string value) => Set(value);
        public int getMcast1Port() => Number();
        public void setMcast1Port(int value) => Set(value);
        public string getMcast2IpAddress() => Text();
        public void setMcast2IpAddress(string value) => Set(value);
        public int getMcast2Port() => Number();
        public void setMcast2Port(int value) => Set(value);
        public string getMcast3IpAddress() => Text();
        public void setMcast3IpAddress(string value) => Set(value);
        public int getMcast3Port() => Number();
        public void setMcast3Port(int value) => Set(value);
        public string getMcast4IpAddress() => Text();
        public void setMcast4IpAddress(string value) => Set(value);
        public int getMcast4Port() => Number();
        public void setMcast4Port(int value) => Set(value);
        public string getMcast5IpAddress() => Text();
        public void setMcast5IpAddress(string value) => Set(value);
        public int getMcast5Port() => Number();
        public void setMcast5Port(int value) => Set(value);
        public string getMcast6IpAddress() => Text();
        public void setMcast6IpAddress(string value) => Set(value);
        public int getMcast6Port() => Number();
        public void setMcast6Port(int value) => Set(value);
        public string getMcast7IpAddress() => Text();
        public void setMcast7IpAddress(string value) => Set(value);
        public int getMcast7Port() => Number();
        public void setMcast7Port(int value) => Set(value);
        public string getMcast8IpAddress() => Text();
        public void setMcast8IpAddress(string value) => Set(value);
        public int getMcast8Port() => Number();
        public void setMcast8Port(int value) => Set(value);
        public string getMcast9IpAddress() => Text();
        public void setMcast9IpAddress(string value) => Set(value);
        public int getMcast9Port() => Number();
        public void setMcast9Port(int value) => Set(value);
        public string getMcast10IpAddress() => Text();
        public void setMcast10IpAddress(string value) => Set(value);
        public int getMcast10Port() => Number();
        public void setMcast10Port(int value) => Set(value);

        public int getGroup1_Mcast() => Number();
        public void setGroup1_Mcast(int value) => Set(value);
        public int getGroup2_Mcast() => Number();
        public void setGroup2_Mcast(int value) => Set(value);
        public int getGroup3_Mcast() => Number();
        public void setGroup3_Mcast(int value) => Set(value);
        public int getGroup4_Mcast() => Number();
        public void setGroup4_Mcast(int value) => Set(value);
        public int getGroup5_Mcast() => Number();
        public void setGroup5_Mcast(int value) => Set(value);
        public int getGroup6_Mcast() => Number();
        public void setGroup6_Mcast(int value) => Set(value);
        public int getGroup7_Mcast() => Number();
        public void setGroup7_Mcast(int value) => Set(value);
        public int getGroup8_Mcast() => Number();
        public void setGroup8_Mcast(int value) => Set(value);

        public int getTB_INPUT_CHANNEL() => Number();
        public void setTB_INPUT_CHANNEL(int value) => Set(value);
        public int getTB_AEC_LEVEL() => Number();
        public void setTB_AEC_LEVEL(int value) => Set(value);
        public int getTB_AUTO_ANSWER_TIME() => Number();
        public void setTB_AUTO_ANSWER_TIME(int value) => Set(value);
        public int getTB_CODEC_POS1() => Number();
        public void setTB_CODEC_POS1(int value) => Set(value);
        public int getTB_CODEC_POS2() => Number();
        public void setTB_CODEC_POS2(int value) => Set(value);
        public int getTB_CODEC_POS3() => Number();
        public void setTB_CODEC_POS3(int value) => Set(value);
        public int getTB_CALL_KEY_TO_HANG_UP() => Number();
        public void setTB_CALL_KEY_TO_HANG_UP(int value) => Set(value);
        public int getTB_ENABLE_RING_LINE_OUT() => Number();
        public void setTB_ENABLE_RING_LINE_OUT(int value) => Set(value);
        public int getTB_ENABLE_TALK_LINE_OUT() => Number();
        public void setTB_ENABLE_TALK_LINE_OUT(int value) => Set(value);
        public double getTB_INPUT_GAIN() => Real();
        public void setTB_INPUT_GAIN(double value) => Set(value);
        public double getTB_TALK_VOLUME() => Real();
        public void setTB_TALK_VOLUME(double value) => Set(value);
    }

    /// <summary>One of the device's two serial ports; its values are kept in the device under "port0." or "port1.".</summary>
    public class DevicePort
    {
        private readonly DeviceEx2 device;
        private readonly string prefix;

        internal DevicePort(DeviceEx2 device, string prefix)
        {
            this.device = device;
            this.prefix = prefix;
        }

        private string Text([CallerMemberName] string member = "") => device.Get(prefix + DeviceEx2.Name(member));
        private int Number([CallerMemberName] string member = "") => int.TryParse(Text(member), out int value) ? value : 0;
        private void Set(object value, [CallerMemberName] string member = "") => device.Put(prefix + DeviceEx2.Name(member), value);

        public int PeerPort => getPeerPort();

        public int getPeerPort() => Number();
        public void setPeerPort(int value) => Set(value);
        public string getPeerIP() => Text();
        public void setPeerIP(string value) => Set(value);
        public int getLocalPort() => Number();
        public void setLocalPort(int value) => Set(value);
        public int getBaud() => Number();
        public void setBaud(int value) => Set(value);
        public int getProtocol() => Number();
        public void setProtocol(int value) => Set(value);
        public int getParity() => Number();
        public void setParity(int value) => Set(value);
        public int getWorkstyle() => Number();
        public void setWorkstyle(int value) => Set(value);
        public int getDataBit() => Number();
        public void setDataBit(int value) => Set(value);
        public int getStopBit() => Number();
        public void setStopBit(int value) => Set(value);
        public int getFlowCtrl() => Number();
        public void setFlowCtrl(int value) => Set(value);
        public int getKeepLive() => Number();
        public void setKeepLive(int value) => Set(value);
        public int getMaxPackLen() => Number();
        public void setMaxPackLen(int value) => Set(value);
        public int getLeastTime() => Number();
        public void setLeastTime(int value) => Set(value);
        public int getURLEnable() => Number();
        public void setURLEnable(int value) => Set(value);
        public string getURL() => Text();
        public void setURL(string value) => Set(value);
    }
}
