/*
 * Moves the project database forward in Up and back in Down through EF Core's MigrationBuilder,
 * using the SQLite types INTEGER and TEXT. Up first adds every column, then an index on each new
 * key column of ThermalDataVariable, then the foreign keys from those columns to Device.EntityId.
 * Down undoes the same work in the opposite order: keys, then indexes, then columns, because the
 * keys and indexes refer to the columns they are built on. Each Up step has a Down step with the
 * same name, so a renamed column, index or key must be changed in both places.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Renbevia.Data.Migrations
{
    /// <inheritdoc />
    public partial class CurrentProjectModel : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in ThermalDataVariable get null and need no default. The
            // same holds for the four key columns after it. A null here means the row points at no
            // device through this column.
            migrationBuilder.AddColumn<long>(
                name: "IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                type: "INTEGER",
                nullable: true);

            // Nullable TEXT, so existing Scope rows read back a null SignalName.
            migrationBuilder.AddColumn<string>(
                name: "SignalName",
                table: "Scope",
                type: "TEXT",
                nullable: true);

            // Not nullable, so SQLite needs the default to fill rows that already exist: every
            // existing Results row gets SolverType 0.
            migrationBuilder.AddColumn<int>(
                name: "SolverType",
                table: "Results",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // A bool is stored as INTEGER in SQLite. Existing Device rows get false (0), so right
            // after Up no stored device is marked Disabled.
            migrationBuilder.AddColumn<bool>(
                name: "Disabled",
                table: "Device",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // Same rule: every existing device starts with SubcircuitInSolver false.
            migrationBuilder.AddColumn<bool>(
                name: "SubcircuitInSolver",
                table: "Device",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // One index per new key column. The foreign keys below point from these columns to
            // Device, and the index lets rows be found by device without scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealDiode_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealIGBT_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealMOSFET_DeprecatedEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                column: "IdealMosfetWithDiodeEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "MosfetWithDiode_DeprecatedEntityId");

            // No onDelete is given, so deleting a Device is not cascaded to the
            // ThermalDataVariable rows that point at it. This differs from the Circuit-to-Variable
            // key in AddThermalDataTables, which sets Cascade.
            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealDiode_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealIGBT_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "IdealMOSFET_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable",
                column: "IdealMosfetWithDiodeEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ThermalDataVariable_Device_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable",
                column: "MosfetWithDiode_DeprecatedEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The keys go first, because each one depends on a column that is dropped further
            // down.
            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropForeignKey(
                name: "FK_ThermalDataVariable_Device_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            // The indexes go next, for the same reason. Their names must match the ones given in
            // Up exactly.
            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropIndex(
                name: "IX_ThermalDataVariable_MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            // The columns go last. Dropping them discards their stored values, so running Down and
            // then Up again brings the columns back as null or at their defaults.
            migrationBuilder.DropColumn(
                name: "IdealDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealIGBT_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealMOSFET_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "IdealMosfetWithDiodeEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "MosfetWithDiode_DeprecatedEntityId",
                table: "ThermalDataVariable");

            migrationBuilder.DropColumn(
                name: "SignalName",
                table: "Scope");

            // Any stored SolverType values are lost here; a later Up restores every row as 0.
            migrationBuilder.DropColumn(
                name: "SolverType",
                table: "Results");

            migrationBuilder.DropColumn(
                name: "Disabled",
                table: "Device");

            migrationBuilder.DropColumn(
                name: "SubcircuitInSolver",
                table: "Device");
        }
    }
}
