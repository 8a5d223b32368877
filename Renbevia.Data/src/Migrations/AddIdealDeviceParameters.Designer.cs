using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Renbevia.Data;

namespace Renbevia.Data.Migrations
{
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20201020153513_2020.10.20")]
    public partial class AddIdealDeviceParameters : Migration
    {
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder
                .HasAnnotation("ProductVersion", "3.1.3")
                .HasAnnotation("PropertyAccessMode", PropertyAccessMode.Field);

            modelBuilder.Entity("Renbevia.Data.Circuit", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("Circuits");
                });

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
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
                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    b.Property<Guid?>("CircuitId")
                        .HasColumnType("TEXT");

                    b.Property<string>("Discriminator")
                        .IsRequired()
                        .HasColumnType("TEXT");

                    b.Property<bool>("HorizontallyFlipped")
                        .HasColumnType("INTEGER");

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

                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.Property<Guid>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("TEXT");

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

                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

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

                    b.Property<DateTime>("EndTime")
                        .HasColumnType("TEXT");

                    b.Property<bool>("IsTemporary")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<DateTime>("StartTime")
                        .HasColumnType("TEXT");

                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("Id");

                    b.ToTable("Results");
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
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

                    b.Property<double>("Rd")
                        .HasColumnType("REAL");

                    b.Property<double>("Vf")
                        .HasColumnType("REAL");

                    b.HasDiscriminator().HasValue("IdealDiode");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealIGBT", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Ron")
                        .HasColumnType("REAL");

                    b.Property<double>("Vf")
                        .HasColumnType("REAL")
                        .HasColumnName("IdealIGBT_Vf");

                    b.HasDiscriminator().HasValue("IdealIGBT");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealMOSFET", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<double>("Ron")
                        .HasColumnType("REAL")
                        .HasColumnName("IdealMOSFET_Ron");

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

                    b.Property<int>("State")
                        .HasColumnType("INTEGER");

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

                    b.Property<Guid?>("DefinitionId")
                        .HasColumnType("TEXT");

                    b.HasIndex("DefinitionId");

                    b.HasDiscriminator().HasValue("Subcircuit");
                });

            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    b.HasBaseType("Renbevia.Data.TestBench");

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

            modelBuilder.Entity("Renbevia.Data.Connector", b =>
                {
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
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitId");

                    b.OwnsOne("Renbevia.Data.Analysis.TransientSolver", "TransientAnalysis", b1 =>
                        {
                            b1.Property<Guid>("DesignId")
                                .HasColumnType("TEXT");

                            b1.Property<double>("EndTime")
                                .HasColumnType("REAL");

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

                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryId");
                });

            modelBuilder.Entity("Renbevia.Data.Result.Signal", b =>
                {
                    b.HasOne("Renbevia.Data.Result.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsId");
                });

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceInstanceID");
                });

            modelBuilder.Entity("Renbevia.Data.TestBench", b =>
                {
                    b.HasOne("Renbevia.Data.Design", "Design")
                        .WithMany()
                        .HasForeignKey("DesignId");
                });

            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionId");
                });

            modelBuilder.Entity("Renbevia.Data.ParameterSweep", b =>
                {
                    b.HasOne("Renbevia.Data.Device", "Device")
                        .WithMany()
                        .HasForeignKey("DeviceInstanceID");
                });
#pragma warning restore 612, 618
        }
    }
}
