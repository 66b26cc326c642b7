using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace ZoneController.Migrations
{
    [DbContext(typeof(Database.SQLiteDBContext))]
    [Migration("20210113062542_addedtemplatestable")]
    partial class addedtemplatestable
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.6");

            modelBuilder.Entity("ZoneController.Database.Entity.Template", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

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

                    b.HasKey("Id");

                    b.ToTable("zoneDeviceInfos");
                });
#pragma warning restore 612, 618
        }
    }
}
