/*
 * Adds five nullable REAL columns to the shared Devices table for the ideal diode, IGBT and MOSFET
 * parameters, and Down drops the same five, so the two methods must stay in step.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    public partial class AddIdealDeviceParameters : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Devices stores every device type in one table keyed by Discriminator, so these
            // columns are nullable for rows of other types; rows already present get 0.0.
            migrationBuilder.AddColumn<double>(
                name: "Rd",
                table: "Devices",
                nullable: true,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<double>(
                name: "Vf",
                table: "Devices",
                nullable: true,
                defaultValue: 0.0);

            // Ron holds the IGBT's on-resistance; the IGBT's Vf and the MOSFET's Ron get
            // type-prefixed names because Vf and Ron are already taken in the shared table.
            migrationBuilder.AddColumn<double>(
                name: "Ron",
                table: "Devices",
                nullable: true,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<double>(
                name: "IdealIGBT_Vf",
                table: "Devices",
                nullable: true,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<double>(
                name: "IdealMOSFET_Ron",
                table: "Devices",
                nullable: true,
                defaultValue: 0.0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any parameter values stored in them.
            migrationBuilder.DropColumn(
                name: "Rd",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "Vf",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "Ron",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "IdealIGBT_Vf",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "IdealMOSFET_Ron",
                table: "Devices");
        }
    }
}
