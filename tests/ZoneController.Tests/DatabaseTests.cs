/*
 * Checks that the EF Core migrations build a usable SQLite database and that the multicast and
 * contact directory collections filter by MAC. Each test runs in a temporary folder that the
 * constructor makes current and migrates once; Dispose restores the old directory, releases pooled
 * connections and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Xunit;
using ZoneController.Database;
using ZoneController.Database.Entity;

namespace ZoneController.Tests
{
    /// <summary>The context opens zonedeviceinfo.db in the working directory: each test gets a new folder.</summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory
        /// before it is switched to the temporary folder.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();
        private readonly string folder = Directory.CreateTempSubdirectory("zonecontroller").FullName;

        public DatabaseTests()
        {
            Directory.SetCurrentDirectory(folder);
            using var db = new SQLiteDBContext();
            db.Database.Migrate();
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            // Pooled SQLite connections can keep the database file open; clearing them first lets
            // the recursive delete remove the folder.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Migrations_build_a_new_database_that_every_set_can_use()
        {
            using (var db = new SQLiteDBContext())
            {
                // The constructor already ran the migrations, so none may be left pending.
                Assert.Empty(db.Database.GetPendingMigrations());
                db.zoneDeviceInfos.Add(new ZoneDeviceInfo { Mac = "02:00:00:00:00:01", OEMBoard = "SIP803T" });
                db.templates.Add(new Template { mcast1_add = "239.0.0.1", mcast1_port = 5000, volume = 42.5 });
                db.heartbeats.Add(new DeviceHeartbeat { Mac = "02:00:00:00:00:01", OEMBoard = "SIP805T" });
                db.mcastdir.Add(new mcastDirectoryObject { macaddress = "02:00:00:00:00:01", fastkey = 1 });
                db.contactdir.Add(new ContactDirectoryObject { macaddress = "02:00:00:00:00:01", groupname = "A" });
                db.SaveChanges();
            }
            // A second context reads back from the file, so the checks see stored values rather
            // than entities still tracked by the first context.
            using (var db = new SQLiteDBContext())
            {
                Assert.Equal("SIP803T", db.zoneDeviceInfos.Single().OEMBoard);
                // Checks the integer port and the fractional volume together as one tuple, so both
                // must round-trip unchanged.
                Assert.Equal((5000, 42.5), (db.templates.Single().mcast1_port, db.templates.Single().volume));
                Assert.Equal("SIP805T", db.heartbeats.Single().OEMBoard);
                Assert.Equal(1, db.mcastdir.Single().fastkey);
                Assert.Equal("A", db.contactdir.Single().groupname);
            }
        }

        [Fact]
        public void Directories_come_back_only_for_their_own_mac()
        {
            using (var db = new SQLiteDBContext())
            {
                foreach (string mac in new[] { "02:00:00:00:00:01", "02:00:00:00:00:02" })
                {
                    db.mcastdir.Add(new mcastDirectoryObject { macaddress = mac, Description = "Hall " + mac, fastkey = 1 });
                    db.contactdir.Add(new ContactDirectoryObject { macaddress = mac, Description = "Desk " + mac, fastkey = 1 });
                }
                db.SaveChanges();
            }

            // Each of the two MACs has one row per table, so each collection must return only the
            // row for its own MAC. A MAC with no rows gives an empty collection.
            Assert.Equal("Hall 02:00:00:00:00:02", new McastCollection("02:00:00:00:00:02").Single().Description);
            Assert.Equal("Desk 02:00:00:00:00:01", new DirectoryCollection("02:00:00:00:00:01").Single().Description);
            Assert.Empty(new McastCollection("00:00:00:00"));
        }
    }
}
