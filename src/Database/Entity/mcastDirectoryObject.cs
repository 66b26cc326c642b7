/*
 * Row shape for one entry in the mcastdir table; McastCollection filters these rows by macaddress.
 */
using System;

namespace ZoneController.Database.Entity
{
    public class mcastDirectoryObject
    {
        public Guid id { get; set; }
        public int fastkey { get; set; }
        public string Description { get; set; }
        public string mcastaddress { get; set; }
        public string macaddress { get; set; }

    }
}
