using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Renbevia.Data.Thermal;

#nullable disable

namespace Renbevia.Data.Migrations
{
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20221014152551_2022.10.14")]
    partial class AddThermalDataColumnsAndTables
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.10");

            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("DataPoints")
                        .HasColumnType("BLOB");

                    b.Property<Guid>("Id")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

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

            modelBuilder.Entity("Renbevia.Data.Analysis.TransientAnalysisJob", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Annotation")
                        .HasColumnType("TEXT");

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

                    b.Property<byte[]>("TimePoints")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.ToTable("Results");
                });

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

                    b.Property<Guid>("InstanceID")
                        .HasColumnType("TEXT");

                    b.Property<long?>("LibraryEntityId")
                        .HasColumnType("INTEGER");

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

                    b.HasKey("EntityId");

                    b.HasIndex("CircuitEntityId");

                    b.HasIndex("LibraryEntityId");

                    b.ToTable("Device");

                    b.HasDiscriminator<string>("Discriminator").HasValue("Device");
                });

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

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom1DTable", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Data")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<long?>("ThermalDataEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Xaxis")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.HasIndex("ThermalDataEntityId");

                    b.ToTable("Custom1DTable");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom2DTable", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Data")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<long?>("ThermalDataEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Xaxis")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("Yaxis")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.HasIndex("ThermalDataEntityId");

                    b.ToTable("Custom2DTable");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom3DTable", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Data")
                        .HasColumnType("BLOB");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<long?>("ThermalDataEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("Xaxis")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("Yaxis")
                        .HasColumnType("BLOB");

                    b.Property<byte[]>("Zaxis")
                        .HasColumnType("BLOB");

                    b.HasKey("EntityId");

                    b.HasIndex("ThermalDataEntityId");

                    b.ToTable("Custom3DTable");
                });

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

            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalData", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<string>("Comment")
                        .HasColumnType("TEXT");

                    b.Property<string>("ConductionLossComputationFormula")
                        .HasColumnType("TEXT");

                    b.Property<int>("ConductionLossComputationMethod")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Manufacturer")
                        .HasColumnType("TEXT");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("PartNumber")
                        .HasColumnType("TEXT");

                    b.Property<int>("SemiconductorType")
                        .HasColumnType("INTEGER");

                    b.Property<byte[]>("ThermalImpedanceData")
                        .HasColumnType("BLOB");

                    b.Property<int?>("ThermalImpedanceType")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TurnOffLossComputationFormula")
                        .HasColumnType("TEXT");

                    b.Property<int>("TurnOffLossComputationMethod")
                        .HasColumnType("INTEGER");

                    b.Property<string>("TurnOnLossComputationFormula")
                        .HasColumnType("TEXT");

                    b.Property<int>("TurnOnLossComputationMethod")
                        .HasColumnType("INTEGER");

                    b.HasKey("EntityId");

                    b.ToTable("ThermalData");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalDataVariable", b =>
                {
                    b.Property<long>("EntityId")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER");

                    b.Property<long?>("CustomVariables")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Description")
                        .HasColumnType("TEXT");

                    b.Property<long?>("IdealDiodeEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("IdealIGBTEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("IdealMOSFETEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("Name")
                        .HasColumnType("TEXT");

                    b.Property<string>("Value")
                        .HasColumnType("TEXT");

                    b.HasKey("EntityId");

                    b.HasIndex("CustomVariables");

                    b.HasIndex("IdealDiodeEntityId");

                    b.HasIndex("IdealIGBTEntityId");

                    b.HasIndex("IdealMOSFETEntityId");

                    b.ToTable("ThermalDataVariable");
                });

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

                    b.Property<int>("NumberOfPoints")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_NumberOfPoints");

                    b.Property<long?>("OutputDeviceEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("OutputScopeEntityId")
                        .HasColumnType("INTEGER");

                    b.Property<bool>("SaveAllSignals")
                        .HasColumnType("INTEGER")
                        .HasColumnName("ACSweep_SaveAllSignals");

                    b.Property<int>("SweepType")
                        .HasColumnType("INTEGER");

                    b.HasIndex("OutputDeviceEntityId");

                    b.HasIndex("OutputScopeEntityId");

                    b.HasDiscriminator().HasValue("ACSweep");
                });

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

            modelBuilder.Entity("Renbevia.Data.Model.Control.Discrete.DeadTime", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.HasDiscriminator().HasValue("DeadTime");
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

            modelBuilder.Entity("Renbevia.Data.Subcircuit", b =>
                {
                    b.HasBaseType("Renbevia.Data.Device");

                    b.Property<long?>("DefinitionEntityId")
                        .HasColumnType("INTEGER");

                    b.HasIndex("DefinitionEntityId");

                    b.HasDiscriminator().HasValue("Subcircuit");
                });

            modelBuilder.Entity("Renbevia.Data.Analysis.Signal", b =>
                {
                    b.HasOne("Renbevia.Data.Analysis.TransientAnalysisJob", "TransientAnalysisResults")
                        .WithMany("Signals")
                        .HasForeignKey("TransientAnalysisResultsEntityId");

                    b.Navigation("TransientAnalysisResults");
                });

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

            modelBuilder.Entity("Renbevia.Data.Design", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany()
                        .HasForeignKey("CircuitEntityId");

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

                            b1.HasIndex("DesignEntityId")
                                .IsUnique();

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
                    b.HasOne("Renbevia.Data.Circuit", "Circuit")
                        .WithMany("Devices")
                        .HasForeignKey("CircuitEntityId");

                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Devices")
                        .HasForeignKey("LibraryEntityId");

                    b.Navigation("Circuit");
                });

            modelBuilder.Entity("Renbevia.Data.Library", b =>
                {
                    b.HasOne("Renbevia.Data.Library", null)
                        .WithMany("Libraries")
                        .HasForeignKey("LibraryEntityId");
                });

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

            modelBuilder.Entity("Renbevia.Data.Scope", b =>
                {
                    b.HasOne("Renbevia.Data.Device", null)
                        .WithMany("Scopes")
                        .HasForeignKey("DeviceEntityId");
                });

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

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom1DTable", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("Custom1DTables")
                        .HasForeignKey("ThermalDataEntityId");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom2DTable", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("Custom2DTables")
                        .HasForeignKey("ThermalDataEntityId");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.Custom3DTable", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("Custom3DTables")
                        .HasForeignKey("ThermalDataEntityId");
                });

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

            modelBuilder.Entity("Renbevia.Data.Thermal.IV_T", b =>
                {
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

                    b.HasOne("Renbevia.Data.Thermal.ThermalData", "thermalData")
                        .WithMany()
                        .HasForeignKey("thermalDataEntityId");

                    b.Navigation("thermalData");
                });

            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalDataVariable", b =>
                {
                    b.HasOne("Renbevia.Data.Thermal.ThermalData", null)
                        .WithMany("CustomVariables")
                        .HasForeignKey("CustomVariables")
                        .OnDelete(DeleteBehavior.Cascade);

                    b.HasOne("Renbevia.Data.Model.Electrical.Semiconductors.IdealDiode", null)
                        .WithMany("CustomVariables")
                        .HasForeignKey("IdealDiodeEntityId");

                    b.HasOne("Renbevia.Data.Model.Electrical.Semiconductors.IdealIGBT", null)
                        .WithMany("CustomVariables")
                        .HasForeignKey("IdealIGBTEntityId");

                    b.HasOne("Renbevia.Data.Model.Electrical.Semiconductors.IdealMOSFET", null)
                        .WithMany("CustomVariables")
                        .HasForeignKey("IdealMOSFETEntityId");
                });

            modelBuilder.Entity("Renbevia.Data.Variable", b =>
                {
                    b.HasOne("Renbevia.Data.Circuit", null)
                        .WithMany("Variables")
                        .HasForeignKey("CircuitEntityId")
                        .OnDelete(DeleteBehavior.Cascade);
                });

            modelBuilder.Entity("Renbevia.Data.ACSweep", b =>
                {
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
                    b.HasOne("Renbevia.Data.Circuit", "Definition")
                        .WithMany()
                        .HasForeignKey("DefinitionEntityId");

                    b.Navigation("Definition");
                });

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

            modelBuilder.Entity("Renbevia.Data.Thermal.ThermalData", b =>
                {
                    b.Navigation("ConductionLosses");

                    b.Navigation("Custom1DTables");

                    b.Navigation("Custom2DTables");

                    b.Navigation("Custom3DTables");

                    b.Navigation("CustomVariables");

                    b.Navigation("TurnOffLosses");

                    b.Navigation("TurnOnLosses");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealDiode", b =>
                {
                    b.Navigation("CustomVariables");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealIGBT", b =>
                {
                    b.Navigation("CustomVariables");
                });

            modelBuilder.Entity("Renbevia.Data.Model.Electrical.Semiconductors.IdealMOSFET", b =>
                {
                    b.Navigation("CustomVariables");
                });
#pragma warning restore 612, 618
        }
    }
}
