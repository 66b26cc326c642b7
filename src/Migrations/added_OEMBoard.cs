/*
 * EF Core migration that adds a nullable OEMBoard text column to zoneDeviceInfos and can remove it
 * again. Up and Down are exact inverses over that one column. BuildTargetModel records the model
 * snapshot that EF compares against when it builds the next migration. The snapshot covers only
 * the Template and ZoneDeviceInfo entities, with their SQLite column types. The migration tooling
 * reads the attributes on the class to bind it to SQLiteDBContext and to place it in order among
 * the other migrations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
namespace ZoneController.Migrations
{
    /// <summary>
    /// The DbContext attribute ties the migration to this context type. The Migration identifier
    /// sets the order in which it is applied and is what gets recorded in the history table.
    /// </summary>
    [DbContext(typeof(ZoneController.Database.SQLiteDBContext))]
    [Migration("20210215021722_added_OEMBoard")]
    
    public class added_OEMBoard : Migration
    {
        /// <summary>
        /// Adds the column as nullable, so existing rows get NULL and no default value is needed.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "OEMBoard",
                table: "zoneDeviceInfos",
                nullable: true);
        }

        /// <summary>
        /// Reverses Up by dropping the same column, which discards any OEMBoard values stored in
        /// it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "OEMBoard",
                table: "zoneDeviceInfos");
        }

        /// <summary>
        /// Describes the model as it stands after this migration. EF diffs against this snapshot,
        /// not against the live database.
        /// </summary>
        protected override void BuildTargetModel(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Records the EF Core tooling version that generated this snapshot.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.6");

            // Names the entity by its full type name string, so renaming the class later does not
            // change this snapshot.
            modelBuilder.Entity("ZoneController.Database.Entity.Template", b =>
                {
                    // A Guid key with ValueGeneratedOnAdd is generated on insert when left at its
                    // default, and SQLite stores it as TEXT.
                    b.Property<System.Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // Properties are sorted by ordinal name, which puts gcast10 before gcast1. The
                    // order has no effect on the schema.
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

                    // Int ports map to INTEGER columns, and the address strings map to TEXT.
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

                    b.Property<double>("volume")
                        .HasColumnType("REAL");

                    // Id is the only primary key column of templates.
                    b.HasKey("Id");

                    // Table name matches the templates DbSet property on the context.
                    b.ToTable("templates");
                });

            modelBuilder.Entity("ZoneController.Database.Entity.ZoneDeviceInfo", b =>
                {
                    b.Property<System.Guid>("Id")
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

                    // This is the column that Up adds, so the snapshot reflects the post-migration
                    // schema.
                    b.Property<string>("OEMBoard")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    // Table name matches the zoneDeviceInfos DbSet property and the table passed
                    // to AddColumn and DropColumn.
                    b.ToTable("zoneDeviceInfos");
                });
#pragma warning restore 612, 618
        }
    }
}
