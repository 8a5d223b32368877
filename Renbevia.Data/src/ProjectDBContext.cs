using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Renbevia.Data.Thermal;

namespace Renbevia.Data
{
    /// <summary>
    /// The EF Core context of a project file: a SQLite database at the given path. Its schema is
    /// built by the migrations in Migrations/.
    /// </summary>
    public class ProjectDBContext : DbContext
    {
        private readonly string _path;

        public DbSet<Design> Designs { get; set; }
        public DbSet<Library> Libraries { get; set; }
        public DbSet<TestBench> TestBenches { get; set; }
        public DbSet<ThermalData> ThermalData { get; set; }
        public DbSet<Analysis.TransientAnalysisJob> Results { get; set; }

        public ProjectDBContext(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Pooling is off: Save deletes the file and creates it again, and a pooled connection
        /// would still point at the deleted file.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite($"Data Source={_path};Pooling=False");
        }

        /// <summary>
        /// Arrays of doubles are stored as BLOBs: the row and column counts, then the values row
        /// by row.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<double[]>().HaveConversion<DoubleArrayToBytes>();
            configurationBuilder.Properties<double[,]>().HaveConversion<DoubleMatrixToBytes>();
        }

        /// <summary>
        /// Devices share one table (the class name is the discriminator); the parameter objects
        /// are not stored, only the Named* parameters that Device.CalculateNamedParameters fills,
        /// and classes that are no EntityBase (pins, shapes ...) are no entities.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var types = typeof(Device).Assembly.GetExportedTypes().Where(t => t.IsClass && !t.IsGenericTypeDefinition);
            foreach (var type in types.Where(t => !t.IsSubclassOf(typeof(EntityBase)) || t.IsSubclassOf(typeof(ParameterBase)) && !t.Name.StartsWith("Named")))
                modelBuilder.Ignore(type);
            foreach (var type in types.Where(t => t.IsSubclassOf(typeof(ParameterBase)) && t.Name.StartsWith("Named")))
                modelBuilder.Entity(type, b => { b.Ignore(nameof(ParameterBase.Editable)); b.Ignore(nameof(ParameterBase.Device)); });
            foreach (var type in types.Where(t => t.IsSubclassOf(typeof(Device)) && !t.IsAbstract))
                modelBuilder.Entity(type);
            modelBuilder.Entity<Device>(b =>
            {
                b.Property(d => d.Name).HasConversion(v => v.UserValue, v => new StringParameter(v));
                // The geometry is set through its properties, so a loaded device moves its pins and shapes to the stored place.
                foreach (var name in new[] { nameof(Device.UnrotatedLeft), nameof(Device.UnrotatedTop), nameof(Device.RotationAngle), nameof(Device.HorizontallyFlipped), nameof(Device.VerticallyFlipped) })
                    b.Property(name).UsePropertyAccessMode(PropertyAccessMode.Property);
                // Devices override Scopes with their own backing field: read and set it through the property.
                b.Navigation(d => d.Scopes).UsePropertyAccessMode(PropertyAccessMode.Property);
                b.HasMany(d => d.NamedDoubleParameters).WithOne().OnDelete(DeleteBehavior.Cascade);
                b.HasMany(d => d.NamedIntParameters).WithOne().OnDelete(DeleteBehavior.Cascade);
                b.HasMany(d => d.NamedStringParameters).WithOne().OnDelete(DeleteBehavior.Cascade);
                b.HasMany(d => d.NamedDoubleArrayParameters).WithOne().OnDelete(DeleteBehavior.Cascade);
                b.HasMany(d => d.NamedDoubleMatrixParameters).WithOne().OnDelete(DeleteBehavior.Cascade);
                b.HasMany(d => d.NamedThermalDataCollection).WithOne().OnDelete(DeleteBehavior.Cascade);
            });
            modelBuilder.Entity<Circuit>(b =>
            {
                b.HasMany(c => c.Connectors).WithOne(c => c.Circuit).OnDelete(DeleteBehavior.Cascade);
                b.HasMany(c => c.Variables).WithOne().OnDelete(DeleteBehavior.Cascade);
            });
            modelBuilder.Entity<Connector>(b =>
            {
                b.Ignore(c => c.UndoTrackingId);
                b.HasMany(c => c.Segments).WithOne(s => s.Connector).OnDelete(DeleteBehavior.Cascade);
            });
            modelBuilder.Entity<TestBench>(b =>
            {
                b.Property(t => t.Annotation);
                b.Property(t => t.Prefix);
                b.HasOne(t => t.Device).WithMany();
            });
            modelBuilder.Entity<ACSweep>(b =>
            {
                b.Property(t => t.NumberOfPoints).HasColumnName("ACSweep_NumberOfPoints");
                b.Property(t => t.SaveAllSignals).HasColumnName("ACSweep_SaveAllSignals");
            });
            modelBuilder.Entity<ParameterSweep>();
            modelBuilder.Entity<Design>().OwnsOne(d => d.TransientAnalysis, b =>
            {
                b.ToTable("TransientAnalysisSetting");
                b.WithOwner(s => s.Design).HasForeignKey("DesignEntityId");
                b.HasKey(s => s.EntityId);
                // Set through its properties, so a loaded setting also reaches the solver parameters.
                b.UsePropertyAccessMode(PropertyAccessMode.Property);
            });
            modelBuilder.Entity<Analysis.TransientAnalysisJob>().ToTable("Results");
            modelBuilder.Entity<IV_T>().HasOne<ThermalData>().WithMany(t => t.ConductionLosses).HasForeignKey("CondutionLosses").OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<EI_VT>().HasOne<ThermalData>().WithMany(t => t.TurnOnLosses).HasForeignKey("TurnOnLosses").OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<EI_VT>().HasOne<ThermalData>().WithMany(t => t.TurnOffLosses).HasForeignKey("TurnOffLosses").OnDelete(DeleteBehavior.Cascade);
            modelBuilder.Entity<ThermalDataVariable>().HasOne<ThermalData>().WithMany(t => t.CustomVariables).HasForeignKey("CustomVariables").OnDelete(DeleteBehavior.Cascade);
        }

        private class DoubleArrayToBytes() : ValueConverter<double[], byte[]>(v => ToBytes(v, v.Length, 1), v => (double[])FromBytes(v, false));

        private class DoubleMatrixToBytes() : ValueConverter<double[,], byte[]>(v => ToBytes(v, v.GetLength(0), v.GetLength(1)), v => (double[,])FromBytes(v, true));

        private static byte[] ToBytes(Array values, int rows, int columns)
        {
            var bytes = new byte[8 + values.Length * sizeof(double)];
            BitConverter.TryWriteBytes(bytes.AsSpan(0, 4), rows);
            BitConverter.TryWriteBytes(bytes.AsSpan(4, 4), columns);
            Buffer.BlockCopy(values, 0, bytes, 8, values.Length * sizeof(double));
            return bytes;
        }

        private static Array FromBytes(byte[] bytes, bool matrix)
        {
            int rows = BitConverter.ToInt32(bytes, 0), columns = BitConverter.ToInt32(bytes, 4);
            Array values = matrix ? new double[rows, columns] : new double[rows];
            Buffer.BlockCopy(bytes, 8, values, 0, rows * columns * sizeof(double));
            return values;
        }
    }
}
