using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Add_Scale_Tickets : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every stored scale ticket, so rolling back loses data.
            migrationBuilder.DropTable(
                name: "scale_tickets");
        }
    }
}
