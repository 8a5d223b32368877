using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20201111153334_2020.11.11")]
    public partial class _20201111 : Migration
    {
        /// <summary>
        /// Singular tables with long EntityId keys replace the plural tables with Guid keys: the
        /// old tables are dropped (their rows are not carried over) and the new ones created.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // All old tables are dropped before any new one is created. TestBenches, Results,
            // Designs and Libraries keep their names in the new schema, and creating them while
            // the old ones still exist would fail.
            migrationBuilder.DropTable(name: "ConnectorSegments");
            migrationBuilder.DropTable(name: "Scopes");
            migrationBuilder.DropTable(name: "Signals");
            migrationBuilder.DropTable(name: "TestBenches");
            migrationBuilder.DropTable(name: "Connectors");
            migrationBuilder.DropTable(name: "Results");
            migrationBuilder.DropTable(name: "Devices");
            migrationBuilder.DropTable(name: "Designs");
            migrationBuilder.DropTable(name: "Libraries");
            migrationBuilder.DropTable(name: "Circuits");

            // Each principal table is created ahead of the tables whose foreign keys refer to it,
            // the reverse of the order Down drops them in. Circuit, Libraries and Results refer to
            // no other table, so they come first.
            migrationBuilder.CreateTable(
                name: "Circuit",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The Sqlite:Autoincrement annotation makes EntityId an INTEGER PRIMARY KEY
                    // AUTOINCREMENT, so an id is never handed out twice. With rows 1 to 5,
                    // deleting row 5 and inserting again gives 6, not 5. Every table in this step
                    // uses the same kind of key. The Guid Id column has no unique index, so the
                    // database does not stop two rows sharing an Id.
                    table.PrimaryKey("PK_Circuit", x => x.EntityId);
                });

            migrationBuilder.CreateTable(
                name: "Libraries",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    LibraryEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    LibraryItemName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Libraries", x => x.EntityId);
                    // A Libraries row may point at another Libraries row through LibraryEntityId;
                    // null means it points at none. While SQLite enforces foreign keys, a row that
                    // others still point at cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Libraries_Libraries_LibraryEntityId",
                        column: x => x.LibraryEntityId,
                        principalTable: "Libraries",
                        principalColumn: "EntityId");
                });

            // SQLite has no date type, so StartTime and EndTime are stored as TEXT and compared as
            // text. TimePoints is stored as an uninterpreted BLOB.
            migrationBuilder.CreateTable(
                name: "Results",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Annotation = table.Column<string>(type: "TEXT", nullable: true),
                    EndTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    IsTemporary = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    StartTime = table.Column<DateTime>(type: "TEXT", nullable: false),
                    TimePoints = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Results", x => x.EntityId);
                });

            migrationBuilder.CreateTable(
                name: "Connector",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CircuitEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Connector", x => x.EntityId);
                    // Like every foreign key in this step except TransientAnalysisSetting's, this
                    // one has no delete action. While SQLite enforces foreign keys, a Circuit
                    // still referenced by a Connector cannot be deleted until that Connector is
                    // removed or its CircuitEntityId is set to null.
                    table.ForeignKey(
                        name: "FK_Connector_Circuit_CircuitEntityId",
                        column: x => x.CircuitEntityId,
                        principalTable: "Circuit",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "Designs",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CircuitEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Designs", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_Designs_Circuit_CircuitEntityId",
                        column: x => x.CircuitEntityId,
                        principalTable: "Circuit",
                        principalColumn: "EntityId");
                });

            // Discriminator is required, so every row records which device type it holds, and
            // several types share this table. State and DefinitionEntityId are nullable, so rows
            // of types without them can leave them empty.
            migrationBuilder.CreateTable(
                name: "Device",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    CircuitEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Discriminator = table.Column<string>(type: "TEXT", nullable: false),
                    HorizontallyFlipped = table.Column<bool>(type: "INTEGER", nullable: false),
                    InstanceID = table.Column<Guid>(type: "TEXT", nullable: false),
                    LibraryEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    LibraryItemName = table.Column<string>(type: "TEXT", nullable: true),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true),
                    RotationAngle = table.Column<int>(type: "INTEGER", nullable: false),
                    UnrotatedLeft = table.Column<int>(type: "INTEGER", nullable: false),
                    UnrotatedTop = table.Column<int>(type: "INTEGER", nullable: false),
                    VerticallyFlipped = table.Column<bool>(type: "INTEGER", nullable: false),
                    State = table.Column<int>(type: "INTEGER", nullable: true),
                    DefinitionEntityId = table.Column<long>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Device", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_Device_Circuit_CircuitEntityId",
                        column: x => x.CircuitEntityId,
                        principalTable: "Circuit",
                        principalColumn: "EntityId");
                    // Device refers to Circuit twice, through CircuitEntityId and
                    // DefinitionEntityId. The two keys are independent, each has its own index,
                    // and either may be null.
                    table.ForeignKey(
                        name: "FK_Device_Circuit_DefinitionEntityId",
                        column: x => x.DefinitionEntityId,
                        principalTable: "Circuit",
                        principalColumn: "EntityId");
                    table.ForeignKey(
                        name: "FK_Device_Libraries_LibraryEntityId",
                        column: x => x.LibraryEntityId,
                        principalTable: "Libraries",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "Signal",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    TransientAnalysisResultsEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    DataPoints = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    ScopeId = table.Column<string>(type: "TEXT", nullable: true),
                    XName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Signal", x => x.EntityId);
                    // Signal belongs to a Results row through TransientAnalysisResultsEntityId.
                    // ScopeId is plain text with no foreign key, so nothing in the database ties
                    // it to a Scope row.
                    table.ForeignKey(
                        name: "FK_Signal_Results_TransientAnalysisResultsEntityId",
                        column: x => x.TransientAnalysisResultsEntityId,
                        principalTable: "Results",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "ConnectorSegment",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    ConnectorEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    EndX = table.Column<int>(type: "INTEGER", nullable: false),
                    EndY = table.Column<int>(type: "INTEGER", nullable: false),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    StartX = table.Column<int>(type: "INTEGER", nullable: false),
                    StartY = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ConnectorSegment", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_ConnectorSegment_Connector_ConnectorEntityId",
                        column: x => x.ConnectorEntityId,
                        principalTable: "Connector",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "TransientAnalysisSetting",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DesignEntityId = table.Column<long>(type: "INTEGER", nullable: false),
                    EndTime = table.Column<double>(type: "REAL", nullable: false),
                    FixedTimeStep = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    TimeStep = table.Column<double>(type: "REAL", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TransientAnalysisSetting", x => x.EntityId);
                    // Unlike every other key in this step, DesignEntityId is required and
                    // cascades, so deleting a Design deletes its setting. Together with the unique
                    // index created at the end, each Design has at most one setting: a second
                    // setting for Design 7 is rejected.
                    table.ForeignKey(
                        name: "FK_TransientAnalysisSetting_Designs_DesignEntityId",
                        column: x => x.DesignEntityId,
                        principalTable: "Designs",
                        principalColumn: "EntityId",
                        onDelete: ReferentialAction.Cascade);
                });

            // The three parameter tables share one shape and differ only in name. UserValue is
            // TEXT in all three, whatever value kind the table name gives.
            migrationBuilder.CreateTable(
                name: "NamedDoubleArrayParameter",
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
                    table.PrimaryKey("PK_NamedDoubleArrayParameter", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_NamedDoubleArrayParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "NamedDoubleParameter",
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
                    table.PrimaryKey("PK_NamedDoubleParameter", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_NamedDoubleParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            migrationBuilder.CreateTable(
                name: "NamedIntParameter",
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
                    table.PrimaryKey("PK_NamedIntParameter", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_NamedIntParameter_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            // Scope spells its Guid column ID rather than Id, unlike the other tables, so mappings
            // and raw queries must use that spelling.
            migrationBuilder.CreateTable(
                name: "Scope",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DeviceEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Enabled = table.Column<bool>(type: "INTEGER", nullable: false),
                    ID = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Pin_index = table.Column<int>(type: "INTEGER", nullable: false),
                    Type = table.Column<int>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Scope", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_Scope_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            // TestBenches holds several bench types, told apart by Discriminator. The columns from
            // DeviceEntityId down are nullable, so rows of one type can leave the other types'
            // columns null. A bench may point at a Design, a Device, both or neither.
            migrationBuilder.CreateTable(
                name: "TestBenches",
                columns: table => new
                {
                    EntityId = table.Column<long>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DesignEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    Annotation = table.Column<string>(type: "TEXT", nullable: true),
                    Discriminator = table.Column<string>(type: "TEXT", nullable: false),
                    Id = table.Column<Guid>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Prefix = table.Column<string>(type: "TEXT", nullable: true),
                    DeviceEntityId = table.Column<long>(type: "INTEGER", nullable: true),
                    From = table.Column<double>(type: "REAL", nullable: true),
                    LastSignalValueVersusParameterValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    NumberOfPoints = table.Column<int>(type: "INTEGER", nullable: true),
                    ParameterName = table.Column<string>(type: "TEXT", nullable: true),
                    SaveAllSignals = table.Column<bool>(type: "INTEGER", nullable: true),
                    To = table.Column<double>(type: "REAL", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_TestBenches", x => x.EntityId);
                    table.ForeignKey(
                        name: "FK_TestBenches_Designs_DesignEntityId",
                        column: x => x.DesignEntityId,
                        principalTable: "Designs",
                        principalColumn: "EntityId");
                    table.ForeignKey(
                        name: "FK_TestBenches_Device_DeviceEntityId",
                        column: x => x.DeviceEntityId,
                        principalTable: "Device",
                        principalColumn: "EntityId");
                });

            // SQLite does not index foreign key columns on its own, so each referencing column
            // gets an index here. Without these indexes, loading a parent's children scans the
            // whole child table, and so does checking references when a parent is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Connector_CircuitEntityId",
                table: "Connector",
                column: "CircuitEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_ConnectorSegment_ConnectorEntityId",
                table: "ConnectorSegment",
                column: "ConnectorEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Designs_CircuitEntityId",
                table: "Designs",
                column: "CircuitEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Device_CircuitEntityId",
                table: "Device",
                column: "CircuitEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Device_DefinitionEntityId",
                table: "Device",
                column: "DefinitionEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Device_LibraryEntityId",
                table: "Device",
                column: "LibraryEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Libraries_LibraryEntityId",
                table: "Libraries",
                column: "LibraryEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedDoubleArrayParameter_DeviceEntityId",
                table: "NamedDoubleArrayParameter",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedDoubleParameter_DeviceEntityId",
                table: "NamedDoubleParameter",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_NamedIntParameter_DeviceEntityId",
                table: "NamedIntParameter",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Scope_DeviceEntityId",
                table: "Scope",
                column: "DeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_Signal_TransientAnalysisResultsEntityId",
                table: "Signal",
                column: "TransientAnalysisResultsEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_DesignEntityId",
                table: "TestBenches",
                column: "DesignEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_DeviceEntityId",
                table: "TestBenches",
                column: "DeviceEntityId");

            // Unique makes the link from Design to setting one-to-one. All the other indexes allow
            // duplicates, so many rows may share a parent.
            migrationBuilder.CreateIndex(
                name: "IX_TransientAnalysisSetting_DesignEntityId",
                table: "TransientAnalysisSetting",
                column: "DesignEntityId",
                unique: true);
        }
    }
}
