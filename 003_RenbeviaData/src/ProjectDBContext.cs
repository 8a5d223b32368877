using Microsoft.EntityFrameworkCore;

namespace Renbevia.Data
{
    /// <summary>
    /// The EF Core context of a project file: a SQLite database at the given path.
    /// </summary>
    public class ProjectDBContext : DbContext
    {
        private readonly string _path;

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
    }
}
