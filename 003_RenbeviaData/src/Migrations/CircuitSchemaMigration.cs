using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    public partial class CircuitSchemaMigration : Migration
    {
        /// <summary>
        /// Undoes this revision by dropping every table it created. Tables that hold references to
        /// other tables are dropped before the tables they refer to, so foreign keys never block a
        /// drop.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "ConnectorSegments");

            migrationBuilder.DropTable(name: "Scopes");

            migrationBuilder.DropTable(name: "Signals");

            migrationBuilder.DropTable(name: "TestBenches");

            migrationBuilder.DropTable(name: "Connectors");

            migrationBuilder.DropTable(name: "Results");

            migrationBuilder.DropTable(name: "Devices");

            migrationBuilder.DropTable(name: "Designs");

            migrationBuilder.DropTable(name: "Libraries");

            // Circuits is dropped last because the tables above may reference it.
            migrationBuilder.DropTable(name: "Circuits");
        }
    }
}
