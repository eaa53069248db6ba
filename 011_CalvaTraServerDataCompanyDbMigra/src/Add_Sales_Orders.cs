namespace CalvaTra.Server.Data.CompanyDb.Migrations;

using Microsoft.EntityFrameworkCore.Migrations;

public partial class Add_Sales_Orders : Migration {
	#region Migration

	protected override void Down(MigrationBuilder migrationBuilder) {
		// Drop the views before the tables they report on; IF EXISTS lets rollback continue when a
		// view is absent.
		_ = migrationBuilder.Sql(sql: "DROP VIEW IF EXISTS sales_orders_view");
		_ = migrationBuilder.Sql(sql: "DROP VIEW IF EXISTS sales_order_line_items_view");

		_ = migrationBuilder.DropTable(name: "sales_order_line_items");
		_ = migrationBuilder.DropTable(name: "sales_orders");
		_ = migrationBuilder.DropTable(name: "web_stores");
	}

	#endregion Migration
}
