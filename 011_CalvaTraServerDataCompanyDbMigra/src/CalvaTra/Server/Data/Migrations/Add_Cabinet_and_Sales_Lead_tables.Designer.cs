using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.MigrationAttribute("20220704114529_Add_Cabinet_and_Sales_Lead_tables")]
    public partial class Add_Cabinet_and_Sales_Lead_tables : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "cabinet");

            migrationBuilder.DropTable(
                name: "cabinet_formula");

            migrationBuilder.DropTable(
                name: "cabinet_formula_detail");

            migrationBuilder.DropTable(
                name: "cabinet_order");

            migrationBuilder.DropTable(
                name: "cabinet_shop_order");

            migrationBuilder.DropTable(
                name: "cabinet_shop_order_posted");

            migrationBuilder.DropTable(
                name: "cabinet_shop_order_unit");

            migrationBuilder.DropTable(
                name: "cabinet_shop_order_unit_detail");

            migrationBuilder.DropTable(
                name: "sales_lead");

            migrationBuilder.DropTable(
                name: "sales_lead_source");

            migrationBuilder.DropTable(
                name: "sales_lead_status_reason");
        }
    }
}
