/*
 * EF Core context exposing five tables in a single SQLite file. By convention, each table takes
 * its DbSet property name.
 */
using Microsoft.EntityFrameworkCore;
using ZoneController.Database.Entity;

namespace ZoneController.Database
{
    public class SQLiteDBContext : DbContext
    {
        public DbSet<ZoneDeviceInfo> zoneDeviceInfos {get;set;}
        public DbSet<Template> templates { get; set; }
        public DbSet<DeviceHeartbeat> heartbeats { get; set; }
        public DbSet<mcastDirectoryObject> mcastdir { get; set; }
        public DbSet<ContactDirectoryObject> contactdir { get; set; }

        /// <summary>
        /// Runs for every new context. The relative file name means the database location depends
        /// on the process working directory.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSqlite($"Data Source=zonedeviceinfo.db");
    }
}
