using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Windows;

namespace ZoneController.ViewModels
{
    /// <summary>
    /// Plain data holder. Every property is an unchecked settable string, so values keep whatever
    /// form they arrive in.
    /// </summary>
    public class DeviceHeartbeatModel
    {
        /// <summary>
        /// The device Mac Address
        /// 
        /// </summary>
        public string Mac { get; set; }

        /// <summary>
        /// The device LocalIP Address
        /// </summary>
        public string LocalIP { get; set; }

        public string DeviceNumber { get; set; }
        public string DeviceName { get; set; }

        public string FirmwareVersion { get; set; }

        public string OEMBoard { get; set; }
    }

}
