using Microsoft.EntityFrameworkCore.Design;

namespace Renbevia.Data
{
    /// <summary>
    /// Lets dotnet-ef build the context (it has no parameterless constructor) to add migrations;
    /// no database is opened for that.
    /// </summary>
    public class ProjectDBContextFactory : IDesignTimeDbContextFactory<ProjectDBContext>
    {
        public ProjectDBContext CreateDbContext(string[] args) => new ProjectDBContext("Project.db");
    }
}
