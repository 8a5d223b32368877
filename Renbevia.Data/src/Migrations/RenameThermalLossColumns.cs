/*
 * Moves the database between two schema states as an Entity Framework Core migration. Up renames
 * the thermal-loss foreign-key columns of EI_VT and IV_T, two TestBenches columns and three
 * indexes, and makes eleven foreign keys delete in cascade. Down restores the old names and
 * recreates those keys without a delete action. Both directions run in three phases that must keep
 * their order: drop the keys, rename columns and indexes, then add the keys back against the names
 * that now exist. BuildTargetModel describes, by entity name strings, the whole model as it stands
 * once Up has run.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Renbevia.Data;

#nullable disable

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// Binds the migration to ProjectDBContext, so the migration tools list it only for that
    /// context. The string in Migration is the id stored in the migrations history table once Up
    /// succeeds, and it is the key by which migrations are ordered. Changing it makes an already
    /// migrated database see this migration as pending again, and Up would then look for constraint
    /// names that no longer exist.
    /// </summary>
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20220615211316_2022.06.15")]
    public class RenameThermalLossColumns : Migration
    {
        /// <summary>
        /// Turns the old schema into the new one. Every DropForeignKey here has a matching
        /// AddForeignKey below on the same table and column (after renames), so the net change per
        /// key is its delete rule, which becomes Cascade, plus its name where the column was
        /// renamed. The drops come first because three constraint names contain column names being
        /// renamed, and the adds come last because they reference the new column names.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Connector to Circuit keeps its name and column; it is dropped only so it can be
            // recreated with Cascade. Afterwards deleting a circuit removes its connectors, and
            // through the next key their segments too.
            migrationBuilder.DropForeignKey(
                name: "FK_Connector_Circuit_CircuitEntityId",
                table: "Connector");

            // Second link in the cascade chain started by the Connector key: once recreated,
            // removing a connector removes every ConnectorSegment row whose ConnectorEntityId
            // holds that connector's EntityId.
            migrationBuilder.DropForeignKey(
                name: "FK_ConnectorSegment_Connector_ConnectorEntityId",
                table: "ConnectorSegment");

            // The constraint name ends in the column name ThermalDataEntityId, which is renamed to
            // TurnOffLosses below. It is dropped here and recreated later as
            // FK_EI_VT_ThermalData_TurnOffLosses rather than kept under a name that no longer
            // matches its column.
            migrationBuilder.DropForeignKey(
                name: "FK_EI_VT_ThermalData_ThermalDataEntityId",
                table: "EI_VT");

            // EI_VT holds two keys to ThermalData; the second column carries the suffix 1 to stay
            // distinct from the first. Its constraint is dropped for the same reason as the one
            // above, since ThermalDataEntityId1 becomes TurnOnLosses.
            migrationBuilder.DropForeignKey(
                name: "FK_EI_VT_ThermalData_ThermalDataEntityId1",
                table: "EI_VT");

            // Counterpart in IV_T, whose single ThermalData key column ThermalDataEntityId becomes
            // CondutionLosses; the constraint is rebuilt under the new column's name.
            migrationBuilder.DropForeignKey(
                name: "FK_IV_T_ThermalData_ThermalDataEntityId",
                table: "IV_T");

            // Start of the six keys from the named-parameter tables to Device. Their names and
            // columns stay the same. Like the Connector keys, they are dropped only to be
            // recreated with Cascade, so that deleting a device also deletes its parameter rows.
            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleArrayParameter_Device_DeviceEntityId",
                table: "NamedDoubleArrayParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleMatrixParameter_Device_DeviceEntityId",
                table: "NamedDoubleMatrixParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleParameter_Device_DeviceEntityId",
                table: "NamedDoubleParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedIntParameter_Device_DeviceEntityId",
                table: "NamedIntParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedStringParameter_Device_DeviceEntityId",
                table: "NamedStringParameter");

            // NamedThermalDataParameter carries two keys, one to Device and one to ThermalData.
            // Only the Device one is touched here; the thermalDataEntityId link keeps whatever
            // delete rule it already has.
            migrationBuilder.DropForeignKey(
                name: "FK_NamedThermalDataParameter_Device_DeviceEntityId",
                table: "NamedThermalDataParameter");

            // Renaming keeps the stored values; only the column label changes. The new names are
            // the ones the target model pins with HasColumnName on ACSweep's SaveAllSignals and
            // NumberOfPoints. Without these two renames, those ACSweep properties would point at
            // column names the table would not have.
            migrationBuilder.RenameColumn(
                name: "ParameterSweep_SaveAllSignals",
                table: "TestBenches",
                newName: "ACSweep_SaveAllSignals");

            // Same rename for the point count: a value of 50 in ParameterSweep_NumberOfPoints
            // reads back as 50 from ACSweep_NumberOfPoints after Up.
            migrationBuilder.RenameColumn(
                name: "ParameterSweep_NumberOfPoints",
                table: "TestBenches",
                newName: "ACSweep_NumberOfPoints");

            // Column rename only: a row with ThermalDataEntityId = 5 has CondutionLosses = 5
            // afterwards and still points at ThermalData row 5. The new spelling must match the
            // property name CondutionLosses in the target model exactly. The inverse collection on
            // ThermalData is spelled ConductionLosses, and both are used as written.
            migrationBuilder.RenameColumn(
                name: "ThermalDataEntityId",
                table: "IV_T",
                newName: "CondutionLosses");

            // The index is renamed to follow the IX_<table>_<column> pattern for the renamed
            // column, which is the name the target model's HasIndex on CondutionLosses implies. A
            // mismatch would surface as an extra index change in the next generated migration.
            migrationBuilder.RenameIndex(
                name: "IX_IV_T_ThermalDataEntityId",
                table: "IV_T",
                newName: "IX_IV_T_CondutionLosses");

            // The suffixed column becomes TurnOnLosses and the plain one becomes TurnOffLosses.
            // Example: a row with ThermalDataEntityId = 4 and ThermalDataEntityId1 = 9 ends up
            // with TurnOffLosses = 4 and TurnOnLosses = 9, and Down swaps them back the same way.
            // The two renames don't collide because neither new name equals an old one.
            migrationBuilder.RenameColumn(
                name: "ThermalDataEntityId1",
                table: "EI_VT",
                newName: "TurnOnLosses");

            migrationBuilder.RenameColumn(
                name: "ThermalDataEntityId",
                table: "EI_VT",
                newName: "TurnOffLosses");

            // Index renames follow their columns: the index on the former ThermalDataEntityId1
            // goes with TurnOnLosses, and the one on ThermalDataEntityId goes with TurnOffLosses.
            // Swapping these would leave each index named after the other column.
            migrationBuilder.RenameIndex(
                name: "IX_EI_VT_ThermalDataEntityId1",
                table: "EI_VT",
                newName: "IX_EI_VT_TurnOnLosses");

            migrationBuilder.RenameIndex(
                name: "IX_EI_VT_ThermalDataEntityId",
                table: "EI_VT",
                newName: "IX_EI_VT_TurnOffLosses");

            // Recreated with the same name and column as before; ReferentialAction.Cascade is the
            // only change. A Connector row whose CircuitEntityId is null refers to no circuit and
            // is unaffected by circuit deletes.
            migrationBuilder.AddForeignKey(
                name: "FK_Connector_Circuit_CircuitEntityId",
                table: "Connector",
                column: "CircuitEntityId",
                principalTable: "Circuit",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // Completes the chain: deleting circuit 3, which owns connector 10 with segments 20
            // and 21, removes all four rows through the cascade.
            migrationBuilder.AddForeignKey(
                name: "FK_ConnectorSegment_Connector_ConnectorEntityId",
                table: "ConnectorSegment",
                column: "ConnectorEntityId",
                principalTable: "Connector",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // New constraint name built from the renamed column. It must come after the
            // RenameColumn above, since TurnOffLosses does not exist before it. With Cascade,
            // deleting ThermalData row 4 deletes every EI_VT row whose TurnOffLosses is 4.
            migrationBuilder.AddForeignKey(
                name: "FK_EI_VT_ThermalData_TurnOffLosses",
                table: "EI_VT",
                column: "TurnOffLosses",
                principalTable: "ThermalData",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // Same for the turn-on column. An EI_VT row linked to two different ThermalData rows,
            // say 4 and 9, is deleted when either of them is deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_EI_VT_ThermalData_TurnOnLosses",
                table: "EI_VT",
                column: "TurnOnLosses",
                principalTable: "ThermalData",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // IV_T rows follow their ThermalData row on delete through CondutionLosses, mirroring
            // the two EI_VT keys.
            migrationBuilder.AddForeignKey(
                name: "FK_IV_T_ThermalData_CondutionLosses",
                table: "IV_T",
                column: "CondutionLosses",
                principalTable: "ThermalData",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // The six parameter keys return under their old names with Cascade added. Together
            // they mean that deleting device 12 removes all its named double, array, matrix, int,
            // string and thermal-data parameter rows. Scope rows of that device are not covered by
            // any of these keys.
            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleArrayParameter_Device_DeviceEntityId",
                table: "NamedDoubleArrayParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleMatrixParameter_Device_DeviceEntityId",
                table: "NamedDoubleMatrixParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleParameter_Device_DeviceEntityId",
                table: "NamedDoubleParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_NamedIntParameter_Device_DeviceEntityId",
                table: "NamedIntParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_NamedStringParameter_Device_DeviceEntityId",
                table: "NamedStringParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);

            // NamedThermalDataParameter rows go with their device, but the ThermalData rows they
            // point to are left in place, since only the Device key is recreated here.
            migrationBuilder.AddForeignKey(
                name: "FK_NamedThermalDataParameter_Device_DeviceEntityId",
                table: "NamedThermalDataParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId",
                onDelete: ReferentialAction.Cascade);
        }

        /// <summary>
        /// Restores the old schema in the same three phases as Up: drop the eleven keys by their
        /// current names, rename columns and indexes back, then recreate the keys under the old
        /// names. No onDelete is passed when re-adding, so each key gets the AddForeignKey default
        /// ReferentialAction.NoAction instead of Cascade.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Names here are the ones Up created. The three thermal constraints are dropped
            // further down by their new names, since the old ones no longer exist after Up.
            migrationBuilder.DropForeignKey(
                name: "FK_Connector_Circuit_CircuitEntityId",
                table: "Connector");

            migrationBuilder.DropForeignKey(
                name: "FK_ConnectorSegment_Connector_ConnectorEntityId",
                table: "ConnectorSegment");

            // Must run before the RenameColumn of TurnOffLosses below, because this constraint is
            // tied to that column and carries its name.
            migrationBuilder.DropForeignKey(
                name: "FK_EI_VT_ThermalData_TurnOffLosses",
                table: "EI_VT");

            migrationBuilder.DropForeignKey(
                name: "FK_EI_VT_ThermalData_TurnOnLosses",
                table: "EI_VT");

            // The IV_T key is dropped by the name Up gave it, before CondutionLosses is renamed
            // back.
            migrationBuilder.DropForeignKey(
                name: "FK_IV_T_ThermalData_CondutionLosses",
                table: "IV_T");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleArrayParameter_Device_DeviceEntityId",
                table: "NamedDoubleArrayParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleMatrixParameter_Device_DeviceEntityId",
                table: "NamedDoubleMatrixParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedDoubleParameter_Device_DeviceEntityId",
                table: "NamedDoubleParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedIntParameter_Device_DeviceEntityId",
                table: "NamedIntParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedStringParameter_Device_DeviceEntityId",
                table: "NamedStringParameter");

            migrationBuilder.DropForeignKey(
                name: "FK_NamedThermalDataParameter_Device_DeviceEntityId",
                table: "NamedThermalDataParameter");

            // Inverse of the Up renames: the ACSweep_ columns go back to the ParameterSweep_
            // prefix with their values kept, so a stored 50 in ACSweep_NumberOfPoints is 50 in
            // ParameterSweep_NumberOfPoints again.
            migrationBuilder.RenameColumn(
                name: "ACSweep_SaveAllSignals",
                table: "TestBenches",
                newName: "ParameterSweep_SaveAllSignals");

            migrationBuilder.RenameColumn(
                name: "ACSweep_NumberOfPoints",
                table: "TestBenches",
                newName: "ParameterSweep_NumberOfPoints");

            // CondutionLosses returns to ThermalDataEntityId before its foreign key is re-added
            // below, since that key names the old column.
            migrationBuilder.RenameColumn(
                name: "CondutionLosses",
                table: "IV_T",
                newName: "ThermalDataEntityId");

            migrationBuilder.RenameIndex(
                name: "IX_IV_T_CondutionLosses",
                table: "IV_T",
                newName: "IX_IV_T_ThermalDataEntityId");

            // TurnOnLosses goes back to the suffixed name and TurnOffLosses to the plain one,
            // exactly reversing Up. Reversing the pairing would silently swap the turn-on and
            // turn-off references in every EI_VT row.
            migrationBuilder.RenameColumn(
                name: "TurnOnLosses",
                table: "EI_VT",
                newName: "ThermalDataEntityId1");

            migrationBuilder.RenameColumn(
                name: "TurnOffLosses",
                table: "EI_VT",
                newName: "ThermalDataEntityId");

            // Indexes follow the columns back in the same pairing as Up, each to the IX_EI_VT_
            // name of its restored column.
            migrationBuilder.RenameIndex(
                name: "IX_EI_VT_TurnOnLosses",
                table: "EI_VT",
                newName: "IX_EI_VT_ThermalDataEntityId1");

            migrationBuilder.RenameIndex(
                name: "IX_EI_VT_TurnOffLosses",
                table: "EI_VT",
                newName: "IX_EI_VT_ThermalDataEntityId");

            // Without onDelete the key uses ReferentialAction.NoAction. After Down, deleting a
            // circuit that still has connectors is rejected by the database instead of removing
            // them, so the connectors must be deleted or detached first.
            migrationBuilder.AddForeignKey(
                name: "FK_Connector_Circuit_CircuitEntityId",
                table: "Connector",
                column: "CircuitEntityId",
                principalTable: "Circuit",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_ConnectorSegment_Connector_ConnectorEntityId",
                table: "ConnectorSegment",
                column: "ConnectorEntityId",
                principalTable: "Connector",
                principalColumn: "EntityId");

            // Constraint name and column return to the ThermalDataEntityId forms; this runs after
            // the RenameColumn above so the column exists. With NoAction, deleting a ThermalData
            // row still referenced by an EI_VT row is rejected.
            migrationBuilder.AddForeignKey(
                name: "FK_EI_VT_ThermalData_ThermalDataEntityId",
                table: "EI_VT",
                column: "ThermalDataEntityId",
                principalTable: "ThermalData",
                principalColumn: "EntityId");

            // The suffixed column gets its own constraint with the 1 suffix, keeping the two keys
            // to the same ThermalData table distinct by name.
            migrationBuilder.AddForeignKey(
                name: "FK_EI_VT_ThermalData_ThermalDataEntityId1",
                table: "EI_VT",
                column: "ThermalDataEntityId1",
                principalTable: "ThermalData",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_IV_T_ThermalData_ThermalDataEntityId",
                table: "IV_T",
                column: "ThermalDataEntityId",
                principalTable: "ThermalData",
                principalColumn: "EntityId");

            // The six device-parameter keys return without Cascade. Deleting a device that still
            // has parameter rows is then rejected until those rows are removed.
            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleArrayParameter_Device_DeviceEntityId",
                table: "NamedDoubleArrayParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleMatrixParameter_Device_DeviceEntityId",
                table: "NamedDoubleMatrixParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_NamedDoubleParameter_Device_DeviceEntityId",
                table: "NamedDoubleParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_NamedIntParameter_Device_DeviceEntityId",
                table: "NamedIntParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_NamedStringParameter_Device_DeviceEntityId",
                table: "NamedStringParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");

            migrationBuilder.AddForeignKey(
                name: "FK_NamedThermalDataParameter_Device_DeviceEntityId",
                table: "NamedThermalDataParameter",
                column: "DeviceEntityId",
                principalTable: "Device",
                principalColumn: "EntityId");
        }

        /// <summary>
        /// Describes the model after Up, which EF Core exposes as this migration's target model.
        /// Entities are referenced by full type-name strings and properties by name with explicit
        /// store types, so it stays readable even if those classes later change. Editing it changes
        /// what EF Core believes the schema to be, not the database itself.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // Records the EF Core version that produced this model. It is metadata and does not
            // alter the schema.
            modelBuilder
                .HasAnnotation("ProductVersion", "6.0.5");

            // Property blocks come first for every entity, and relationships follow in later
            // Entity calls for the same names; EF Core merges repeated Entity calls by name.
            // Signal rows belong to a TransientAnalysisJob through the nullable, indexed
            // TransientAnalysisResultsEntityId.
            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    // Every root entity here has the same key shape: a long EntityId generated by
                    // the database on insert and stored as INTEGER. Guid identifiers, where an
                    // entity has one, are ordinary non-key columns.
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    // Guids and strings are stored as TEXT, bools and ints as INTEGER, doubles as
                    // REAL and byte arrays as BLOB throughout this model.
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // ScopeId is a plain string column with no foreign key; nothing in this model
                    // links it to the Scope table.
                    b.Property<string>("ScopeId")
                        .HasColumnType("TEXT");

                    b.Property<long?>("TransientAnalysisResultsEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("XName")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("TransientAnalysisResultsEntityId");

                    b.ToTable("Signal");
                });

            // TransientAnalysisJob maps to the table Results, not to a table named after the type.
            // Its Signals collection is defined by the Signal relationship further down.
            modelBuilder.Entity("Renbevia.Data.Analysis.TransientAnalysisJob", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    // DateTime values are stored as TEXT, like the Guids.
                    b.Property<DateTime>("EndTime")
                        .HasColumnType("TEXT");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsTemporary")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartTime")
                        .HasColumnType("TEXT");

                    // TimePoints is kept as one BLOB per job rather than as rows, as are each
                    // signal's DataPoints.
                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.ToTable("Results");
                });

            // Circuit is the principal for Connector, Device, Variable and Design rows and,
            // through DefinitionEntityId, for Subcircuit devices.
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

            // Connector.CircuitEntityId is nullable and indexed, so a connector may exist without
            // a circuit.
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

            // A segment stores its start and end points as four int columns; its connector link is
            // nullable and indexed.
            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("ConnectorEntityId")
                        .HasColumnType("INTEGER");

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

            // Design maps to the Designs table. Its transient-analysis settings are not columns
            // here but an owned row in TransientAnalysisSetting, configured with the relationships
            // below.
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

            // All device kinds share this one Device table (table-per-hierarchy). The required
            // Discriminator column says which subtype a row is, and subtype-only properties such
            // as Switch.State become extra columns in this table.
            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CircuitEntityId")
                        .HasColumnType("INTEGER");

                    // IsRequired makes this column non-null. EF Core writes the subtype's HasValue
                    // string into it on insert and uses it to pick the class when reading.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HorizontallyFlipped")
                        .HasColumnType("INTEGER");

                    // Named InstanceID, unlike the Id used on other entities; the name is used as
                    // written.
                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    // A device can belong to a circuit, to a library, or to neither, since both
                    // keys are nullable.
                    b.Property<long?>("LibraryEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    // RotationAngle and the unrotated left and top coordinates are ints, stored
                    // alongside the two flip flags that describe placement.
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

                    // Rows of the base Device type itself carry the discriminator value Device.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

            // Libraries nest: LibraryEntityId points to a parent Library row, forming a tree, and
            // a null value marks a top-level library.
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

            // The named-parameter entities share one shape: an optional owning device, a Name, and
            // a UserValue stored as TEXT.
            modelBuilder.Entity("Renbevia.Data.NamedDoubleArrayParameter", b =>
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

            // Even the int parameter keeps UserValue as TEXT, so any parsing to a number happens
            // outside this schema.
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

            // Scope uses ID, in capitals, as its Guid column, and Pin_index as written. Type is an
            // int column whose meaning lies outside this model.
            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("Enabled")
                        .HasColumnType("INTEGER");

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

            // TestBench is the root of a second table-per-hierarchy: ACSweep and ParameterSweep
            // rows share TestBenches with it and are told apart by Discriminator.
            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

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

            // EI_VT has two nullable keys to ThermalData, TurnOffLosses and TurnOnLosses, each
            // with its own index; the schema allows either or both to be null.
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

            modelBuilder.Entity("Renbevia.Data.Thermal.IV_T", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    // The key column name CondutionLosses matches the property name. The
                    // relationship below maps it to ThermalData's ConductionLosses collection.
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

            // Links a device to a ThermalData row under a ParameterName. The navigation to that
            // data is called thermalData, in lower case, and is used as written.
            modelBuilder.Entity("Renbevia.Data.Thermal.NamedThermalDataParameter", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("DeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ParameterName")
                        .HasColumnType("TEXT");

                    b.Property<long?>("thermalDataEntityId")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.HasIndex("DeviceEntityId");

                    b.HasIndex("thermalDataEntityId");

                    b.ToTable("NamedThermalDataParameter");
                });

            // ThermalData holds only a name here; its loss tables hang off it through the three
            // collections wired at the end of this method.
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

            // Variables belong to a circuit through the nullable, indexed CircuitEntityId.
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

            // ACSweep adds its columns to TestBenches. NumberOfPoints and SaveAllSignals exist on
            // ParameterSweep too. ACSweep's are pinned by HasColumnName to the prefixed names Up
            // creates, while ParameterSweep's carry no HasColumnName in this model.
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

                    // HasColumnName decouples property and column: ACSweep.NumberOfPoints reads
                    // ACSweep_NumberOfPoints. The rename in Up and this mapping must agree, or
                    // ACSweep rows cannot be loaded.
                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_NumberOfPoints");

                    b.Property<bool>("SaveAllSignals")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_SaveAllSignals");

                    b.Property<int>("SweepType")
                        .HasColumnType("INTEGER");

                    // HasDiscriminator() without a name reuses the Discriminator column set on
                    // TestBench.
                    b.HasDiscriminator().HasValue("ACSweep");
                });

            // From here each Device subtype declares only its base type and discriminator value,
            // so such rows use just the base columns. Renaming one of these strings changes which
            // stored rows map to that class.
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

            // Switch is one of two Device subtypes here with its own property. State becomes an
            // extra column in Device, left without a value on rows of other subtypes.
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

            modelBuilder.Entity("Renbevia.Data.Model.Frenetic.FreneticInductor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("FreneticInductor");
                });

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

            // ParameterSweep stores From and To as REAL and ParameterName as TEXT. Its
            // NumberOfPoints and SaveAllSignals have no HasColumnName, so they map to columns
            // named after the properties, separate from ACSweep's prefixed ones.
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

            // A Subcircuit is a Device with a second link to Circuit: DefinitionEntityId, indexed,
            // alongside the CircuitEntityId it inherits.
            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<long?>("DefinitionEntityId")
                        .HasColumnType("INTEGER");

                    b.HasIndex("DefinitionEntityId");

                    b.HasDiscriminator().HasValue("Subcircuit");
                });

            // Relationship section: each HasOne names the principal and, where present, the
            // reference navigation, and WithMany names the inverse collection or is empty when the
            // principal has none. Where OnDelete is absent, the optional relationship takes EF
            // Core's default ClientSetNull, which nulls the key on tracked dependents instead of
            // deleting them.
            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    b.HasOne("Renbevia.Data.Analysis.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsEntityId");

                    b.Navigation("TransientAnalysisResults");
                });

            // Matches the Cascade key created in Up, so EF Core also deletes tracked connectors
            // when their circuit is deleted.
            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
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

            // Design points to its circuit with no collection on Circuit. In this model, deleting
            // a circuit leaves its designs in place and nulls the key on tracked ones.
            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitEntityId");

                    // TransientSolver is owned by Design and stored in its own table with its own
                    // EntityId. As an owned type, it is loaded and saved together with its design.
                    b.OwnsOne("Renbevia.Data.Analysis.TransientSolver", "TransientAnalysis", b1 =>
                        {
                            b1.Property<long>("EntityId")
                                .ValueGeneratedOnAdd()
                                .HasColumnType("INTEGER");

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

                            // The unique index on DesignEntityId allows at most one settings row
                            // per design, matching OwnsOne; a second row for design 8 would
                            // violate it.
                            b1.HasIndex("DesignEntityId")
                                .IsUnique();

                            // The null schema argument keeps the table in the default schema.
                            b1.ToTable("TransientAnalysisSetting", (string)null);

                            // DesignEntityId is a non-nullable long, so every settings row must
                            // have an owning design.
                            b1.WithOwner("Design")
                                .HasForeignKey("DesignEntityId");

                            b1.Navigation("Design");
                        });

                    b.Navigation("Circuit");

                    b.Navigation("TransientAnalysis");
                });

            // Device has a Circuit navigation, but its Library link has no reference navigation
            // (null), only the Library.Devices collection.
            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Devices")
                        .HasForeignKey("CircuitEntityId");

                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryEntityId");

                    b.Navigation("Circuit");
                });

            // Self-reference: child libraries appear in the parent's Libraries collection through
            // LibraryEntityId; no parent navigation exists on the child.
            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryEntityId");
                });

            // Cascade here, in the next four parameter blocks and on NamedThermalDataParameter's
            // Device link matches the six keys Up recreates. Deleting a device then removes its
            // parameter rows both in the database and among tracked entities.
            modelBuilder.Entity("Renbevia.Data.NamedDoubleArrayParameter", b =>
                {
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

            // Scope has no OnDelete, so unlike the parameter tables it keeps the default: deleting
            // a tracked device nulls DeviceEntityId on its tracked scopes rather than deleting
            // them.
            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceEntityId");
                });

            // TestBench refers to a design and to a device, both optional and neither with an
            // inverse collection.
            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.HasOne("Renbevia.Data.Design", "Design")
                        .WithMany()
                        .HasForeignKey("DesignEntityId");

                    b.HasOne("Renbevia.Data.Device", "Device")
                        .WithMany()
                        .HasForeignKey("DeviceEntityId");

                    b.Navigation("Design");

                    b.Navigation("Device");
                });

            // Two relationships to the same principal are kept apart by their collection names
            // TurnOffLosses and TurnOnLosses, each matching its own key column. Both cascade, as
            // set up in Up.
            modelBuilder.Entity("Renbevia.Data.Thermal.EI_VT", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("TurnOffLosses")
                        .HasForeignKey("TurnOffLosses")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("TurnOnLosses")
                        .HasForeignKey("TurnOnLosses")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // The key column is CondutionLosses and the collection is ConductionLosses. Both
            // strings are matched exactly against the property and navigation names, so neither
            // can be changed on its own.
            modelBuilder.Entity("Renbevia.Data.Thermal.IV_T", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("ConductionLosses")
                        .HasForeignKey("CondutionLosses")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Only the Device side cascades. The thermalData link below has no OnDelete, so
            // deleting a ThermalData row nulls the key on tracked parameters instead of removing
            // them.
            modelBuilder.Entity("Renbevia.Data.Thermal.NamedThermalDataParameter", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("NamedThermalDataCollection")
                        .HasForeignKey("DeviceEntityId")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Renbevia.Data.Thermal.ThermalData", "thermalData")
                        .WithMany()
                        .HasForeignKey("thermalDataEntityId");

                    b.Navigation("thermalData");
                });

            // Variables cascade with their circuit in this model; this migration itself does not
            // touch the Variable key.
            modelBuilder.Entity("Renbevia.Data.Variable", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", null)
                        .WithMany("Variables")
                        .HasForeignKey("CircuitEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            // Definition has no inverse collection on Circuit, so a circuit does not list the
            // subcircuits built from it.
            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionEntityId");

                    b.Navigation("Definition");
                });

            // The last Entity calls only list navigations already defined above, registering the
            // collection side of each relationship.
            modelBuilder.Entity("Renbevia.Data.Analysis.TransientAnalysisJob", b =>
                {
                    b.Navigation("Signals");
                });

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

            // These are all seven Device collections: the six parameter ones cascade, and Scopes
            // does not.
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

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Navigation("Devices");

                    b.Navigation("Libraries");
                });

            // ThermalData's three loss collections, one per foreign-key column in EI_VT and IV_T.
            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalData", b =>
                {
                    b.Navigation("ConductionLosses");

                    b.Navigation("TurnOffLosses");

                    b.Navigation("TurnOnLosses");
                });
        }
    }
}
