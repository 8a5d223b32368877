/*
 * Moves a project database across one schema step through EF Core's MigrationBuilder. The
 * DbContext and Migration attributes tie it to ProjectDBContext and give it the id that EF Core
 * uses to order it among the other migrations and to record it as applied. Up first adds columns
 * to existing tables, then creates each new table before any table whose foreign key names it, and
 * finally indexes each foreign-key column. Down drops the tables that refer to ThermalData before
 * ThermalData itself and removes the added columns last, so no step removes something that another
 * still refers to.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// The step between 2020.11.11 and 2022.06.15: it creates the thermal data, variable and
    /// named string/matrix parameter tables and the AC sweep columns, under the names that
    /// RenameThermalLossColumns renames (ThermalDataEntityId/ThermalDataEntityId1,
    /// ParameterSweep_NumberOfPoints/ParameterSweep_SaveAllSignals) and without the cascade rules
    /// it adds.
    /// </summary>
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20220601000000_2022.06.01")]
    public class AddThermalDataTables : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Not nullable, so existing TransientAnalysisSetting rows take the default and start
            // with StopAtSteadyState false (0).
            migrationBuilder.AddColumn<bool>(
                name: "StopAtSteadyState",
                table: "TransientAnalysisSetting",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // All the TestBenches columns added here are nullable, so rows already in the table
            // get null and no default is needed.
            migrationBuilder.AddColumn<int>(
                name: "ParameterSweep_NumberOfPoints",
                table: "TestBenches",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "ParameterSweep_SaveAllSignals",
                table: "TestBenches",
                type: "INTEGER",
                nullable: true);

            // Fmin, Fmax, MagMin and MagMax are REAL, SQLite's floating-point type, matching the
            // double type given to AddColumn.
            migrationBuilder.AddColumn<double>(
                name: "Fmax",
                table: "TestBenches",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Fmin",
                table: "TestBenches",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "MagMax",
                table: "TestBenches",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "MagMin",
                table: "TestBenches",
                type: "REAL",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "SweepType",
                table: "TestBenches",
                type: "INTEGER",
                nullable: true);

            // This table refers only to Device, which this migration does not create, so it can
            // come before the new tables.
            migrationBuilder.CreateTable(
                name: "NamedDoubleMatrixParameter",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DeviceEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    UserValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The Sqlite:Autoincrement annotation on EntityId makes the database assign
                    // each id and never reuse the id of a deleted row. Every table created here
                    // does the same.
                    table.PrimaryKey("PK_NamedDoubleMatrixParameter", x => x.EntityId);
                    // No onDelete is given, so deleting a Device does not cascade to its matrix
                    // parameters. DeviceEntityId is nullable, so a parameter row can also exist
                    // with no device.
                    table.ForeignKey(
                        name: "FK_NamedDoubleMatrixParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "NamedStringParameter",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DeviceEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    UserValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NamedStringParameter", x => x.EntityId);
                    // Same shape as the matrix table: string parameter rows point at Device with
                    // no cascade.
                    table.ForeignKey(
                        name: "FK_NamedStringParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            // Created before EI_VT, IV_T and NamedThermalDataParameter, because their foreign keys
            // name ThermalData as the principal table.
            migrationBuilder.CreateTable(
                name: "ThermalData",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ThermalData", x => x.EntityId);
                });

            migrationBuilder.CreateTable(
                name: "Variable",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CircuitEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Variable", x => x.EntityId);
                    // This is the only key in this migration with a delete rule. Deleting a
                    // Circuit row also deletes its Variable rows.
                    table.ForeignKey(
                        name: "FK_Variable_Circuit_CircuitEntityId",
                        column: x => x.CircuitEntityId,
                        principalTable: "Circuit",
                        principalColumn: "EntityId",
                        onDelete: ReferentialAction.Cascade);
                });

            // EI is stored as raw bytes in a BLOB. NumberOfPoints, Temperature and Voltage are
            // non-null, so every row must carry them.
            migrationBuilder.CreateTable(
                name: "EI_VT",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    EI = table.Column<byte[]>(type: "BLOB", nullable: true),
                    NumberOfPoints = table.Column<int>(type: "INTEGER", nullable: false),
                    Temperature = table.Column<double>(type: "REAL", nullable: false),
                    ThermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    ThermalDataEntityId1 = table.Column<long>(type: "INTEGER", nullable: true),
                    Voltage = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EI_VT", x => x.EntityId);
                    // EI_VT has two separate keys to ThermalData, through ThermalDataEntityId and
                    // ThermalDataEntityId1, so a ThermalData row can own EI_VT rows through either
                    // column. Each column gets its own key name and index.
                    table.ForeignKey(
                        name: "FK_EI_VT_ThermalData_ThermalDataEntityId",
                        column: x => x.ThermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                    // This is a second key to the same principal. With no delete rule, removing a
                    // ThermalData row does not remove EI_VT rows linked by either column.
                    table.ForeignKey(
                        name: "FK_EI_VT_ThermalData_ThermalDataEntityId1",
                        column: x => x.ThermalDataEntityId1,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            // IV_T links to ThermalData through one column only. IV holds its points as a BLOB
            // alongside NumberOfPoints and Temperature.
            migrationBuilder.CreateTable(
                name: "IV_T",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ThermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    IV = table.Column<byte[]>(type: "BLOB", nullable: true),
                    NumberOfPoints = table.Column<int>(type: "INTEGER", nullable: false),
                    Temperature = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_IV_T", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_IV_T_ThermalData_ThermalDataEntityId",
                        column: x => x.ThermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            // Refers to both Device and ThermalData, so it is created last. Its column
            // thermalDataEntityId starts with a lower-case t, and the key and index names below
            // repeat that spelling.
            migrationBuilder.CreateTable(
                name: "NamedThermalDataParameter",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    thermalDataEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    DeviceEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    ParameterName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_NamedThermalDataParameter", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_NamedThermalDataParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                    table.ForeignKey(
                        name: "FK_NamedThermalDataParameter_ThermalData_thermalDataEntityId",
                        column: x => x.thermalDataEntityId,
                        principalTable: "ThermalData",
                        principalColumn: "EntityId");
                });

            // One index per foreign-key column, including both EI_VT columns, so rows can be
            // looked up by device, circuit or thermal data set without scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_EI_VT_ThermalDataEntityId",
                table: "EI_VT",
                column: "ThermalDataEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_EI_VT_ThermalDataEntityId1",
                table: "EI_VT",
                column: "ThermalDataEntityId1");

            migrationBuilder.CreateIndex(
                name: "IX_IV_T_ThermalDataEntityId",
                table: "IV_T",
                column: "ThermalDataEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedDoubleMatrixParameter_DeviceEntityId",
                table: "NamedDoubleMatrixParameter",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedStringParameter_DeviceEntityId",
                table: "NamedStringParameter",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedThermalDataParameter_DeviceEntityId",
                table: "NamedThermalDataParameter",
                column: "DeviceEntityId");

            // The index name keeps the lower-case thermalDataEntityId spelling. Down has no
            // DropIndex for it, because dropping the table removes its indexes.
            migrationBuilder.CreateIndex(
                name: "IX_NamedThermalDataParameter_thermalDataEntityId",
                table: "NamedThermalDataParameter",
                column: "thermalDataEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Variable_CircuitEntityId",
                table: "Variable",
                column: "CircuitEntityId");
        }

        /// <summary>
        /// Undoes Up without separate index or key drops, because dropping a table removes its
        /// indexes and foreign keys with it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The three tables that refer to ThermalData go before ThermalData, so no remaining
            // key points at a dropped table.
            migrationBuilder.DropTable(name: "NamedThermalDataParameter");
            migrationBuilder.DropTable(name: "IV_T");
            migrationBuilder.DropTable(name: "EI_VT");
            // Variable refers only to Circuit, which stays, so its position in this order does not
            // matter.
            migrationBuilder.DropTable(name: "Variable");
            // Dropping ThermalData loses all stored thermal data; running Up again recreates the
            // tables empty.
            migrationBuilder.DropTable(name: "ThermalData");
            migrationBuilder.DropTable(name: "NamedStringParameter");
            migrationBuilder.DropTable(name: "NamedDoubleMatrixParameter");
            // The added columns go after the tables. Their values are lost, and a later Up brings
            // them back as null or, for StopAtSteadyState, as false.
            migrationBuilder.DropColumn(name: "StopAtSteadyState", table: "TransientAnalysisSetting");
            migrationBuilder.DropColumn(name: "ParameterSweep_NumberOfPoints", table: "TestBenches");
            migrationBuilder.DropColumn(name: "ParameterSweep_SaveAllSignals", table: "TestBenches");
            migrationBuilder.DropColumn(name: "Fmax", table: "TestBenches");
            migrationBuilder.DropColumn(name: "Fmin", table: "TestBenches");
            migrationBuilder.DropColumn(name: "MagMax", table: "TestBenches");
            migrationBuilder.DropColumn(name: "MagMin", table: "TestBenches");
            migrationBuilder.DropColumn(name: "SweepType", table: "TestBenches");
        }
    }
}
