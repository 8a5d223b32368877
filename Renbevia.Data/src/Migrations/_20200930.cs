/*
 * Extends the stored schema by three nullable columns and records the full entity model that
 * results. Up adds Ratio21 and Ratio31 to the Devices table and Name to the Circuits table. Down
 * drops the same three columns, so running Up then Down returns both tables to the shape they had
 * before. BuildTargetModel issues no SQL. It rebuilds, through string-named entity types, the
 * model as it stands after Up: first each type's properties, keys, indexes and discriminators,
 * then, in a second pass, the relationships between them. Most entity types are subtypes of Device
 * stored in one Devices table and told apart by a Discriminator column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System;

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// Binds this migration to ProjectDBContext; the migrations tooling picks up a migration for
    /// the context named in this attribute.
    /// </summary>
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20200930202608_2020.09.30")]
    public class _20200930 : Migration
    {
        /// <summary>
        /// Each added column is nullable, so rows already present in either table need no value
        /// when the column appears.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Devices holds every Device subtype in one table. Only IdealTransformer3Winding
            // declares Ratio21 in the target model below, so rows of every other subtype leave
            // this column NULL.
            migrationBuilder.AddColumn<double>(
                name: "Ratio21",
                table: "Devices",
                nullable: true);

            // Second ratio column of IdealTransformer3Winding; like Ratio21, it starts as NULL on
            // each row already in the table.
            migrationBuilder.AddColumn<double>(
                name: "Ratio31",
                table: "Devices",
                nullable: true);

            // Circuit names are optional strings; circuits saved before this migration read back
            // with a NULL Name.
            migrationBuilder.AddColumn<string>(
                name: "Name",
                table: "Circuits",
                nullable: true);
        }

        /// <summary>
        /// Drops exactly the three columns Up created, and the values stored in them are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drops mirror the adds one for one, so these names must stay identical to those
            // in Up.
            migrationBuilder.DropColumn(
                name: "Ratio21",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "Ratio31",
                table: "Devices");

            migrationBuilder.DropColumn(
                name: "Name",
                table: "Circuits");
        }

        /// <summary>
        /// For each property this gives the column type recorded for it, so Guids and DateTimes
        /// live in TEXT columns, bools in INTEGER, doubles in REAL and byte arrays in BLOB.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            // PropertyAccessMode.Property makes EF read and write mapped values through property
            // accessors by default rather than through backing fields, so setter logic runs when
            // entities are materialized.
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3")
                .HasAnnotation("PropertyAccessMode", Microsoft.EntityFrameworkCore.PropertyAccessMode.Property);

            // Circuit holds only a key and the Name column this migration adds. Its connectors and
            // devices, and the subcircuits defined by it, are linked through relationships
            // declared in the second pass.
            modelBuilder.Entity("Renbevia.Data.Circuit", b =>
                {
                    // ValueGeneratedOnAdd on a Guid key lets EF assign a new Guid when a Circuit
                    // is added with an empty Id, so callers need not set it.
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Circuits");
                });

            // Connector stores a name, a prefix and the owning circuit's key. Its geometry lives
            // in ConnectorSegment rows that point back to it.
            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    // Unlike Circuit's key, this Id has no ValueGeneratedOnAdd, so code must
                    // assign a distinct Guid before saving. The same holds for the keys of
                    // ConnectorSegment, Device and Scope.
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    // Nullable foreign key, so a connector can be saved without a circuit. EF
                    // indexes foreign key columns by convention, which is where the HasIndex below
                    // comes from.
                    b.Property<Guid?>("CircuitId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CircuitId");

                    b.ToTable("Connectors");
                });

            // Each segment row stores a start and an end point as four integer coordinates and
            // refers to its connector through ConnectorId. A connector made of N segments is N
            // rows sharing that key.
            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("ConnectorId")
                        .HasColumnType("TEXT");

                    b.Property<int>("EndX")
                        .HasColumnType("INTEGER");

                    b.Property<int>("EndY")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StartX")
                        .HasColumnType("INTEGER");

                    b.Property<int>("StartY")
                        .HasColumnType("INTEGER");

                    b.HasKey("Id");

                    b.HasIndex("ConnectorId");

                    b.ToTable("ConnectorSegments");
                });

            // Design pairs a circuit link with a name and a prefix. Through an owned type
            // configured in the second pass, it also carries transient analysis settings in the
            // same Designs row.
            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("CircuitId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("CircuitId");

                    b.ToTable("Designs");
                });

            // Root of the Devices table hierarchy. Each subtype below adds its own columns to this
            // same table, so the table's columns are the union of all subtypes' properties plus
            // these shared ones: placement (UnrotatedLeft, UnrotatedTop, RotationAngle, the two
            // flip flags), naming, and links to a circuit and a library.
            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    // The key is named InstanceID, not Id. Foreign keys that point at a device, in
                    // Scopes and in TestBenches, are named DeviceInstanceID, pairing the type name
                    // with this key name.
                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("CircuitId")
                        .HasColumnType("TEXT");

                    // Required: EF writes the subtype's discriminator value here on insert and
                    // uses it to choose the CLR type when reading a row back. A row holding a
                    // value that no type registers cannot be materialized.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HorizontallyFlipped")
                        .HasColumnType("INTEGER");

                    // Optional link to the Library whose Devices collection holds this device.
                    // Device has no navigation to its library, as the null navigation name in the
                    // second pass shows.
                    b.Property<Guid?>("LibraryId")
                        .HasColumnType("TEXT");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.Property<int>("RotationAngle")
                        .HasColumnType("INTEGER");

                    b.Property<int>("UnrotatedLeft")
                        .HasColumnType("INTEGER");

                    b.Property<int>("UnrotatedTop")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("VerticallyFlipped")
                        .HasColumnType("INTEGER");

                    b.HasKey("InstanceID");

                    b.HasIndex("CircuitId");

                    b.HasIndex("LibraryId");

                    b.ToTable("Devices");

                    // Rows whose Discriminator is "Device" materialize as the base type itself.
                    // Each subtype below registers its own value with HasDiscriminator().HasValue,
                    // which reuses this column.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

            // Library forms a tree: a row may point at a parent through LibraryId, and the parent
            // lists its children in Libraries. Devices also point at a library, so one library
            // node can group both devices and sub-libraries.
            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // Self-referencing nullable key; a library with NULL here has no parent.
                    b.Property<Guid?>("LibraryId")
                        .HasColumnType("TEXT");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("LibraryId");

                    b.ToTable("Libraries");
                });

            // Signal is a named result series belonging to a TransientAnalysisJob. DataPoints is
            // an opaque byte array with no converter in this model, so the database cannot query
            // individual points.
            modelBuilder.Entity("Renbevia.Data.Result.Signal", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // ScopeId is a plain string with no relationship configured to the Scopes
                    // table, whose key is a Guid.
                    b.Property<string>("ScopeId")
                        .HasColumnType("TEXT");

                    // Nullable foreign key to the Results table. The navigation on this side is
                    // named TransientAnalysisResults, matching the column rather than the target
                    // type's name.
                    b.Property<Guid?>("TransientAnalysisResultsId")
                        .HasColumnType("TEXT");

                    b.Property<string>("XName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("TransientAnalysisResultsId");

                    b.ToTable("Signals");
                });

            // This type maps to a table named Results, not to one named after the type. Its
            // signals live in their own table and point back to it.
            modelBuilder.Entity("Renbevia.Data.Result.TransientAnalysisJob", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    // DateTime values are stored as TEXT, and the provider converts them when
                    // writing and reading.
                    b.Property<DateTime>("EndTime")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsTemporary")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartTime")
                        .HasColumnType("TEXT");

                    // Like Signal.DataPoints, TimePoints is a raw byte array with no converter
                    // attached in this model.
                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            // Scope rows hang off a device through DeviceInstanceID. Each one records a pin index,
            // an integer Type, a name and an enabled flag.
            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    // Key spelled ID with no ValueGeneratedOnAdd, so the caller supplies the Guid.
                    b.Property<Guid>("ID")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("DeviceInstanceID")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Enabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<int>("Pin_index")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    b.HasIndex("DeviceInstanceID");

                    b.ToTable("Scopes");
                });

            // Root of a second table-per-hierarchy mapping. ParameterSweep, in the second half of
            // this list, adds its columns to TestBenches and is told apart by this table's own
            // Discriminator column.
            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("DesignId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Prefix")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("DesignId");

                    b.ToTable("TestBenches");

                    b.HasDiscriminator<string>("Discriminator").HasValue("TestBench");
                });

            // From here on, each subtype entry names Device as its base, adds the properties it
            // alone declares and sets its discriminator value. None has a key or table of its own,
            // since HasBaseType places its rows in Devices.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.FirstOrderTransferFunction", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("K")
                        .HasColumnType("REAL");

                    b.Property<double>("Tau")
                        .HasColumnType("REAL");

                    // HasDiscriminator() without a type refers to the Discriminator column set up
                    // on Device. The value given is the string stored for this subtype.
                    b.HasDiscriminator().HasValue("FirstOrderTransferFunction");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.GenericTransferFunction", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // Den and Num are byte arrays, so variable-length data fits in two columns.
                    // The model attaches no converter to them.
                    b.Property<byte[]>("Den")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("Num")
                        .HasColumnType("BLOB");

                    b.HasDiscriminator().HasValue("GenericTransferFunction");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.PID", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Kd")
                        .HasColumnType("REAL");

                    b.Property<double>("Ki")
                        .HasColumnType("REAL");

                    b.Property<double>("Kp")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("PID");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Discrete.Memory", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("InitialValue")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("Memory");
                });

            // Subtypes with no properties of their own, like this one, add no columns; their rows
            // differ from others only by discriminator value.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Discrete.ZeroCrossingDetector", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ZeroCrossingDetector");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.NotGate", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("NotGate");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.SRFlipFlop", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("SRFlipFlop");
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

                    b.Property<double>("Hysteresis")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ComparatorWithHysteresis");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Gain", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // Gain's Value keeps the plain column name Value. Constant, Capacitor,
                    // Inductor, Resistor and ConstantTorque also declare Value and are mapped to
                    // prefixed columns, so each keeps a separate column in the shared table.
                    b.Property<double>("Value")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("Gain");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Limiter", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("HighLimit")
                        .HasColumnType("REAL");

                    b.Property<double>("LowLimit")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("Limiter");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Product", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Product");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Math.Sum", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Sum");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.Constant", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // Gain already maps its Value to the column Value, so this one goes to
                    // Constant_Value. A Constant row stores its number here and leaves Value NULL,
                    // and a Gain row does the reverse.
                    b.Property<double>("Value")
                        .HasColumnType("REAL")
                        .HasColumnName("Constant_Value");

                    b.HasDiscriminator().HasValue("Constant");
                });

            // SinusoidalWave keeps unprefixed Amplitude, Frequency, Offset and PhaseShift columns.
            // Later wave and source types that declare the same names map them to columns prefixed
            // with their own type name.
            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SinusoidalWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL");

                    b.Property<double>("Frequency")
                        .HasColumnType("REAL");

                    b.Property<double>("Offset")
                        .HasColumnType("REAL");

                    b.Property<double>("PhaseShift")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("SinusoidalWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SquareWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // SquareWave prefixes only Amplitude. Its Delay and Period keep plain names,
                    // and TriangularWave maps its own Delay and Period to prefixed columns.
                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL")
                        .HasColumnName("SquareWave_Amplitude");

                    b.Property<double>("Delay")
                        .HasColumnType("REAL");

                    b.Property<double>("OnTime")
                        .HasColumnType("REAL");

                    b.Property<double>("Period")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("SquareWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.SquareWave2", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL")
                        .HasColumnName("SquareWave2_Amplitude");

                    // DutyCycle is declared here without a prefix, while TriangularWave2 maps its
                    // own DutyCycle to TriangularWave2_DutyCycle.
                    b.Property<double>("DutyCycle")
                        .HasColumnType("REAL");

                    b.Property<double>("Frequency")
                        .HasColumnType("REAL")
                        .HasColumnName("SquareWave2_Frequency");

                    b.Property<double>("Offset")
                        .HasColumnType("REAL")
                        .HasColumnName("SquareWave2_Offset");

                    b.Property<double>("PhaseShift")
                        .HasColumnType("REAL")
                        .HasColumnName("SquareWave2_PhaseShift");

                    b.HasDiscriminator().HasValue("SquareWave2");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.TriangularWave", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // Each of TriangularWave's four names is also declared by SinusoidalWave or
                    // SquareWave, and all four are prefixed here.
                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave_Amplitude");

                    b.Property<double>("Delay")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave_Delay");

                    b.Property<double>("Offset")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave_Offset");

                    b.Property<double>("Period")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave_Period");

                    b.HasDiscriminator().HasValue("TriangularWave");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Control.Sources.TriangularWave2", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave2_Amplitude");

                    b.Property<double>("DutyCycle")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave2_DutyCycle");

                    b.Property<double>("Frequency")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave2_Frequency");

                    b.Property<double>("Offset")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave2_Offset");

                    b.Property<double>("PhaseShift")
                        .HasColumnType("REAL")
                        .HasColumnName("TriangularWave2_PhaseShift");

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

            // PMSM's properties are doubles except NPP, an INTEGER column. None of these names
            // appears on another Device subtype, and none is prefixed.
            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Motors.PMSM", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("B")
                        .HasColumnType("REAL");

                    b.Property<double>("J")
                        .HasColumnType("REAL");

                    b.Property<double>("Ke")
                        .HasColumnType("REAL");

                    b.Property<double>("Ld")
                        .HasColumnType("REAL");

                    b.Property<double>("Lq")
                        .HasColumnType("REAL");

                    b.Property<int>("NPP")
                        .HasColumnType("INTEGER");

                    b.Property<double>("Rs")
                        .HasColumnType("REAL");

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

                    // CurrentProbe takes the plain Gain column. The voltage, differential-voltage
                    // and speed probes map theirs to VoltageProbe_Gain,
                    // DifferentialVoltageProbe_Gain and SpeedProbe_Gain.
                    b.Property<double>("Gain")
                        .HasColumnType("REAL");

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

                    b.Property<double>("Gain")
                        .HasColumnType("REAL")
                        .HasColumnName("DifferentialVoltageProbe_Gain");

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

                    b.Property<double>("Gain")
                        .HasColumnType("REAL")
                        .HasColumnName("VoltageProbe_Gain");

                    b.HasDiscriminator().HasValue("VoltageProbe");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Capacitor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Value")
                        .HasColumnType("REAL")
                        .HasColumnName("Capacitor_Value");

                    b.Property<double>("Vinit")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("Capacitor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Inductor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Iinit")
                        .HasColumnType("REAL");

                    b.Property<double>("Value")
                        .HasColumnType("REAL")
                        .HasColumnName("Inductor_Value");

                    b.HasDiscriminator().HasValue("Inductor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.RLC.Resistor", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Value")
                        .HasColumnType("REAL")
                        .HasColumnName("Resistor_Value");

                    b.HasDiscriminator().HasValue("Resistor");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.Diode", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Is")
                        .HasColumnType("REAL");

                    b.Property<double>("Vt")
                        .HasColumnType("REAL");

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

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ACVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // Amplitude and Frequency are prefixed, as SinusoidalWave already maps both
                    // plainly. Phase has no clash and keeps its own name.
                    b.Property<double>("Amplitude")
                        .HasColumnType("REAL")
                        .HasColumnName("ACVoltageSource_Amplitude");

                    b.Property<double>("Frequency")
                        .HasColumnType("REAL")
                        .HasColumnName("ACVoltageSource_Frequency");

                    b.Property<double>("Phase")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("ACVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.ControlledVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.DCCurrentSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Current")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("DCCurrentSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.DCVoltageSource", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Voltage")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("DCVoltageSource");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Sources.Ground", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("Ground");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Switches.ControlledSwitch", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("ControlledSwitch");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Switches.Switch", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<int>("State")
                        .HasColumnType("INTEGER");

                    // Switch keeps a plain T1 column. GenericLoad maps its T1 to GenericLoad_T1,
                    // so rows of the two types never write the same column.
                    b.Property<double>("T1")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("Switch");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.IdealTransformer", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Ratio")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("IdealTransformer");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Transformers.IdealTransformer3Winding", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    // These match the columns Up creates. On the CLR side they are non-nullable
                    // doubles, but as subtype members they live in nullable columns of Devices.
                    b.Property<double>("Ratio21")
                        .HasColumnType("REAL");

                    b.Property<double>("Ratio31")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("IdealTransformer3Winding");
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

                    b.Property<double>("Value")
                        .HasColumnType("REAL")
                        .HasColumnName("ConstantTorque_Value");

                    b.HasDiscriminator().HasValue("ConstantTorque");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Loads.GenericLoad", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("T0")
                        .HasColumnType("REAL");

                    // Switch already maps a T1 property to the plain T1 column, so this one goes
                    // to GenericLoad_T1. T0, T2 and T3 have no clash and keep plain names.
                    b.Property<double>("T1")
                        .HasColumnType("REAL")
                        .HasColumnName("GenericLoad_T1");

                    b.Property<double>("T2")
                        .HasColumnType("REAL");

                    b.Property<double>("T3")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("GenericLoad");
                });

            modelBuilder.Entity("Renbevia.Data.Model.RotationalMechanical.Probes.SpeedProbe", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Gain")
                        .HasColumnType("REAL")
                        .HasColumnName("SpeedProbe_Gain");

                    b.HasDiscriminator().HasValue("SpeedProbe");
                });

            // Subcircuit is a Device whose DefinitionId points at a Circuit. It thus carries two
            // circuit links: CircuitId inherited from Device and DefinitionId of its own.
            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("TEXT");

                    b.HasIndex("DefinitionId");

                    b.HasDiscriminator().HasValue("Subcircuit");
                });

            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    b.HasBaseType("Renbevia.Data.TestBench");

                    // ParameterSweep points at one device through this column. ParameterName,
                    // From, To and NumberOfPoints are stored beside it, and the model puts no
                    // constraint on their values.
                    b.Property<Guid?>("DeviceInstanceID")
                        .HasColumnType("TEXT");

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

                    b.HasIndex("DeviceInstanceID");

                    b.HasDiscriminator().HasValue("ParameterSweep");
                });

            // Second pass: relationships, declared once every entity type and key above exists. A
            // Circuit has many Connectors through CircuitId. The key is nullable, so the
            // relationship is optional, and with no delete behaviour set EF's default for optional
            // relationships applies: it clears the key on tracked dependents instead of deleting
            // them.
            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Connectors")
                        .HasForeignKey("CircuitId");
                });

            // Connector.Segments is the inverse of this reference, so loading a connector's
            // segments queries ConnectorSegments by ConnectorId.
            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.HasOne("Renbevia.Data.Connector", "Connector")
                        .WithMany("Segments")
                        .HasForeignKey("ConnectorId");
                });

            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    // WithMany() with no argument: a Design points at a Circuit, but Circuit
                    // exposes no collection of designs.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitId");

                    // TransientSolver is an owned type. It shares the Design's row and key, is
                    // loaded and saved together with its Design, and by EF's naming convention its
                    // columns take the navigation name as a prefix, e.g.
                    // TransientAnalysis_EndTime.
                    b.OwnsOne("Renbevia.Data.Analysis.TransientSolver", "TransientAnalysis", b1 =>
                        {
                            // DesignId is both the owned type's key and its foreign key to the
                            // owner, so each Design has at most one TransientSolver.
                            b1.Property<Guid>("DesignId")
                                .HasColumnType("TEXT");

                            // This EndTime is a double, unlike the DateTime EndTime of
                            // TransientAnalysisJob; they are unrelated columns in different
                            // tables.
                            b1.Property<double>("EndTime")
                                .HasColumnType("REAL");

                            b1.Property<bool>("FixedTimeStep")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Name")
                                .HasColumnType("TEXT");

                            b1.Property<double>("TimeStep")
                                .HasColumnType("REAL");

                            b1.HasKey("DesignId");

                            // Mapping the owned type to Designs is what keeps its values inside
                            // the owner's row rather than in a table of its own.
                            b1.ToTable("Designs");

                            b1.WithOwner("Design")
                                .HasForeignKey("DesignId");
                        });
                });

            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    // Circuit.Devices lists the devices whose CircuitId points at that circuit;
                    // Subcircuit inherits this link as well.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Devices")
                        .HasForeignKey("CircuitId");

                    // The null navigation name means Device has no property for its library. The
                    // link exists only as the LibraryId column and the Library.Devices collection.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    // Self-reference: a parent Library lists its children in Libraries, and a
                    // child knows its parent only through the LibraryId column.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Result.Signal", b =>
                {
                    // Job.Signals is the inverse of this reference, and TransientAnalysisResultsId
                    // is the only column linking a signal to its job.
                    b.HasOne("Renbevia.Data.Result.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsId");
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    // Scopes are reached from Device.Scopes; a Scope has no navigation back, only
                    // the DeviceInstanceID column.
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceInstanceID");
                });

            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    // Any TestBench row, a ParameterSweep included, refers to one Design, and
                    // Design has no collection of test benches.
                    b.HasOne("Renbevia.Data.Design", "Design")
                        .WithMany()
                        .HasForeignKey("DesignId");
                });

            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    // Definition is the navigation on Subcircuit. WithMany() with no argument
                    // means Circuit keeps no list of the subcircuits that use it.
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");
                });

            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    // ParameterSweep's Device navigation uses DeviceInstanceID in TestBenches.
                    // Scopes has a column of the same name in its own table, and the two are
                    // separate relationships to Device.
                    b.HasOne("Renbevia.Data.Device", "Device")
                        .WithMany()
                        .HasForeignKey("DeviceInstanceID");
                });
#pragma warning restore 612, 618
        }
    }
}
