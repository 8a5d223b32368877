/*
 * Builds the starting database schema with Entity Framework Core migrations. Up creates ten tables
 * linked by nullable foreign keys, then indexes every foreign-key column; Down removes the same
 * tables again. Up must create each principal table before any table that references it, and Down
 * must drop dependents before their principals, so both lists follow the reference graph rather
 * than the alphabet. Column types use SQLite storage names: Guid and DateTime as TEXT, bool as
 * INTEGER, double as REAL and byte arrays as BLOB. Devices and TestBenches each carry a required
 * Discriminator column that names the type of every row.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// The initial schema (plural tables, Guid keys); the first step of the chain.
    /// </summary>
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20200930000000_CircuitSchema")]
    public partial class CircuitSchemaMigration : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. Tables come first in dependency order, so every
        /// principalTable named in a ForeignKey already exists when its constraint is built; the
        /// indexes follow once all tables exist.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Circuits holds nothing but its Guid key, and Connectors, Designs and Devices all
            // point at it, so it must exist before them.
            migrationBuilder.CreateTable(
                name: "Circuits",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Key constraints follow the PK_ plus table name pattern; code that drops or
                    // alters a key must use exactly this name.
                    table.PrimaryKey("PK_Circuits", x => x.Id);
                });

            // Libraries can nest: its nullable LibraryId points back at Libraries itself, so a row
            // with LibraryId null has no parent and any other row names its parent library.
            migrationBuilder.CreateTable(
                name: "Libraries",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    LibraryId = table.Column<Guid>(type: "TEXT", nullable: true),
                    LibraryItemName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Libraries", x => x.Id);
                    // A self-reference needs no earlier table because the principal is the table
                    // being created; no onDelete is given, so the builder's default referential
                    // action applies rather than a cascade.
                    table.ForeignKey(
                        name: "FK_Libraries_Libraries_LibraryId",
                        column: x => x.LibraryId,
                        principalTable: "Libraries",
                        principalColumn: "Id");
                });

            // Results records one run: StartTime, EndTime and IsTemporary are required, while
            // TimePoints is an optional BLOB the database stores without interpreting.
            migrationBuilder.CreateTable(
                name: "Results",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Annotation = table.Column<string>(type: "TEXT", nullable: true),
                    EndTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    IsTemporary = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    StartTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TimePoints = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // Results has no foreign key of its own, so its only ordering need is to exist
                    // before Signals.
                    table.PrimaryKey("PK_Results", x => x.Id);
                });

            // Connectors, Designs and Devices hang off Circuits through a nullable CircuitId, so
            // any of their rows may exist with no circuit at all.
            migrationBuilder.CreateTable(
                name: "Connectors",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CircuitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Connectors", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Connectors_Circuits_CircuitId",
                        column: x => x.CircuitId,
                        principalTable: "Circuits",
                        principalColumn: "Id");
                });

            // Designs stores four TransientAnalysis_ columns in its own row; all four are
            // nullable, so a design row can leave every one of them null.
            migrationBuilder.CreateTable(
                name: "Designs",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    CircuitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true),
                    TransientAnalysis_EndTime = table.Column<double>(type: "REAL", nullable: true),
                    TransientAnalysis_FixedTimeStep = table.Column<bool>(type: "INTEGER", nullable: true),
                    TransientAnalysis_Name = table.Column<string>(type: "TEXT", nullable: true),
                    TransientAnalysis_TimeStep = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Designs", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Designs_Circuits_CircuitId",
                        column: x => x.CircuitId,
                        principalTable: "Circuits",
                        principalColumn: "Id");
                });

            // Devices keeps every device kind in one table. The flip, rotation and
            // unrotated-position columns are required on each row, while the long nullable tail
            // holds type-specific values that stay null for rows of other types. Columns prefixed
            // with a type name, such as Capacitor_Value beside Resistor_Value, give separate
            // columns to properties that would otherwise share one name.
            migrationBuilder.CreateTable(
                name: "Devices",
                columns: table => new
                {
                    InstanceID = table.Column<Guid>(type: "TEXT", nullable: false),
                    CircuitId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Discriminator = table.Column<string>(type: "TEXT", nullable: false),
                    HorizontallyFlipped = table.Column<bool>(type: "INTEGER", nullable: false),
                    LibraryId = table.Column<Guid>(type: "TEXT", nullable: true),
                    LibraryItemName = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true),
                    RotationAngle = table.Column<int>(type: "INTEGER", nullable: false),
                    UnrotatedLeft = table.Column<int>(type: "INTEGER", nullable: false),
                    UnrotatedTop = table.Column<int>(type: "INTEGER", nullable: false),
                    VerticallyFlipped = table.Column<bool>(type: "INTEGER", nullable: false),
                    K = table.Column<double>(type: "REAL", nullable: true),
                    Tau = table.Column<double>(type: "REAL", nullable: true),
                    Den = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Num = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Kd = table.Column<double>(type: "REAL", nullable: true),
                    Ki = table.Column<double>(type: "REAL", nullable: true),
                    Kp = table.Column<double>(type: "REAL", nullable: true),
                    InitialValue = table.Column<double>(type: "REAL", nullable: true),
                    Hysteresis = table.Column<double>(type: "REAL", nullable: true),
                    Value = table.Column<double>(type: "REAL", nullable: true),
                    HighLimit = table.Column<double>(type: "REAL", nullable: true),
                    LowLimit = table.Column<double>(type: "REAL", nullable: true),
                    Constant_Value = table.Column<double>(type: "REAL", nullable: true),
                    Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    Frequency = table.Column<double>(type: "REAL", nullable: true),
                    Offset = table.Column<double>(type: "REAL", nullable: true),
                    PhaseShift = table.Column<double>(type: "REAL", nullable: true),
                    SquareWave_Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    Delay = table.Column<double>(type: "REAL", nullable: true),
                    OnTime = table.Column<double>(type: "REAL", nullable: true),
                    Period = table.Column<double>(type: "REAL", nullable: true),
                    SquareWave2_Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    DutyCycle = table.Column<double>(type: "REAL", nullable: true),
                    SquareWave2_Frequency = table.Column<double>(type: "REAL", nullable: true),
                    SquareWave2_Offset = table.Column<double>(type: "REAL", nullable: true),
                    SquareWave2_PhaseShift = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave_Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave_Delay = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave_Offset = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave_Period = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave2_Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave2_DutyCycle = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave2_Frequency = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave2_Offset = table.Column<double>(type: "REAL", nullable: true),
                    TriangularWave2_PhaseShift = table.Column<double>(type: "REAL", nullable: true),
                    Capacitor_Value = table.Column<double>(type: "REAL", nullable: true),
                    Vinit = table.Column<double>(type: "REAL", nullable: true),
                    Iinit = table.Column<double>(type: "REAL", nullable: true),
                    Inductor_Value = table.Column<double>(type: "REAL", nullable: true),
                    Resistor_Value = table.Column<double>(type: "REAL", nullable: true),
                    B = table.Column<double>(type: "REAL", nullable: true),
                    J = table.Column<double>(type: "REAL", nullable: true),
                    Ke = table.Column<double>(type: "REAL", nullable: true),
                    Ld = table.Column<double>(type: "REAL", nullable: true),
                    Lq = table.Column<double>(type: "REAL", nullable: true),
                    NPP = table.Column<int>(type: "INTEGER", nullable: true),
                    Rs = table.Column<double>(type: "REAL", nullable: true),
                    Gain = table.Column<double>(type: "REAL", nullable: true),
                    DifferentialVoltageProbe_Gain = table.Column<double>(type: "REAL", nullable: true),
                    VoltageProbe_Gain = table.Column<double>(type: "REAL", nullable: true),
                    Is = table.Column<double>(type: "REAL", nullable: true),
                    Vt = table.Column<double>(type: "REAL", nullable: true),
                    ACVoltageSource_Amplitude = table.Column<double>(type: "REAL", nullable: true),
                    ACVoltageSource_Frequency = table.Column<double>(type: "REAL", nullable: true),
                    Phase = table.Column<double>(type: "REAL", nullable: true),
                    Current = table.Column<double>(type: "REAL", nullable: true),
                    Voltage = table.Column<double>(type: "REAL", nullable: true),
                    State = table.Column<int>(type: "INTEGER", nullable: true),
                    T1 = table.Column<double>(type: "REAL", nullable: true),
                    Ratio = table.Column<double>(type: "REAL", nullable: true),
                    ConstantTorque_Value = table.Column<double>(type: "REAL", nullable: true),
                    T0 = table.Column<double>(type: "REAL", nullable: true),
                    GenericLoad_T1 = table.Column<double>(type: "REAL", nullable: true),
                    T2 = table.Column<double>(type: "REAL", nullable: true),
                    T3 = table.Column<double>(type: "REAL", nullable: true),
                    SpeedProbe_Gain = table.Column<double>(type: "REAL", nullable: true),
                    DefinitionId = table.Column<Guid>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key column is InstanceID, not Id, so every table that references Devices
                    // must name InstanceID as its principalColumn.
                    table.PrimaryKey("PK_Devices", x => x.InstanceID);
                    // Devices references Circuits twice: CircuitId and DefinitionId are
                    // independent nullable links, each indexed separately below, so one row may
                    // point at two different circuits, the same circuit twice, or none.
                    table.ForeignKey(
                        name: "FK_Devices_Circuits_CircuitId",
                        column: x => x.CircuitId,
                        principalTable: "Circuits",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_Devices_Circuits_DefinitionId",
                        column: x => x.DefinitionId,
                        principalTable: "Circuits",
                        principalColumn: "Id");
                    // Libraries is created before Devices so this reference resolves, and Down
                    // drops Devices before Libraries for the same reason.
                    table.ForeignKey(
                        name: "FK_Devices_Libraries_LibraryId",
                        column: x => x.LibraryId,
                        principalTable: "Libraries",
                        principalColumn: "Id");
                });

            // Signals belong to a Results row through TransientAnalysisResultsId. ScopeId is plain
            // TEXT with no foreign key, so the database never checks it against Scopes.ID;
            // DataPoints is an opaque BLOB like TimePoints.
            migrationBuilder.CreateTable(
                name: "Signals",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    TransientAnalysisResultsId = table.Column<Guid>(type: "TEXT", nullable: true),
                    DataPoints = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ScopeId = table.Column<string>(type: "TEXT", nullable: true),
                    XName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Signals", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Signals_Results_TransientAnalysisResultsId",
                        column: x => x.TransientAnalysisResultsId,
                        principalTable: "Results",
                        principalColumn: "Id");
                });

            // Each segment stores four required integer coordinates and an optional ConnectorId.
            // Example: a segment from (10, 20) to (10, 80) stores StartX 10, StartY 20, EndX 10
            // and EndY 80.
            migrationBuilder.CreateTable(
                name: "ConnectorSegments",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    ConnectorId = table.Column<Guid>(type: "TEXT", nullable: true),
                    EndX = table.Column<int>(type: "INTEGER", nullable: false),
                    EndY = table.Column<int>(type: "INTEGER", nullable: false),
                    StartX = table.Column<int>(type: "INTEGER", nullable: false),
                    StartY = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ConnectorSegments", x => x.Id);
                    // Connectors is created earlier in Up, so this constraint can resolve.
                    table.ForeignKey(
                        name: "FK_ConnectorSegments_Connectors_ConnectorId",
                        column: x => x.ConnectorId,
                        principalTable: "Connectors",
                        principalColumn: "Id");
                });

            // Scopes attach to a device through DeviceInstanceID; Enabled, Pin_index and Type are
            // required, and the key column is spelled ID rather than Id.
            migrationBuilder.CreateTable(
                name: "Scopes",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    DeviceInstanceID = table.Column<Guid>(type: "TEXT", nullable: true),
                    Enabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Pin_index = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Scopes", x => x.ID);
                    // The target is Devices.InstanceID because that is the Devices key.
                    table.ForeignKey(
                        name: "FK_Scopes_Devices_DeviceInstanceID",
                        column: x => x.DeviceInstanceID,
                        principalTable: "Devices",
                        principalColumn: "InstanceID");
                });

            // TestBenches is another table with a Discriminator: that column is required, and
            // every column from DeviceInstanceID through To is nullable, so rows whose type lacks
            // those values leave them empty.
            migrationBuilder.CreateTable(
                name: "TestBenches",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    DesignId = table.Column<Guid>(type: "TEXT", nullable: true),
                    Annotation = table.Column<string>(type: "TEXT", nullable: true),
                    Discriminator = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true),
                    DeviceInstanceID = table.Column<Guid>(type: "TEXT", nullable: true),
                    From = table.Column<double>(type: "REAL", nullable: true),
                    LastSignalValueVersusParameterValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    NumberOfPoints = table.Column<int>(type: "INTEGER", nullable: true),
                    ParameterName = table.Column<string>(type: "TEXT", nullable: true),
                    SaveAllSignals = table.Column<bool>(type: "INTEGER", nullable: true),
                    To = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TestBenches", x => x.Id);
                    // A test bench can reference both a design and a device; Designs and Devices
                    // are both created before this table, so both constraints resolve.
                    table.ForeignKey(
                        name: "FK_TestBenches_Designs_DesignId",
                        column: x => x.DesignId,
                        principalTable: "Designs",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_TestBenches_Devices_DeviceInstanceID",
                        column: x => x.DeviceInstanceID,
                        principalTable: "Devices",
                        principalColumn: "InstanceID");
                });

            // Each of the eleven foreign-key columns gets a non-unique index, one call apiece, so
            // lookups and joins from a parent key to its child rows can use an index.
            migrationBuilder.CreateIndex(
                name: "IX_Connectors_CircuitId",
                table: "Connectors",
                column: "CircuitId");

            migrationBuilder.CreateIndex(
                name: "IX_ConnectorSegments_ConnectorId",
                table: "ConnectorSegments",
                column: "ConnectorId");

            migrationBuilder.CreateIndex(
                name: "IX_Designs_CircuitId",
                table: "Designs",
                column: "CircuitId");

            // The two Circuits links on Devices each need their own index, since a filter on one
            // column cannot use the other's index.
            migrationBuilder.CreateIndex(
                name: "IX_Devices_CircuitId",
                table: "Devices",
                column: "CircuitId");

            migrationBuilder.CreateIndex(
                name: "IX_Devices_DefinitionId",
                table: "Devices",
                column: "DefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_Devices_LibraryId",
                table: "Devices",
                column: "LibraryId");

            // The Libraries self-reference is indexed like the rest, which serves lookups of the
            // child libraries under a given parent.
            migrationBuilder.CreateIndex(
                name: "IX_Libraries_LibraryId",
                table: "Libraries",
                column: "LibraryId");

            migrationBuilder.CreateIndex(
                name: "IX_Scopes_DeviceInstanceID",
                table: "Scopes",
                column: "DeviceInstanceID");

            migrationBuilder.CreateIndex(
                name: "IX_Signals_TransientAnalysisResultsId",
                table: "Signals",
                column: "TransientAnalysisResultsId");

            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_DesignId",
                table: "TestBenches",
                column: "DesignId");

            // This is the last index. A foreign key added above without a matching CreateIndex
            // here would be left unindexed.
            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_DeviceInstanceID",
                table: "TestBenches",
                column: "DeviceInstanceID");
        }

        /// <summary>
        /// Reverses Up. Tables are dropped children first, so no drop removes a table that a
        /// remaining table still references; indexes go with their tables and need no separate
        /// DropIndex.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // ConnectorSegments, Scopes, Signals and TestBenches are referenced by no other table,
            // so they go first.
            migrationBuilder.DropTable(name: "ConnectorSegments");

            migrationBuilder.DropTable(name: "Scopes");

            migrationBuilder.DropTable(name: "Signals");

            migrationBuilder.DropTable(name: "TestBenches");

            // Connectors can go now that ConnectorSegments is gone.
            migrationBuilder.DropTable(name: "Connectors");

            // Results can go now that Signals, its only dependent, is gone.
            migrationBuilder.DropTable(name: "Results");

            // Devices waits for Scopes and TestBenches, which both point at it.
            migrationBuilder.DropTable(name: "Devices");

            // Designs waits for TestBenches, its only dependent.
            migrationBuilder.DropTable(name: "Designs");

            // Libraries waits for Devices; its own self-reference does not block dropping it.
            migrationBuilder.DropTable(name: "Libraries");

            // Circuits goes last, after Connectors, Designs and Devices, the three tables that
            // reference it.
            migrationBuilder.DropTable(name: "Circuits");
        }
    }
}
