using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    /// <summary>
    /// The Down of the 2020.11.11 step (_20201111.cs): it drops the tables that step's Up creates.
    /// </summary>
    public partial class _20201111 : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables that hold foreign keys are dropped before the tables they point to, with
            // Circuit last. Nothing here recreates the plural tables that Up dropped, so after
            // rolling back neither set exists.
            migrationBuilder.DropTable(name: "ConnectorSegment");
            migrationBuilder.DropTable(name: "NamedDoubleArrayParameter");
            migrationBuilder.DropTable(name: "NamedDoubleParameter");
            migrationBuilder.DropTable(name: "NamedIntParameter");
            migrationBuilder.DropTable(name: "Scope");
            migrationBuilder.DropTable(name: "Signal");
            migrationBuilder.DropTable(name: "TestBenches");
            migrationBuilder.DropTable(name: "TransientAnalysisSetting");
            migrationBuilder.DropTable(name: "Connector");
            migrationBuilder.DropTable(name: "Results");
            migrationBuilder.DropTable(name: "Device");
            migrationBuilder.DropTable(name: "Designs");
            migrationBuilder.DropTable(name: "Libraries");
            migrationBuilder.DropTable(name: "Circuit");
        }
    }
}
