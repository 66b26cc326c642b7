/*
 * Observable lists of multicast directory entries filled from the mcastdir table once, inside the
 * constructor. Later edits to the list never reach the database.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ZoneController.Database.Entity
{
    public class McastCollection : ObservableCollection<mcastDirectoryObject>
    {
        public McastCollection()
        {
            using (var dbcontext = new SQLiteDBContext())
            {
                foreach (mcastDirectoryObject o in dbcontext.mcastdir.ToList())
                {
                    this.Add(o);
                }
            }
        }
        /// <summary>
        /// Loads all mcastdir rows, then keeps rows whose macaddress equals mac exactly; case or
        /// format differences exclude a row.
        /// </summary>
        public McastCollection(string mac)
        {
            using (var dbcontext = new SQLiteDBContext())
            {
                foreach (mcastDirectoryObject o in dbcontext.mcastdir.ToList())
                {
                    if (o.macaddress == mac)
                        this.Add(o);
                }
            }
        }
    }
}
