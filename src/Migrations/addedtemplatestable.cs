/*
 * Defines the database migration that adds a "templates" table, and the partial class joins the
 * model snapshot recorded alongside it. Up creates the table with a GUID key, ten multicast
 * address and port pairs, ten gcast address columns and a volume value. Down removes that table
 * again.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZoneController.Migrations
{
    public partial class addedtemplatestable : Migration
    {
        /// <summary>
        /// All address columns accept null, while every port and the volume column is non-nullable,
        /// so each inserted row must supply a number for all eleven of them.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No SQL types are given here, so the provider chooses them, matching the snapshot:
            // GUID and string become TEXT, int becomes INTEGER and double becomes REAL.
            migrationBuilder.CreateTable(
                name: "templates",
                columns: table => new
                {
                    Id = table.Column<Guid>(nullable: false),
                    mcast1_add = table.Column<string>(nullable: true),
                    mcast2_add = table.Column<string>(nullable: true),
                    mcast3_add = table.Column<string>(nullable: true),
                    mcast4_add = table.Column<string>(nullable: true),
                    mcast5_add = table.Column<string>(nullable: true),
                    mcast6_add = table.Column<string>(nullable: true),
                    mcast7_add = table.Column<string>(nullable: true),
                    mcast8_add = table.Column<string>(nullable: true),
                    mcast9_add = table.Column<string>(nullable: true),
                    mcast10_add = table.Column<string>(nullable: true),
                    gcast1_add = table.Column<string>(nullable: true),
                    gcast2_add = table.Column<string>(nullable: true),
                    gcast3_add = table.Column<string>(nullable: true),
                    gcast4_add = table.Column<string>(nullable: true),
                    gcast5_add = table.Column<string>(nullable: true),
                    gcast6_add = table.Column<string>(nullable: true),
                    gcast7_add = table.Column<string>(nullable: true),
                    gcast8_add = table.Column<string>(nullable: true),
                    gcast9_add = table.Column<string>(nullable: true),
                    gcast10_add = table.Column<string>(nullable: true),
                    mcast1_port = table.Column<int>(nullable: false),
                    mcast2_port = table.Column<int>(nullable: false),
                    mcast3_port = table.Column<int>(nullable: false),
                    mcast4_port = table.Column<int>(nullable: false),
                    mcast5_port = table.Column<int>(nullable: false),
                    mcast6_port = table.Column<int>(nullable: false),
                    mcast7_port = table.Column<int>(nullable: false),
                    mcast8_port = table.Column<int>(nullable: false),
                    mcast9_port = table.Column<int>(nullable: false),
                    mcast10_port = table.Column<int>(nullable: false),
                    volume = table.Column<double>(nullable: false)
                },
                constraints: table =>
                {
                    // The key has no database default; the snapshot marks Id as generated on add,
                    // so EF Core creates the GUID before inserting.
                    table.PrimaryKey("PK_templates", x => x.Id);
                });
        }

        /// <summary>
        /// Rolling back past this migration drops the whole table, so all stored templates are
        /// deleted rather than kept.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "templates");
        }
    }
}
