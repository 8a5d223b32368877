using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    public partial class CircuitSchemaMigration : Migration
    {
    }
}
