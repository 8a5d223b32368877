using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Renbevia.Data.Model.Control.Continous;
using Renbevia.Data.Model.Control.Discrete;
using Renbevia.Data.Model.Control.Math;
using Renbevia.Data.Model.Control.Sources;
using Renbevia.Data.Model.Electrical.Motors;
using Renbevia.Data.Model.Electrical.Probes;
using Renbevia.Data.Model.Electrical.Semiconductors;
using Renbevia.Data.Model.Electrical.Sources;
using Renbevia.Data.Model.Electrical.Switches;
using Renbevia.Data.Model.Electrical.Transformers;
using Renbevia.Data.Model.Pins;
using Renbevia.Data.Model.RotationalMechanical.Loads;
using Renbevia.Data.Model.RotationalMechanical.Probes;

namespace Renbevia.Data.Migrations
{
    public partial class CircuitSchemaMigration: Migration
    {
        /// <summary>
        /// Describes the whole model as it stood when this migration was made. EF Core compares it
        /// with the next migration's snapshot to work out the next schema change, so editing it
        /// alters future migrations, not the database.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3")
                .HasAnnotation("PropertyAccessMode", PropertyAccessMode.Property);

            modelBuilder.Entity("Renbevia.Data.Circuit", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Circuits");
                });

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    // No ValueGeneratedOnAdd here, unlike Circuit, so the caller must assign the
                    // key before the connector is inserted.
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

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

            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    // Keys for segments are likewise supplied by the caller, not generated.
                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("ConnectorId")
                        .HasColumnType("TEXT");

                    // Segment end points are whole grid coordinates on the canvas.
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

            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    // The device key is named InstanceID, not Id. Foreign keys that point at a
                    // device, such as Scope.DeviceInstanceID and ParameterSweep.DeviceInstanceID,
                    // follow this name.
                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("CircuitId")
                        .HasColumnType("TEXT");

                    // Every device type shares the Devices table (table-per-hierarchy). This
                    // column holds the type name that EF uses to pick the class to create for a
                    // row. Existing rows keep their stored value, so renaming a HasValue string
                    // below leaves those rows matching no type.
                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HorizontallyFlipped")
                        .HasColumnType("INTEGER");

                    // This is a shadow foreign key with no navigation on Device. It places the
                    // device in a Library's Devices collection.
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

                    // The position is stored before rotation and flipping are applied.
                    // RotationAngle and the two flip flags are kept separately.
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

                    // Rows with this value load as the plain base class.
                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // A self-reference: libraries nest inside other libraries. A null value marks
                    // a top-level library.
                    b.Property<Guid?>("LibraryId")
                        .HasColumnType("TEXT");

                    b.Property<string>("LibraryItemName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("LibraryId");

                    b.ToTable("Libraries");
                });

            modelBuilder.Entity("Renbevia.Data.Result.Signal", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    // Sample values are packed into a single blob per signal. Reading them needs
                    // the same encoding the writer used.
                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // This is plain text with no foreign key declared, although Scope keys are
                    // Guids. The database does not check that it names an existing scope.
                    b.Property<string>("ScopeId")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("TransientAnalysisResultsId")
                        .HasColumnType("TEXT");

                    b.Property<string>("XName")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.HasIndex("TransientAnalysisResultsId");

                    b.ToTable("Signals");
                });

            modelBuilder.Entity("Renbevia.Data.Result.TransientAnalysisJob", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    // The SQLite provider stores DateTime values as TEXT. Comparisons in SQL
                    // therefore work on the stored string form.
                    b.Property<DateTime>("EndTime")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsTemporary")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartTime")
                        .HasColumnType("TEXT");

                    // The shared time axis for the run is one blob. Each Signal's DataPoints are
                    // presumably aligned to it, but that alignment is not enforced here.
                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("Id");

                    // The class is TransientAnalysisJob, but the table is named "Results". Raw SQL
                    // must use the table name.
                    b.ToTable("Results");
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    // The key is spelled "ID" here. Mapping is case-sensitive to these names.
                    b.Property<Guid>("ID")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("DeviceInstanceID")
                        .HasColumnType("TEXT");

                    b.Property<bool>("Enabled")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    // This is an index into the owning device's pins. It is not a foreign key, so
                    // nothing checks it against the pin count.
                    b.Property<int>("Pin_index")
                        .HasColumnType("INTEGER");

                    // Stored as an integer; the meaning of each value is defined by the model
                    // code.
                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.HasKey("ID");

                    b.HasIndex("DeviceInstanceID");

                    b.ToTable("Scopes");
                });

            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("DesignId")
                        .HasColumnType("TEXT");

                    // Test benches also use table-per-hierarchy, with ParameterSweep rows in this
                    // same table.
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
            #region intermediate models
        // Each derived device below adds its own columns to the Devices table. Rows of any other
        // type leave those columns null, so the columns are nullable in the database even when the
        // property is a non-nullable double.
        modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.FirstOrderTransferFunction", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                b.Property<double>("K")
                    .HasColumnType("REAL");

                b.Property<double>("Tau")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("FirstOrderTransferFunction");
            });

        modelBuilder.Entity("Renbevia.Data.Model.Control.Continous.GenericTransferFunction", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                // The coefficient arrays are stored as opaque blobs. Their byte layout is decided
                // by the model class, and the database cannot query individual coefficients.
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

        modelBuilder.Entity("Renbevia.Data.Model.Control.Logic.NotGate", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                b.HasDiscriminator().HasValue("NotGate");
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

                // This column is named Constant_Value so it stays separate from Gain's plain
                // "Value" column. The prefixed names below do the same for same-named properties
                // in sibling types. Changing one detaches the property from the data already
                // stored under the old name.
                b.Property<double>("Value")
                    .HasColumnType("REAL")
                    .HasColumnName("Constant_Value");

                b.HasDiscriminator().HasValue("Constant");
            });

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

                // The unprefixed "Amplitude" column belongs to SinusoidalWave. Each other wave and
                // source type keeps its amplitude in its own prefixed column.
                b.Property<double>("Amplitude")
                    .HasColumnType("REAL")
                    .HasColumnName("SquareWave_Amplitude");

                // This keeps the plain "Delay" column. TriangularWave uses TriangularWave_Delay.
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

        modelBuilder.Entity("Renbevia.Data.Model.Electrical.Branches.Capacitor", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                b.Property<double>("Value")
                    .HasColumnType("REAL")
                    .HasColumnName("Capacitor_Value");

                b.Property<double>("Vinit")
                    .HasColumnType("REAL");

                b.HasDiscriminator().HasValue("Capacitor");
            });

        modelBuilder.Entity("Renbevia.Data.Model.Electrical.Branches.Inductor", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                b.Property<double>("Iinit")
                    .HasColumnType("REAL");

                b.Property<double>("Value")
                    .HasColumnType("REAL")
                    .HasColumnName("Inductor_Value");

                b.HasDiscriminator().HasValue("Inductor");
            });

        modelBuilder.Entity("Renbevia.Data.Model.Electrical.Branches.Resistor", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                b.Property<double>("Value")
                    .HasColumnType("REAL")
                    .HasColumnName("Resistor_Value");

                b.HasDiscriminator().HasValue("Resistor");
            });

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

                // The only integer parameter among the motor values.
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

                // Stored as an integer; the mapping of numbers to states lives in the model class.
                b.Property<int>("State")
                    .HasColumnType("INTEGER");

                // This owns the unprefixed "T1" column. GenericLoad's T1 is stored in
                // GenericLoad_T1.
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

                // Prefixed because Switch already maps a T1 property to the "T1" column.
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

        modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
            {
                b.HasBaseType("Renbevia.Data.Device");

                // This is the circuit that this subcircuit instance expands to. It is indexed
                // because loading a subcircuit looks up its definition.
                b.Property<Guid?>("DefinitionId")
                    .HasColumnType("TEXT");

                b.HasIndex("DefinitionId");

                b.HasDiscriminator().HasValue("Subcircuit");
            });

        modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
            {
                b.HasBaseType("Renbevia.Data.TestBench");

                // This points at the swept device through its InstanceID. A null value leaves the
                // sweep without a target.
                b.Property<Guid?>("DeviceInstanceID")
                    .HasColumnType("TEXT");

                // The sweep range goes from From to To across NumberOfPoints values, all in one
                // column set on TestBenches. Whether the end points are included is decided by the
                // code that runs the sweep.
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
            #endregion intermediate models

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
                    // All relationships below use nullable foreign keys, so each one is optional.
                    // A child can exist without its parent. No OnDelete is set, so EF Core's
                    // default for optional relationships applies.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Connectors")
                        .HasForeignKey("CircuitId");
                });

            modelBuilder.Entity("Renbevia.Data.ConnectorSegment", b =>
                {
                    b.HasOne("Renbevia.Data.Connector", "Connector")
                        .WithMany("Segments")
                        .HasForeignKey("ConnectorId");
                });

            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    // A one-way link with no Designs collection on Circuit. Many designs may share
                    // a circuit.
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitId");

                    // The transient solver settings are owned by the design and are split into the
                    // same Designs table. This gives one row per design, and DesignId is both the
                    // owned type's key and the link back to its owner.
                    b.OwnsOne("Renbevia.Data.Analysis.TransientSolver", "TransientAnalysis", b1 =>
                        {
                            b1.Property<Guid>("DesignId")
                                .HasColumnType("TEXT");

                            // This end time is a double in simulation time. It is separate from
                            // the DateTime wall-clock fields on TransientAnalysisJob.
                            b1.Property<double>("EndTime")
                                .HasColumnType("REAL");

                            // When this is true, TimeStep is expected to be used as the fixed step
                            // size. Otherwise its use is up to the solver.
                            b1.Property<bool>("FixedTimeStep")
                                .HasColumnType("INTEGER");

                            b1.Property<string>("Name")
                                .HasColumnType("TEXT");

                            b1.Property<double>("TimeStep")
                                .HasColumnType("REAL");

                            b1.HasKey("DesignId");

                            b1.ToTable("Designs");

                            b1.WithOwner("Design")
                                .HasForeignKey("DesignId");
                        });
                });

            modelBuilder.Entity("Renbevia.Data.Device", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Devices")
                        .HasForeignKey("CircuitId");

                    // Passing null means Device has no navigation back to Library. Only
                    // Library.Devices exposes this link.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    // This defines the library tree. The database does not check for cycles.
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Result.Signal", b =>
                {
                    // The navigation is named TransientAnalysisResults, but it points at
                    // TransientAnalysisJob. The foreign key column takes its name from the
                    // navigation.
                    b.HasOne("Renbevia.Data.Result.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsId");
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    // Scopes hang off a device through a shadow foreign key. Device exposes the
                    // Scopes collection, and Scope has no navigation back.
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceInstanceID");
                });

            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    // Test benches reference a design one-way. A design can have many benches.
                    b.HasOne("Renbevia.Data.Design", "Design")
                        .WithMany()
                        .HasForeignKey("DesignId");
                });

            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    // Definition points at a Circuit, not at a Device. A subcircuit may therefore
                    // reuse any stored circuit, including one that other subcircuits reference.
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");
                });

            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    // This relationship has no inverse collection, so a device does not list the
                    // sweeps that target it.
                    b.HasOne("Renbevia.Data.Device", "Device")
                        .WithMany()
                        .HasForeignKey("DeviceInstanceID");
                });
        }
    }
}
