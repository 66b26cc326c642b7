/*
 * Describes to Entity Framework Core the SQLite schema of five entities: each one is registered by
 * its full type name as a string, with every mapped property, its SQLite storage class, a Guid key
 * and a table name. Migration tooling compares the current model against this description, so it
 * must stay in step with the entity classes and the database.
 */
using System;
using ZoneController.Database.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace ZoneController.Database.Entity
{
    /// <summary>
    /// EF Core finds the snapshot for SQLiteDBContext through this attribute, so moving or renaming
    /// that context class means updating it here.
    /// </summary>
    [DbContext(typeof(SQLiteDBContext))]
    class SQLiteDBContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
            // Records a version string as a model annotation; it adds no table or column.
            modelBuilder.HasAnnotation("ProductVersion", "5.0.6");

            // The key here is spelled id in lower case, while Template and ZoneDeviceInfo use Id;
            // each name must match its class member exactly.
            modelBuilder.Entity("ZoneController.Database.Entity.ContactDirectoryObject", b =>
                {
                    // EF Core fills a Guid key marked ValueGeneratedOnAdd when an entity is added
                    // with an empty Guid; the value is kept in a TEXT column.
                    b.Property<Guid>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // After the key, properties are listed in ordinal name order, so Description,
                    // with its upper-case D, comes before fastkey.
                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    // int cannot be null, so fastkey is a required INTEGER column; the string
                    // columns beside it have no IsRequired and accept null.
                    b.Property<int>("fastkey")
                        .HasColumnType("INTEGER");

                    b.Property<string>("groupname")
                        .HasColumnType("TEXT");

                    b.Property<string>("macaddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("sipnumber")
                        .HasColumnType("TEXT");

                    b.HasKey("id");

                    b.ToTable("contactdir");
                });

            // Has the same device columns as ZoneDeviceInfo except DeviceTypeName.
            modelBuilder.Entity("ZoneController.Database.Entity.DeviceHeartbeat", b =>
                {
                    b.Property<Guid>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceNumber")
                        .HasColumnType("TEXT");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("LocalIP")
                        .HasColumnType("TEXT");

                    b.Property<string>("Mac")
                        .HasColumnType("TEXT");

                    b.Property<string>("OEMBoard")
                        .HasColumnType("TEXT");

                    b.HasKey("id");

                    b.ToTable("heartbeats");
                });

            // Ten gcast addresses, ten mcast address and port pairs and a volume: with the key
            // that makes 1 + 10 + 20 + 1 = 32 columns in templates.
            modelBuilder.Entity("ZoneController.Database.Entity.Template", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // gcast10_add sorts before gcast1_add because '0' has a lower character code
                    // than '_'; the mcast columns below follow the same order.
                    b.Property<string>("gcast10_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast1_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast2_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast3_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast4_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast5_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast6_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast7_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast8_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("gcast9_add")
                        .HasColumnType("TEXT");

                    b.Property<string>("mcast10_add")
                        .HasColumnType("TEXT");

                    // A row whose port was never set holds 0 here, while its address string can
                    // stay null.
                    b.Property<int>("mcast10_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast1_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast1_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast2_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast2_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast3_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast3_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast4_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast4_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast5_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast5_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast6_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast6_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast7_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast7_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast8_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast8_port")
                        .HasColumnType("INTEGER");

                    b.Property<string>("mcast9_add")
                        .HasColumnType("TEXT");

                    b.Property<int>("mcast9_port")
                        .HasColumnType("INTEGER");

                    // volume is the only double in the model and uses SQLite's REAL storage class.
                    b.Property<double>("volume")
                        .HasColumnType("REAL");

                    b.HasKey("Id");

                    b.ToTable("templates");
                });

            modelBuilder.Entity("ZoneController.Database.Entity.ZoneDeviceInfo", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceName")
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceNumber")
                        .HasColumnType("TEXT");

                    b.Property<string>("DeviceTypeName")
                        .HasColumnType("TEXT");

                    b.Property<string>("FirmwareVersion")
                        .HasColumnType("TEXT");

                    b.Property<string>("LocalIP")
                        .HasColumnType("TEXT");

                    b.Property<string>("Mac")
                        .HasColumnType("TEXT");

                    b.Property<string>("OEMBoard")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("zoneDeviceInfos");
                });

            // Differs from ContactDirectoryObject only in having mcastaddress where that entity
            // has groupname and sipnumber.
            modelBuilder.Entity("ZoneController.Database.Entity.mcastDirectoryObject", b =>
                {
                    b.Property<Guid>("id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<int>("fastkey")
                        .HasColumnType("INTEGER");

                    b.Property<string>("macaddress")
                        .HasColumnType("TEXT");

                    b.Property<string>("mcastaddress")
                        .HasColumnType("TEXT");

                    b.HasKey("id");

                    b.ToTable("mcastdir");
                });
        }
    }
}
