/*
 * Observable lists of contact entries filled from SQLite once, inside the constructor. Changes
 * made to the list afterwards are not written back to the database.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ZoneController.Database.Entity
{
    public class DirectoryCollection : ObservableCollection<ContactDirectoryObject>
    {
        public DirectoryCollection() 
        {
            using (var dbcontext = new SQLiteDBContext())
            {
                foreach (ContactDirectoryObject o in dbcontext.contactdir.ToList())
                {
                    this.Add(o);
                }
            }
        }
        /// <summary>
        /// Reads every contactdir row, then keeps only those whose macaddress equals mac by ordinal
        /// string comparison. A null mac matches only rows whose macaddress is null.
        /// </summary>
        public DirectoryCollection(string mac)
        {
            using (var dbcontext = new SQLiteDBContext())
            {
                foreach (ContactDirectoryObject  o in dbcontext.contactdir.ToList())
                {
                    if (o.macaddress == mac)
                        this.Add(o);
                }
            }
        }
    }
}
