/*
 * Extends the SQLite schema for thermal data. Up adds twelve columns to the existing ThermalData
 * table and creates four tables: three hold Data and axis blobs, and ThermalDataVariable holds
 * name/value rows owned by a ThermalData row or by a device row. It then indexes every new foreign
 * key column. Down drops the four tables before removing the twelve columns, which returns the
 * schema to its earlier shape, though any data kept in them is lost. The partial class's designer
 * half supplies the model snapshot EF Core compares against when it builds the next migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddThermalDataColumnsAndTables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Text columns are added as nullable, so rows already in ThermalData read NULL for
            // each of them after the upgrade and need no backfill.
            migrationBuilder.AddColumn<string>(
                name: "Comment",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ConductionLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            // SQLite only allows adding a NOT NULL column when a non-null default is given, so
            // defaultValue 0 is required here. Every existing ThermalData row ends up with 0, and
            // the same holds for SemiconductorType and the other two computation-method columns.
            migrationBuilder.AddColumn<int>(
                name: "ConductionLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "Manufacturer",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "PartNumber",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "SemiconductorType",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<byte[]>(
                name: "ThermalImpedanceData",
                table: "ThermalData",
                type: "BLOB",
                nullable: true);

            // Unlike the other integer columns, ThermalImpedanceType is nullable (int? in the
            // model), so existing rows get NULL rather than 0.
            migrationBuilder.AddColumn<int>(
                name: "ThermalImpedanceType",
                table: "ThermalData",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "TurnOffLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TurnOffLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "TurnOnLossComputationFormula",
                table: "ThermalData",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "TurnOnLossComputationMethod",
                table: "ThermalData",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // Each new table's EntityId carries the Sqlite:Autoincrement annotation, making it an
            // INTEGER PRIMARY KEY AUTOINCREMENT column that the database fills on insert and does
            // not reuse after a deletion.
            migrationBuilder.CreateTable(
                name: "Custom1DTable",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Data = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Xaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ThermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Custom1DTable", x => x.EntityId);
                    // The link to ThermalData is optional and passes no onDelete, so the database
                    // takes no action when the parent is deleted. While foreign keys are enforced,
                    // a ThermalData row still referenced here cannot be deleted until these rows
                    // are removed or their ThermalDataEntityId is cleared. Custom2DTable and
                    // Custom3DTable follow the same rule.
                    table.ForeignKey(
                        name: "FK_Custom1DTable_ThermalData_ThermalDataEntityId",
                        column: x => x.ThermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            // Same layout as Custom1DTable plus a Yaxis blob; Custom3DTable below adds Zaxis as
            // well.
            migrationBuilder.CreateTable(
                name: "Custom2DTable",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Data = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Xaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Yaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ThermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Custom2DTable", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_Custom2DTable_ThermalData_ThermalDataEntityId",
                        column: x => x.ThermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "Custom3DTable",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Data = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Xaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Yaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Zaxis = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ThermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Custom3DTable", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_Custom3DTable_ThermalData_ThermalDataEntityId",
                        column: x => x.ThermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            // A variable can belong to a ThermalData row or to one of three device kinds. Each
            // owner has its own nullable foreign key column, so the schema lets a row reference
            // any combination of them, including none.
            migrationBuilder.CreateTable(
                name: "ThermalDataVariable",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IdealDiodeEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    IdealIGBTEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    IdealMOSFETEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    CustomVariables = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ThermalDataVariable", x => x.EntityId);
                    // IdealDiode, IdealIGBT and IdealMOSFET are subtypes stored in the single
                    // Device table and told apart by its Discriminator column, so all three keys
                    // point at Device.EntityId. The database does not check that the referenced
                    // row has the matching subtype.
                    table.ForeignKey(
                        name: "FK_ThermalDataVariable_Device_IdealDiodeEntityId",
                        column: x => x.IdealDiodeEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                    table.ForeignKey(
                        name: "FK_ThermalDataVariable_Device_IdealIGBTEntityId",
                        column: x => x.IdealIGBTEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                    table.ForeignKey(
                        name: "FK_ThermalDataVariable_Device_IdealMOSFETEntityId",
                        column: x => x.IdealMOSFETEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                    // This is the only foreign key here that cascades. Deleting a ThermalData row
                    // deletes its variables, while the three device keys keep the default
                    // no-action rule. The column is named CustomVariables, matching the collection
                    // navigation on ThermalData in the model.
                    table.ForeignKey(
                        name: "FK_ThermalDataVariable_ThermalData_CustomVariables",
                        column: x => x.CustomVariables,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId",
                        onDelete: ReferentialAction.Cascade);
                });

            // Every new foreign key column gets its own non-unique index, matching the HasIndex
            // calls in the model snapshot. They come after the CreateTable calls because each
            // index needs its table to exist.
            migrationBuilder.CreateIndex(
                name: "IX_Custom1DTable_ThermalDataEntityId",
                table: "Custom1DTable",
                column: "ThermalDataEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Custom2DTable_ThermalDataEntityId",
                table: "Custom2DTable",
                column: "ThermalDataEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Custom3DTable_ThermalDataEntityId",
                table: "Custom3DTable",
                column: "ThermalDataEntityId");

            // When a ThermalData row is deleted, SQLite finds the variables to cascade through
            // this index instead of scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_CustomVariables",
                table: "ThermalDataVariable",
                column: "CustomVariables");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealDiodeEntityId",
                table: "ThermalDataVariable",
                column: "IdealDiodeEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealIGBTEntityId",
                table: "ThermalDataVariable",
                column: "IdealIGBTEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ThermalDataVariable_IdealMOSFETEntityId",
                table: "ThermalDataVariable",
                column: "IdealMOSFETEntityId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the four tables also drops their indexes and foreign keys, so Down needs no
            // DropIndex calls; any rows stored in them are discarded.
            migrationBuilder.DropTable(
                name: "Custom1DTable");

            migrationBuilder.DropTable(
                name: "Custom2DTable");

            migrationBuilder.DropTable(
                name: "Custom3DTable");

            // ThermalDataVariable goes last among the tables; its removal leaves no foreign key
            // from the new tables pointing at ThermalData or Device.
            migrationBuilder.DropTable(
                name: "ThermalDataVariable");

            // Columns are removed only after the tables, reversing the order of Up. Values written
            // to these twelve columns are lost and not restored by reapplying Up, which fills the
            // integer method and type columns with 0 and the rest with NULL.
            migrationBuilder.DropColumn(
                name: "Comment",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationFormula",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ConductionLossComputationMethod",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "Manufacturer",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "PartNumber",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "SemiconductorType",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ThermalImpedanceData",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "ThermalImpedanceType",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOffLossComputationFormula",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOffLossComputationMethod",
                table: "ThermalData");

            migrationBuilder.DropColumn(
                name: "TurnOnLossComputationFormula",
                table: "ThermalData");

            // This is the last of the twelve columns added in Up; after this call ThermalData has
            // only the columns it had before the migration.
            migrationBuilder.DropColumn(
                name: "TurnOnLossComputationMethod",
                table: "ThermalData");
        }
    }
}
