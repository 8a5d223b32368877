using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Renbevia.Data.Migrations
{
    [DbContext(typeof(ProjectDBContext))]
    [Migration("20201111153334_2020.11.11")]
    public partial class _20201111 : Migration
    {
    }
}
