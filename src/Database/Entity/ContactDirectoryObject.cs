/*
 * Row shape for one contact entry in the contactdir table; DirectoryCollection filters these rows
 * by macaddress.
 */
using System;

namespace ZoneController.Database.Entity
{
    public class ContactDirectoryObject
    {
        public Guid id { get; set; }
        public int fastkey { get; set; }
        public string Description { get; set; }
        public string sipnumber { get; set; }
        public string groupname { get; set; }
        public string macaddress { get; set; }
    }
}
