/*
 * Adds an optional output device and output scope reference to test bench rows, and records the
 * entity model that results. Up appends two nullable long columns to TestBenches, indexes them,
 * and links them to the EntityId keys of the Device and Scope tables. Down removes the same
 * objects in reverse order. BuildTargetModel describes the whole mapping as it stands after Up has
 * run, using string entity names; in that mapping only the ACSweep subtype of TestBench carries
 * the two new properties. EF Core runs Up or Down when a database is moved across this step, so
 * the three methods must stay in agreement on names, types and relations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Renbevia.Data.Analysis;
using Renbevia.Data.Thermal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;
using Renbevia.Data.Model.Pins;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Model.Frenetic;
using Renbevia.Data.Model.Electrical.Probes;
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Model.Control.Math;
using Renbevia.Data.Model.Thermal.Probes;
using Renbevia.Data.Model.Thermal.Sources;
using Renbevia.Data.Model.Thermal.RC;
using Renbevia.Data.Model.Control.Code;
using Renbevia.Data.Model.Control.Sources;
using Renbevia.Data.Model.Utility;
using Renbevia.Data.Model.RotationalMechanical.Loads;
using Renbevia.Data.Model.RotationalMechanical.Probes;
using Renbevia.Data.Model.Electrical.Switches;
using Renbevia.Data.Model.Electrical.Transformers;
using Renbevia.Data.Model.Electrical.RLC;
using Renbevia.Data.Model.Control.Discrete;
using Renbevia.Data.Model.Electrical.Motors;
using Renbevia.Data.Model.Control.Continous;
using Renbevia.Data;
using Renbevia.Data.Model;

#nullable disable

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// Binds the migration to ProjectDBContext. The Migration attribute gives the identifier EF
    /// Core sorts migrations by and records in its history table once Up has run. Changing that
    /// string makes an already migrated database see this step as new and try to add the columns a
    /// second time.
    /// </summary>
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20220824134722_2022.08.24")]
    public class AddTestBenchOutputColumns : Migration
    {
        /// <summary>
        /// Each column is created before its index and foreign key, because both of those name the
        /// column. Both columns are nullable, so every existing row gets NULL and no default value
        /// is needed. That covers plain TestBench rows and ParameterSweep rows, which never use
        /// these columns.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A long stored as INTEGER matches the long EntityId keys of Device and Scope that the
            // foreign keys below point at. Any other type would fail to match the principal
            // column.
            migrationBuilder.AddColumn<long>(
                name: "OutputDeviceEntityId",
                table: "TestBenches",
                type: "INTEGER",
                nullable: true);

            // Nothing in the database ties the chosen scope to the chosen output device. The two
            // columns are set and cleared independently, and either may be NULL while the other is
            // not.
            migrationBuilder.AddColumn<long>(
                name: "OutputScopeEntityId",
                table: "TestBenches",
                type: "INTEGER",
                nullable: true);

            // Index names follow the IX_table_column pattern that the HasIndex calls in
            // BuildTargetModel produce. Down drops the indexes by these exact strings, so a rename
            // must be made in both places.
            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_OutputDeviceEntityId",
                table: "TestBenches",
                column: "OutputDeviceEntityId");

            migrationBuilder.CreateIndex(
                name: "IX_TestBenches_OutputScopeEntityId",
                table: "TestBenches",
                column: "OutputScopeEntityId");

            // No onDelete argument is passed, so the database takes no action of its own when the
            // referenced Device row is removed. The model below gives this relation no OnDelete
            // either, which leaves EF Core's default for optional relations. Under that default,
            // EF Core nulls the column only on test benches it is tracking at the time of the
            // delete.
            migrationBuilder.AddForeignKey(
                name: "FK_TestBenches_Device_OutputDeviceEntityId",
                table: "TestBenches",
                column: "OutputDeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            // The scope link targets Scope.EntityId, the store key, not the separate Guid column
            // that Scope calls ID. Any code that sets OutputScopeEntityId must therefore use the
            // store key.
            migrationBuilder.AddForeignKey(
                name: "FK_TestBenches_Scope_OutputScopeEntityId",
                table: "TestBenches",
                column: "OutputScopeEntityId",
                principalTable: "Scope",
                principalColumn: "EntityId");
        }

        /// <summary>
        /// Undoes Up in reverse order: foreign keys first, then indexes, then columns. A column
        /// cannot be dropped while a constraint or index still names it. Any output device or scope
        /// chosen on an AC sweep is lost, and running Up again brings both columns back as NULL.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint names here must equal the ones Up used, or the drop fails on a
            // database migrated by Up.
            migrationBuilder.DropForeignKey(
                name: "FK_TestBenches_Device_OutputDeviceEntityId",
                table: "TestBenches");

            migrationBuilder.DropForeignKey(
                name: "FK_TestBenches_Scope_OutputScopeEntityId",
                table: "TestBenches");

            migrationBuilder.DropIndex(
                name: "IX_TestBenches_OutputDeviceEntityId",
                table: "TestBenches");

            migrationBuilder.DropIndex(
                name: "IX_TestBenches_OutputScopeEntityId",
                table: "TestBenches");

            // The two columns can be removed only after both of their constraints and indexes are
            // gone.
            migrationBuilder.DropColumn(
                name: "OutputDeviceEntityId",
                table: "TestBenches");

            migrationBuilder.DropColumn(
                name: "OutputScopeEntityId",
                table: "TestBenches");
        }

        /// <summary>
        /// Describes the complete model expected once Up has run. Entity types are named by string,
        /// not by CLR type. The method does not touch the database, and it must agree with both the
        /// Up operations and the current ProjectDBContext configuration.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            // Obsolete-member warnings 612 and 618 are silenced for the body of this method and
            // restored after it. The annotation records the EF Core version string this model was
            // described with.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.8");

            // A Signal row keeps its samples as a byte array in DataPoints and a name for its x
            // axis in XName. The optional TransientAnalysisResultsEntityId ties the row to a job
            // in the Results table. ScopeId is plain text, not a foreign key, so no constraint
            // keeps it matching any Scope row.
            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    // Every entity here uses a long EntityId as its store key, filled in by the
                    // database on insert. The Guid beside it is a separate identity that the
                    // database neither generates nor constrains to be unique.
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    // Guids are stored as TEXT and carry no index or unique constraint, so lookups
                    // by Id scan the table.
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("ScopeId")
                        .HasColumnType("TEXT");

                    // The column is nullable, so a signal may exist with no job. The index
                    // declared below speeds up loading a job's Signals collection.
                    b.Property<long?>("TransientAnalysisResultsEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("XName")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("TransientAnalysisResultsEntityId");

                    b.ToTable("Signal");
                });

            // The class maps to a table named Results, not to its own name, so any raw SQL against
            // jobs must use Results.
            modelBuilder.Entity("Renbevia.Data.Analysis.TransientAnalysisJob", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    // StartTime and EndTime are DateTime values held as TEXT. They differ from the
                    // EndTime on the owned TransientAnalysis setting further down, which is a REAL
                    // number.
                    b.Property<DateTime>("EndTime")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    // Booleans map to INTEGER columns throughout this model, holding 0 or 1.
                    b.Property<bool>("IsTemporary")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartTime")
                        .HasColumnType("TEXT");

                    // TimePoints is a byte array stored as a BLOB. The model places no length or
                    // format rule on it.
                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.ToTable("Results");
                });

            // A Circuit row holds only a name and its two identities. Its connectors, devices and
            // variables all point back to it through foreign keys declared in the relationship
            // section.
            modelBuilder.Entity("Renbevia.Data.Circuit", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.ToTable("Circuit");
                });

            // Connector rows cascade away with their Circuit, and ConnectorSegment rows cascade
            // away with their Connector. Deleting a circuit therefore removes all of its wiring in
            // one chain.
            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CircuitEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("CircuitEntityId");

                    b.ToTable("Connector");
                });

            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("ConnectorEntityId")
                        .HasColumnType("INTEGER");

                    // Segment endpoints are four int columns. The model puts no range on them and
                    // no rule that a segment has nonzero length.
                    b.Property<int>("EndX")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EndY")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int>("StartX")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StartY")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.HasIndex("ConnectorEntityId");

                    b.ToTable("ConnectorSegment");
                });

            // A Design maps to the Designs table and refers to one optional Circuit. A Circuit has
            // no collection of the designs that use it, so one circuit may back several designs.
            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CircuitEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("CircuitEntityId");

                    b.ToTable("Designs");
                });

            // Device is the root of a table-per-hierarchy mapping. Every device subtype registered
            // below shares the Device table, and the required Discriminator column names the
            // subtype of each row. A row whose discriminator matches no registered value cannot be
            // loaded.
            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CircuitEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HorizontallyFlipped")
                        .HasColumnType("INTEGER");

                    // The Guid here is named InstanceID, unlike the Id used by most other
                    // entities. Any code that reaches it by string name must use this spelling.
                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    // CircuitEntityId and LibraryEntityId are both nullable. A device row can
                    // therefore sit in a circuit, in a library, in both or in neither.
                    b.Property<long?>("LibraryEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    // Placement is stored as an unrotated left and top, an int angle and two flip
                    // flags. The model keeps no rotated coordinates.
                    b.Property<int>("RotationAngle")
                        .HasColumnType("INTEGER");

                    b.Property<int>("UnrotatedLeft")
                        .HasColumnType("INTEGER");

                    b.Property<int>("UnrotatedTop")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("VerticallyFlipped")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.HasIndex("CircuitEntityId");

                    b.HasIndex("LibraryEntityId");

                    b.ToTable("Device");

                    // Rows of the base type itself store the string Device in the Discriminator
                    // column.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

            // Libraries form a tree. A library's LibraryEntityId points at the library whose
            // Libraries collection contains it, and devices attach to a library through their own
            // LibraryEntityId.
            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("LibraryEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("LibraryEntityId");

                    b.ToTable("Libraries");
                });

            // Each parameter kind has its own table with the same three columns. The value is
            // always kept as UserValue text, even for the array, matrix, double and int kinds, so
            // converting it to a number or matrix happens outside this mapping.
            modelBuilder.Entity("Renbevia.Data.NamedDoubleArrayParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // Parameters hang off a device through this nullable key. The relationship
                    // section makes them cascade away with their device.
                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserValue")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("NamedDoubleArrayParameter");
                });

            modelBuilder.Entity("Renbevia.Data.NamedDoubleMatrixParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserValue")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("NamedDoubleMatrixParameter");
                });

            modelBuilder.Entity("Renbevia.Data.NamedDoubleParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserValue")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("NamedDoubleParameter");
                });

            // Despite the kind in its name, this table also stores its value as TEXT in UserValue.
            modelBuilder.Entity("Renbevia.Data.NamedIntParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserValue")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("NamedIntParameter");
                });

            modelBuilder.Entity("Renbevia.Data.NamedStringParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("UserValue")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("NamedStringParameter");
                });

            // A scope belongs to at most one device through DeviceEntityId. Pin_index and Type are
            // plain ints, with no constraint tying them to the pins the device actually has.
            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Enabled")
                        .HasColumnType("INTEGER");

                    // Scope names its Guid ID in capitals, which differs from the Id of most other
                    // entities.
                    b.Property<Guid>("ID")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Pin_index")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("Scope");
                });

            // TestBench is the root of a second hierarchy. TestBench, ACSweep and ParameterSweep
            // share the TestBenches table and are told apart by Discriminator. Columns declared
            // only by a subtype hold NULL on the rows of the other types.
            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    // A test bench optionally refers to one Design and one Device. Neither
                    // principal has a collection back to the test benches that use it.
                    b.Property<long?>("DesignEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("DesignEntityId");

                    b.HasIndex("DeviceEntityId");

                    b.ToTable("TestBenches");

                    b.HasDiscriminator<string>("Discriminator").HasValue("TestBench");
                });

            // An EI_VT row holds an EI byte array with a NumberOfPoints count, at one Voltage and
            // one Temperature. Nothing in the model checks the count against the length of the
            // blob.
            modelBuilder.Entity("Renbevia.Data.Thermal.EI_VT", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("EI")
                        .HasColumnType("BLOB");

                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Temperature")
                        .HasColumnType("REAL");

                    // The foreign key columns are named TurnOffLosses and TurnOnLosses, the same
                    // names as the ThermalData collections they fill, with no EntityId suffix. A
                    // row with TurnOffLosses set appears in that thermal data set's TurnOffLosses
                    // list, and likewise for TurnOnLosses.
                    b.Property<long?>("TurnOffLosses")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("TurnOnLosses")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Voltage")
                        .HasColumnType("REAL");

                    b.HasKey("EntityId");

                    b.HasIndex("TurnOffLosses");

                    b.HasIndex("TurnOnLosses");

                    b.ToTable("EI_VT");
                });

            // Conduction data follow the same pattern, but with one foreign key column.
            modelBuilder.Entity("Renbevia.Data.Thermal.IV_T", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // The column is spelled CondutionLosses, while the collection it fills on
                    // ThermalData is ConductionLosses. Both strings must stay as written, and
                    // renaming the column needs its own migration.
                    b.Property<long?>("CondutionLosses")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("IV")
                        .HasColumnType("BLOB");

                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Temperature")
                        .HasColumnType("REAL");

                    b.HasKey("EntityId");

                    b.HasIndex("CondutionLosses");

                    b.ToTable("IV_T");
                });

            // Joins a device to a ThermalData set under a ParameterName. The device side cascades
            // and the thermal data side does not, so several parameters, even on different
            // devices, may share one data set.
            modelBuilder.Entity("Renbevia.Data.Thermal.NamedThermalDataParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ParameterName")
                        .HasColumnType("TEXT");

                    // The lower-case thermalData prefix comes from the navigation name. Any string
                    // reference to this column must match that case.
                    b.Property<long?>("thermalDataEntityId")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.HasIndex("thermalDataEntityId");

                    b.ToTable("NamedThermalDataParameter");
                });

            // ThermalData itself stores only a name. Its loss curves live in the EI_VT and IV_T
            // tables and point back at it.
            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalData", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.ToTable("ThermalData");
                });

            // Circuit variables are name and value text pairs. They cascade away with their
            // circuit.
            modelBuilder.Entity("Renbevia.Data.Variable", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CircuitEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("CircuitEntityId");

                    b.ToTable("Variable");
                });

            // ACSweep adds its frequency and magnitude bounds, its point count, its sweep type and
            // its output references as columns of the TestBenches table.
            modelBuilder.Entity("Renbevia.Data.ACSweep", b =>
                {
                    b.HasBaseType("Renbevia.Data.TestBench");

                    b.Property<double>("Fmax")
                        .HasColumnType("REAL");

                    b.Property<double>("Fmin")
                        .HasColumnType("REAL");

                    b.Property<double>("MagMax")
                        .HasColumnType("REAL");

                    b.Property<double>("MagMin")
                        .HasColumnType("REAL");

                    // NumberOfPoints and SaveAllSignals also exist on ParameterSweep in the same
                    // table. The ACSweep copies are therefore renamed ACSweep_NumberOfPoints and
                    // ACSweep_SaveAllSignals, while ParameterSweep keeps the plain names, so the
                    // two subtypes never write to the same column.
                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_NumberOfPoints");

                    // These are the two properties whose columns Up adds. Only ACSweep declares
                    // them, so they stay NULL on plain TestBench and ParameterSweep rows.
                    b.Property<long?>("OutputDeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("OutputScopeEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("SaveAllSignals")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_SaveAllSignals");

                    // SweepType is stored as a plain int, with no check constraint limiting its
                    // values.
                    b.Property<int>("SweepType")
                        .HasColumnType("INTEGER");

                    // These indexes correspond to the IX_TestBenches_OutputDeviceEntityId and
                    // IX_TestBenches_OutputScopeEntityId indexes created in Up.
                    b.HasIndex("OutputDeviceEntityId");

                    b.HasIndex("OutputScopeEntityId");

                    // HasDiscriminator with no argument reuses the Discriminator column of the
                    // base type, and rows of this subtype store ACSweep there.
                    b.HasDiscriminator().HasValue("ACSweep");
                });

            // From here on, each device subtype only registers the discriminator string it writes
            // into the shared Device table and adds no columns of its own. Whatever such a subtype
            // stores beyond the base columns must go through the related tables wired below. The
            // stored string must equal the value given here for a row to load as that type.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Code.C_Code", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("C_Code");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Code.C_Code_External", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("C_Code_External");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Code.ExternalLibrary", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ExternalLibrary");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.FirstOrderTransferFunction", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FirstOrderTransferFunction");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.GenericTransferFunction", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("GenericTransferFunction");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.Integral", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Integral");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.PID", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PID");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.ResettableIntegral", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ResettableIntegral");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Discrete.Memory", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Memory");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Discrete.ZeroCrossingDetector", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ZeroCrossingDetector");
                });

            // The Logic subtypes are registered by full name like the rest. They share the Device
            // table, and their discriminators are their short class names.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.AndGate", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("AndGate");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.NotGate", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("NotGate");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.OrGate", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("OrGate");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.SRFlipFlop", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SRFlipFlop");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.XorGate", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("XorGate");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.AbsoluteValue", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("AbsoluteValue");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Comparator", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Comparator");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.ComparatorWithHysteresis", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ComparatorWithHysteresis");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Cos", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Cos");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Division", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Division");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Gain", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Gain");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Limiter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Limiter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Product", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Product");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Sinus", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Sinus");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Sum", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Sum");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Tangent", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Tangent");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.ACSweepPerturbation", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ACSweepPerturbation");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.Constant", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Constant");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.ControlledPWMGenerator", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledPWMGenerator");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.PiecewiseLinear", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PiecewiseLinear");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SinusoidalWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SinusoidalWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SquareWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SquareWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SquareWave2", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SquareWave2");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.Step", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Step");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.TriangularWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("TriangularWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.TriangularWave2", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("TriangularWave2");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Transforms.InvPark", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("InvPark");
                });

            // Discriminator values are short class names without a namespace. Every device subtype
            // must therefore have a distinct short name, and a second Park in another namespace
            // would need a different value.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Transforms.Park", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Park");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Motors.IM", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IM");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Motors.PMSM", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PMSM");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.CurrentMeter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("CurrentMeter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.CurrentProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("CurrentProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.DifferentialVoltageMeter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("DifferentialVoltageMeter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.DifferentialVoltageProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("DifferentialVoltageProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.VoltageMeter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("VoltageMeter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Probes.VoltageProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("VoltageProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Capacitor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Capacitor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.ControlledResistor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledResistor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.CoupledInductor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("CoupledInductor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Inductor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Inductor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Resistor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Resistor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.ResistorWithLosses", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ResistorWithLosses");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.Diode", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Diode");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealDiode", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealDiode");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealIGBT", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealIGBT");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealMOSFET", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealMOSFET");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.Thyristor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Thyristor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ACCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ACCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ACVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ACVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ControlledCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ControlledVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.CurrentControlledCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("CurrentControlledCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.CurrentControlledVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("CurrentControlledVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.DCCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("DCCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.DCVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("DCVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.Ground", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Ground");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.PiecewiseLinearCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PiecewiseLinearCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.PiecewiseLinearVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PiecewiseLinearVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.StepCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("StepCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.StepVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("StepVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.VoltageControlledCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("VoltageControlledCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.VoltageControlledVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("VoltageControlledVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Switches.ControlledSwitch", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledSwitch");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Switches.ControlledSwitchWithThreshold", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledSwitchWithThreshold");
                });

            // Switch is one of only two device subtypes that adds a column. State is an int stored
            // in the Device table, and the column is NULL on the rows of every other device type.
            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Switches.Switch", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<int>("State")
                        .HasColumnType("INTEGER");

                    b.HasDiscriminator().HasValue("Switch");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.IdealTransformer", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealTransformer");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.IdealTransformer3Winding", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealTransformer3Winding");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.IdealTransformerMultiWinding", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("IdealTransformerMultiWinding");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.NonIdealTransformer", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("NonIdealTransformer");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Frenetic.FreneticIdealTransformer", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FreneticIdealTransformer");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Frenetic.FreneticIdealTransformer3Winding", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FreneticIdealTransformer3Winding");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Frenetic.FreneticIdealTransformerMultiWinding", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FreneticIdealTransformerMultiWinding");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Frenetic.FreneticInductor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FreneticInductor");
                });

            // Pin types and the connector label types further down are also stored as devices.
            // They appear in a circuit's Devices collection alongside ordinary components.
            modelBuilder.Entity("Renbevia.Data.Model.Pins.ControlInPin", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlInPin");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Pins.ControlOutPin", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlOutPin");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Pins.ElectricalPin", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ElectricalPin");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Loads.ConstantTorque", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ConstantTorque");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Loads.GenericLoad", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("GenericLoad");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Probes.SpeedProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SpeedProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Probes.TorqueProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("TorqueProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Probes.HeatFlowMeter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("HeatFlowMeter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Probes.HeatFlowProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("HeatFlowProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Probes.TemperatureMeter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("TemperatureMeter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Probes.TemperatureProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("TemperatureProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.RC.ThermalCapacitor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ThermalCapacitor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.RC.ThermalControlledResistor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ThermalControlledResistor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.RC.ThermalResistor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ThermalResistor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Sources.ConstantTemperature", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ConstantTemperature");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Sources.PiecewiseLinearTemperatureSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("PiecewiseLinearTemperatureSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Sources.StepTemperatureSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("StepTemperatureSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Thermal.Sources.ThermalGround", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ThermalGround");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Utility.ControlInConnectorLabel", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlInConnectorLabel");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Utility.ControlOutConnectorLabel", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlOutConnectorLabel");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Utility.ElectricalConnectorLabel", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ElectricalConnectorLabel");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Utility.RotationalMechanicalConnectorLabel", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("RotationalMechanicalConnectorLabel");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Utility.ThermalConnectorLabel", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ThermalConnectorLabel");
                });

            // ParameterSweep's From, To, ParameterName and LastSignalValueVersusParameterValue are
            // subtype columns. Its NumberOfPoints and SaveAllSignals keep the unprefixed column
            // names that ACSweep avoids.
            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    b.HasBaseType("Renbevia.Data.TestBench");

                    b.Property<double>("From")
                        .HasColumnType("REAL");

                    b.Property<bool>("LastSignalValueVersusParameterValue")
                        .HasColumnType("INTEGER");

                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ParameterName")
                        .HasColumnType("TEXT");

                    b.Property<bool>("SaveAllSignals")
                        .HasColumnType("INTEGER");

                    b.Property<double>("To")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ParameterSweep");
                });

            // A Subcircuit adds DefinitionEntityId, a second link to a Circuit that is separate
            // from the base CircuitEntityId. The base column places the subcircuit in a circuit,
            // and this column names the circuit it uses as its definition.
            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<long?>("DefinitionEntityId")
                        .HasColumnType("INTEGER");

                    b.HasIndex("DefinitionEntityId");

                    b.HasDiscriminator().HasValue("Subcircuit");
                });

            // Relationships are declared in this second pass. The strings passed to HasOne,
            // WithMany and Navigation must match navigation property names on the entity classes,
            // or the model no longer fits the code.
            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    // This is an optional relation with no OnDelete. Deleting a job leaves its
                    // signals in the Signal table, and EF Core nulls the link only on signals it
                    // is tracking.
                    b.HasOne("Renbevia.Data.Analysis.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsEntityId");

                    b.Navigation("TransientAnalysisResults");
                });

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    // Cascade here and on ConnectorSegment below makes the database remove a
                    // circuit's connectors, and then their segments, when the circuit row is
                    // deleted.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Connectors")
                        .HasForeignKey("CircuitEntityId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Circuit");
                });

            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.HasOne("Renbevia.Data.Connector", "Connector")
                        .WithMany("Segments")
                        .HasForeignKey("ConnectorEntityId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.Navigation("Connector");
                });

            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    // WithMany with no name gives Circuit no collection of designs. The relation
                    // has no cascade, so designs outlive the circuit they point at unless the code
                    // clears them.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitEntityId");

                    // TransientAnalysis is an owned TransientSolver kept in its own
                    // TransientAnalysisSetting table, with its own EntityId key. As an owned type
                    // it is saved, loaded and deleted together with its Design.
                    b.OwnsOne("Renbevia.Data.Analysis.TransientSolver", "TransientAnalysis", b1 =>
                        {
                            b1.Property<long>("EntityId")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("INTEGER");

                            // The owner key is not nullable, so a settings row cannot exist
                            // without a Design.
                            b1.Property<long>("DesignEntityId")
                                .HasColumnType("INTEGER");

                            b1.Property<double>("EndTime")
                                .HasColumnType("REAL");

                            b1.Property<bool>("FixedTimeStep")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Name")
                                .HasColumnType("TEXT");

                            b1.Property<bool>("StopAtSteadyState")
                                .HasColumnType("INTEGER");

                            b1.Property<double>("TimeStep")
                                .HasColumnType("REAL");

                            b1.HasKey("EntityId");

                            // The unique index allows at most one settings row per design. A
                            // second row for the same design fails on insert.
                            b1.HasIndex("DesignEntityId")
                                .IsUnique();

                            // The null second argument is the schema, which means the default
                            // schema is used.
                            b1.ToTable("TransientAnalysisSetting", (string)null);

                            b1.WithOwner("Design")
                                .HasForeignKey("DesignEntityId");

                            b1.Navigation("Design");
                        });

                    b.Navigation("Circuit");

                    b.Navigation("TransientAnalysis");
                });

            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    // Devices do not cascade with their circuit, unlike connectors and variables.
                    // Removing a circuit row leaves its devices to be handled by the code.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Devices")
                        .HasForeignKey("CircuitEntityId");

                    // Passing null as the navigation name means Device has no property back to its
                    // Library. Only Library.Devices exposes the link.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryEntityId");

                    b.Navigation("Circuit");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    // This is the self link that makes libraries a tree. There is no cascade, so
                    // deleting a parent library does not remove its children at the database
                    // level.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryEntityId");
                });

            modelBuilder.Entity("Renbevia.Data.NamedDoubleArrayParameter", b =>
                {
                    // All five named parameter kinds cascade with their device, as do the thermal
                    // data links further down. Deleting a device therefore clears every one of
                    // those rows.
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedDoubleArrayParameters")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.NamedDoubleMatrixParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedDoubleMatrixParameters")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.NamedDoubleParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedDoubleParameters")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.NamedIntParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedIntParameters")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.NamedStringParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedStringParameters")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    // Scopes do not cascade with their device, unlike the parameter tables.
                    // ACSweep's OutputScope also points at Scope rows, so one scope can be
                    // referenced both from its device and from a test bench.
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceEntityId");
                });

            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    // Both test bench links are optional and non-cascading. Design and Device
                    // carry no collection of the test benches that use them.
                    b.HasOne("Renbevia.Data.Design", "Design")
                        .WithMany()
                        .HasForeignKey("DesignEntityId");

                    b.HasOne("Renbevia.Data.Device", "Device")
                        .WithMany()
                        .HasForeignKey("DeviceEntityId");

                    b.Navigation("Design");

                    b.Navigation("Device");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.EI_VT", b =>
                {
                    // Two separate relations to ThermalData come from one EI_VT row, and both
                    // cascade. Deleting a thermal data set removes every curve linked to it
                    // through either column.
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("TurnOffLosses")
                        .HasForeignKey("TurnOffLosses")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("TurnOnLosses")
                        .HasForeignKey("TurnOnLosses")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.IV_T", b =>
                {
                    // The foreign key string uses the column spelling CondutionLosses, while the
                    // WithMany string uses the collection spelling ConductionLosses.
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("ConductionLosses")
                        .HasForeignKey("CondutionLosses")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.NamedThermalDataParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedThermalDataCollection")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);

                    // This relation has no cascade and no inverse collection, so deleting a
                    // ThermalData set does not remove the parameters that name it.
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", "thermalData")
                        .WithMany()
                        .HasForeignKey("thermalDataEntityId");

                    b.Navigation("thermalData");
                });

            modelBuilder.Entity("Renbevia.Data.Variable", b =>
                {
                    // Variables cascade with their circuit and have no navigation back to it.
                    b.HasOne("Renbevia.Data.Circuit", null)
                        .WithMany("Variables")
                        .HasForeignKey("CircuitEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.ACSweep", b =>
                {
                    // These two relations match the foreign keys Up creates. WithMany with no name
                    // means Device and Scope carry no collection of the sweeps that point at them.
                    // If an OnDelete is added here, the matching onDelete must also appear in a
                    // migration's AddForeignKey so that database and model stay in step.
                    b.HasOne("Renbevia.Data.Device", "OutputDevice")
                        .WithMany()
                        .HasForeignKey("OutputDeviceEntityId");

                    b.HasOne("Renbevia.Data.Scope", "OutputScope")
                        .WithMany()
                        .HasForeignKey("OutputScopeEntityId");

                    b.Navigation("OutputDevice");

                    b.Navigation("OutputScope");
                });

            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    // Definition has no inverse collection and no cascade, so many subcircuit
                    // devices may share one definition circuit.
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionEntityId");

                    b.Navigation("Definition");
                });

            // This last pass registers the collection ends of the relations set up above. Each
            // string here must match a collection named in an earlier WithMany call.
            modelBuilder.Entity("Renbevia.Data.Analysis.TransientAnalysisJob", b =>
                {
                    b.Navigation("Signals");
                });

            // Of a circuit's three collections, Connectors and Variables cascade with it and
            // Devices does not.
            modelBuilder.Entity("Renbevia.Data.Circuit", b =>
                {
                    b.Navigation("Connectors");

                    b.Navigation("Devices");

                    b.Navigation("Variables");
                });

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    b.Navigation("Segments");
                });

            // Device lists seven collection navigations. Scopes is the only one of them without
            // cascade delete.
            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    b.Navigation("NamedDoubleArrayParameters");

                    b.Navigation("NamedDoubleMatrixParameters");

                    b.Navigation("NamedDoubleParameters");

                    b.Navigation("NamedIntParameters");

                    b.Navigation("NamedStringParameters");

                    b.Navigation("NamedThermalDataCollection");

                    b.Navigation("Scopes");
                });

            // Devices and Libraries are the two children of a library. Neither relation cascades.
            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Navigation("Devices");

                    b.Navigation("Libraries");
                });

            // Each of these three collections is filled from a separate foreign key column on
            // EI_VT or IV_T. All three cascade when the thermal data set is deleted.
            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalData", b =>
                {
                    b.Navigation("ConductionLosses");

                    b.Navigation("TurnOffLosses");

                    b.Navigation("TurnOnLosses");
                });
#pragma warning restore 612, 618
        }
    }
}
