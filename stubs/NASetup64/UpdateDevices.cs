// Stand-in for the NASetup64 device library's UpdateDevices (bulk edit).
using LT.NASetup64.ZoneController.Classes;

namespace LT.NASetup64.ZoneController.Utilities
{
    public class UpdateDevices
    {
        /// <summary>
        /// For each device: reads its settings, sets the server address and port with the DHCP
        /// choice when a server or port is given and the multicast volume when a volume is given,
        /// then logs in (an empty password takes the one the device reported), writes and logs out.
        /// </summary>
        public UpdateDevices(List<DeviceInfo> devices, string password, string server, string port, string volume, bool dhcp)
        {
            foreach (DeviceInfo info in devices)
            {
                DeviceEx2 device = NASetup64.NpReadSettingEx(info);
                if (device == null)
                {
                    continue;
                }
                if (server != "" || port != "")
                {
                    if (server != "") { device.setURL_SERVER_0(server); }
                    if (port != "") { device.setServerPort(int.Parse(port)); }
                    device.setDHCP(dhcp);
                }
                if (volume != "") { device.setMulticastVolume(int.Parse(volume)); }

                if (NASetup64.NpLogIn(device, true, password == "" ? device.getPassword() : password) == 1)
                {
                    NASetup64.NpWriteSettingEx(device, true);
                    NASetup64.NpLogOut(device, true);
                }
            }
        }
    }
}
