/*
 * Adds web-store sales orders to the company database through Entity Framework Core. Up creates
 * the sales_order_line_items, sales_orders and web_stores tables, indexes each foreign-key column,
 * and then links the tables to each other and to the existing item, customer and name tables.
 * Tables, indexes and keys are added in separate passes because each key needs its principal table
 * to exist first. Down removes two views that may depend on these tables, then drops the three
 * tables in reverse dependency order.
 */
namespace CalvaTra.Server.Data.CompanyDb.Migrations;

using System;

using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

[DbContext(typeof(CompanyDbContext))]
[Migration("20220705120000_Add_Sales_Orders")]
public partial class Add_Sales_Orders : Migration {
	#region Migration

	// Its id puts it after Add_Cabinet_and_Sales_Lead_tables, the other sales migration; the two views its
	// Down drops are not made here.
	protected override void Up(MigrationBuilder migrationBuilder) {
		// This table is created first even though it points at sales_orders. Its link is added at
		// the end of Up, once sales_orders exists. row_version is marked as a row version, which
		// EF Core reads as a concurrency token.
		migrationBuilder.CreateTable(
			name: "sales_order_line_items",
			columns: table => new
			{
				id = table.Column<Guid>(type: "uuid", nullable: false),
				line_num = table.Column<long>(type: "bigint", nullable: false),
				sales_order_id = table.Column<Guid>(type: "uuid", nullable: false),
				item_id = table.Column<string>(type: "text", nullable: true),
				description = table.Column<string>(type: "text", nullable: true),
				ordered = table.Column<decimal>(type: "numeric", nullable: true),
				shipped = table.Column<decimal>(type: "numeric", nullable: true),
				unit = table.Column<string>(type: "text", nullable: true),
				price = table.Column<decimal>(type: "numeric", nullable: true),
				amount = table.Column<decimal>(type: "numeric", nullable: true),
				added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
			},
			constraints: table =>
			{
				// The key pairs id with line_num, so one id may appear on several rows as long as
				// each row has its own line number, for example (A, 1) and (A, 2). The link to the
				// order is the separate sales_order_id column.
				table.PrimaryKey("pk_sales_order_line_items", x => new { x.id, x.line_num });
			});

		// Customer and ship-to references are text ids, while web_store_id is a uuid. All of them
		// are nullable, so an order can exist with none set. date and delivery_date keep a time
		// zone offset, unlike added and updated.
		migrationBuilder.CreateTable(
			name: "sales_orders",
			columns: table => new
			{
				id = table.Column<Guid>(type: "uuid", nullable: false),
				num = table.Column<long>(type: "bigint", nullable: false),
				web_store_id = table.Column<Guid>(type: "uuid", nullable: true),
				web_store_order_number = table.Column<string>(type: "text", nullable: true),
				date = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
				delivery_date = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
				bill_to_customer_id = table.Column<string>(type: "text", nullable: true),
				bill_to_first_name = table.Column<string>(type: "text", nullable: true),
				bill_to_last_name = table.Column<string>(type: "text", nullable: true),
				bill_to_full_name = table.Column<string>(type: "text", nullable: true),
				bill_to_company = table.Column<string>(type: "text", nullable: true),
				bill_to_address1 = table.Column<string>(type: "text", nullable: true),
				bill_to_address2 = table.Column<string>(type: "text", nullable: true),
				bill_to_state = table.Column<string>(type: "text", nullable: true),
				bill_to_city = table.Column<string>(type: "text", nullable: true),
				bill_to_country = table.Column<string>(type: "text", nullable: true),
				bill_to_postal_code = table.Column<string>(type: "text", nullable: true),
				bill_to_set_as_default = table.Column<bool>(type: "boolean", nullable: true),
				ship_to_name_id = table.Column<string>(type: "text", nullable: true),
				ship_to_first_name = table.Column<string>(type: "text", nullable: true),
				ship_to_last_name = table.Column<string>(type: "text", nullable: true),
				ship_to_full_name = table.Column<string>(type: "text", nullable: true),
				ship_to_company = table.Column<string>(type: "text", nullable: true),
				ship_to_address1 = table.Column<string>(type: "text", nullable: true),
				ship_to_address2 = table.Column<string>(type: "text", nullable: true),
				ship_to_state = table.Column<string>(type: "text", nullable: true),
				ship_to_city = table.Column<string>(type: "text", nullable: true),
				ship_to_country = table.Column<string>(type: "text", nullable: true),
				ship_to_postal_code = table.Column<string>(type: "text", nullable: true),
				ship_to_set_as_default = table.Column<bool>(type: "boolean", nullable: true),
				tax_status = table.Column<string>(type: "text", nullable: true),
				ship_via = table.Column<string>(type: "text", nullable: true),
				customer_po_number = table.Column<string>(type: "text", nullable: true),
				terms = table.Column<string>(type: "text", nullable: true),
				remark = table.Column<string>(type: "text", nullable: true),
				is_draft = table.Column<bool>(type: "boolean", nullable: false),
				added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
			},
			constraints: table =>
			{
				table.PrimaryKey("pk_sales_orders", x => x.id);
			});

		// This table is created after sales_orders even though sales_orders refers to it. That
		// works because the web store key is added last.
		migrationBuilder.CreateTable(
			name: "web_stores",
			columns: table => new
			{
				id = table.Column<Guid>(type: "uuid", nullable: false),
				added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
				row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
				name = table.Column<string>(type: "text", nullable: true),
				notes = table.Column<string>(type: "text", nullable: true)
			},
			constraints: table =>
			{
				table.PrimaryKey("pk_web_stores", x => x.id);
			});

		// Each foreign-key column gets its own index, which speeds up joins from a parent to its
		// rows and the lookups the database does when a parent row is deleted.
		migrationBuilder.CreateIndex(
			name: "ix_sales_order_line_items_item_id",
			table: "sales_order_line_items",
			column: "item_id");

		migrationBuilder.CreateIndex(
			name: "ix_sales_order_line_items_sales_order_id",
			table: "sales_order_line_items",
			column: "sales_order_id");

		migrationBuilder.CreateIndex(
			name: "ix_sales_orders_bill_to_customer_id",
			table: "sales_orders",
			column: "bill_to_customer_id");

		migrationBuilder.CreateIndex(
			name: "ix_sales_orders_ship_to_name_id",
			table: "sales_orders",
			column: "ship_to_name_id");

		migrationBuilder.CreateIndex(
			name: "ix_sales_orders_web_store_id",
			table: "sales_orders",
			column: "web_store_id");

		// The principal tables item, customer and name are not created here. They must already
		// exist when Up runs, or these keys fail.
		migrationBuilder.AddForeignKey(
			name: "fk_sales_order_line_items_item_item_id",
			table: "sales_order_line_items",
			column: "item_id",
			principalTable: "item",
			principalColumn: "id");

		// Only this key cascades, so deleting a sales order deletes its line items too. The other
		// keys pass no onDelete, so they take the builder's default and do not cascade.
		migrationBuilder.AddForeignKey(
			name: "fk_sales_order_line_items_sales_orders_sales_order_id",
			table: "sales_order_line_items",
			column: "sales_order_id",
			principalTable: "sales_orders",
			principalColumn: "id",
			onDelete: ReferentialAction.Cascade);

		migrationBuilder.AddForeignKey(
			name: "fk_sales_orders_customer_bill_to_customer_id",
			table: "sales_orders",
			column: "bill_to_customer_id",
			principalTable: "customer",
			principalColumn: "id");

		migrationBuilder.AddForeignKey(
			name: "fk_sales_orders_name_ship_to_name_id",
			table: "sales_orders",
			column: "ship_to_name_id",
			principalTable: "name",
			principalColumn: "id");

		// This key is added last, once web_stores exists. Because web_store_id may be null, and a
		// null value is not checked against web_stores, an order need not belong to a web store.
		migrationBuilder.AddForeignKey(
			name: "fk_sales_orders_web_stores_web_store_id",
			table: "sales_orders",
			column: "web_store_id",
			principalTable: "web_stores",
			principalColumn: "id");
	}

	/// <summary>
	/// Down reverses Up. Dropping a table also drops its indexes and the foreign keys defined on
	/// it, so those need no separate steps.
	/// </summary>
	protected override void Down(MigrationBuilder migrationBuilder) {
		// The views go first because PostgreSQL will not drop a table that a view still depends
		// on. IF EXISTS lets Down run even when the views were never made.
		_ = migrationBuilder.Sql(sql: "DROP VIEW IF EXISTS sales_orders_view");
		_ = migrationBuilder.Sql(sql: "DROP VIEW IF EXISTS sales_order_line_items_view");

		// Line items are dropped before sales_orders, and sales_orders before web_stores, so no
		// table is dropped while another table's key still points at it.
		_ = migrationBuilder.DropTable(name: "sales_order_line_items");
		_ = migrationBuilder.DropTable(name: "sales_orders");
		_ = migrationBuilder.DropTable(name: "web_stores");
	}

	#endregion Migration
}
