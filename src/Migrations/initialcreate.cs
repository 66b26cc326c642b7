/*
 * Up creates the zoneDeviceInfos table, keyed by a Guid Id that cannot be null, with every other
 * column as nullable text. Down drops the table and every cached row in it. Because this
 * migration's id sorts first, EF Core applies it before any other.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZoneController.Migrations
{
    /// <summary>
    /// The first migration: the cached-devices table as addedtemplatestable's target model has it.
    /// OEMBoard comes later, with added_OEMBoard.
    /// </summary>
    [DbContext(typeof(Database.SQLiteDBContext))]
    [Migration("20210105000000_initialcreate")]
    public class initialcreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "zoneDeviceInfos",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    DeviceNumber = table.Column<string>(nullable: true),
                    Mac = table.Column<string>(nullable: true),
                    LocalIP = table.Column<string>(nullable: true),
                    DeviceName = table.Column<string>(nullable: true),
                    FirmwareVersion = table.Column<string>(nullable: true),
                    DeviceTypeName = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // Id is the only key and nothing else is indexed, so two rows may share a Mac,
                    // LocalIP or DeviceNumber.
                    table.PrimaryKey("PK_zoneDeviceInfos", x => x.Id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "zoneDeviceInfos");
        }
    }
}
