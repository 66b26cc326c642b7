/*
 * Row shape for the zoneDeviceInfos table, keyed by a Guid Id. The added_OEMBoard migration adds
 * OEMBoard as a nullable column.
 */
using System;

namespace ZoneController.Database.Entity
{
    public class ZoneDeviceInfo
    {
        public Guid Id { get; set; }
        public string DeviceNumber { get; set; }
        public string Mac { get; set; }
        public string LocalIP { get; set; }
        public string DeviceName { get; set; }
        public string FirmwareVersion { get; set; }
        public string DeviceTypeName { get; set; }
        public string OEMBoard { get; set; }
    }
}
