/*
 * Row shape for the heartbeats table, with the same device identity fields as ZoneDeviceInfo
 * except DeviceTypeName, keyed by a Guid id.
 */
using System;

namespace ZoneController.Database.Entity
{
    public class DeviceHeartbeat
{
        public Guid id { get; set; }
        public string Mac { get; set; }
        public string LocalIP { get; set; }
        public string DeviceNumber { get; set; }
        public string DeviceName { get; set; }
        public string FirmwareVersion { get; set; }

        public string OEMBoard { get; set; }
    }
}
