using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CalvaTra.Server.Core.Data;

namespace CalvaTra.Server.Core.Migrations
{
    [DbContext(typeof (ApplicationDbContext))]
    [Migration("20200201021214_Initialize_Database")]
    public partial class Initialize_Database : Migration
    {
    }
}
