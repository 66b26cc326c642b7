/*
 * Up creates three separate tables, and Down drops the same three, so applying and then reverting
 * the migration leaves the schema as it was. Each table is keyed by a Guid id that cannot be null,
 * and every text column may be null. EF Core orders migrations by the Migration attribute's id, so
 * this one runs after initialcreate's.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZoneController.Migrations
{
    /// <summary>
    /// Adds the heartbeats table and the multicast and contact directories, as the model snapshot
    /// has them.
    /// </summary>
    [DbContext(typeof(Database.SQLiteDBContext))]
    [Migration("20210301000000_addeddirectories")]
    public class addeddirectories : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No foreign key joins these tables to each other or to zoneDeviceInfos, so the
            // creation order here and the drop order in Down don't matter. Nothing marks Mac or
            // DeviceNumber as unique, so a device can appear in more than one row.
            migrationBuilder.CreateTable(
                name: "heartbeats",
                columns: table => new
                {
                    id = table.Column<Guid>(nullable: false),
                    Mac = table.Column<string>(nullable: true),
                    LocalIP = table.Column<string>(nullable: true),
                    DeviceNumber = table.Column<string>(nullable: true),
                    DeviceName = table.Column<string>(nullable: true),
                    FirmwareVersion = table.Column<string>(nullable: true),
                    OEMBoard = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_heartbeats", x => x.id);
                });

            // fastkey is the only column besides id that cannot be null, so every mcastdir and
            // contactdir row carries a number there while its text columns may be empty.
            migrationBuilder.CreateTable(
                name: "mcastdir",
                columns: table => new
                {
                    id = table.Column<Guid>(nullable: false),
                    fastkey = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    mcastaddress = table.Column<string>(nullable: true),
                    macaddress = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_mcastdir", x => x.id);
                });

            // contactdir has the same shape as mcastdir, with sipnumber in place of mcastaddress
            // and an extra groupname column.
            migrationBuilder.CreateTable(
                name: "contactdir",
                columns: table => new
                {
                    id = table.Column<Guid>(nullable: false),
                    fastkey = table.Column<int>(nullable: false),
                    Description = table.Column<string>(nullable: true),
                    sipnumber = table.Column<string>(nullable: true),
                    groupname = table.Column<string>(nullable: true),
                    macaddress = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_contactdir", x => x.id);
                });
        }

        /// <summary>
        /// Dropping the tables also deletes every heartbeat, multicast entry and contact stored in
        /// them. Rolling back loses that data.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "heartbeats");

            migrationBuilder.DropTable(
                name: "mcastdir");

            migrationBuilder.DropTable(
                name: "contactdir");
        }
    }
}
