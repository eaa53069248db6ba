/*
 * Adds foreign keys from customer to customer_type and from customer_posted to customer, repairing
 * existing rows first so the constraints can be created. Up backfills missing customer types,
 * indexes customer_type_id and adds that key, then deletes orphaned customer_posted rows before
 * adding the cascading key. Down drops both keys and the index but does not undo the inserted or
 * deleted rows.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211208185432_Add_Customer_FKs")]
    public partial class Add_Customer_FKs : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
			// Inserts one row for each distinct customer_type_id that has no customer_type yet.
			// The empty id gets the description '(none)' and any other id gets an empty one, with
			// zero or empty defaults elsewhere. Without these rows the foreign key below would
			// fail on existing data.
			migrationBuilder.Sql(@"
INSERT INTO customer_type
	SELECT t.id, CASE WHEN t.id = '' THEN '(none)' ELSE '' END AS description, '' AS privilege_codes, 0 AS gl_adder, 0 AS default_sale_gl_account_id,
		0.00 AS spare0, '' AS default_terms, 0 AS ar_discount_gl_account_id, '' AS hold_back_order_amount,
		0 AS ar_prepayment_gl_account_id, '' AS special_discount_level, '' AS dealer_customer_id, '' AS spare1
	FROM (
		SELECT customer_type_id AS id
		FROM customer
		GROUP BY customer_type_id
	) t
	LEFT JOIN customer_type AS ct ON ct.id = t.id
	WHERE ct.id IS NULL
");

			migrationBuilder.CreateIndex(
				name: "ix_customer_customer_type_id",
				table: "customer",
				column: "customer_type_id"
			);

			// Restrict blocks deleting a customer_type that a customer still references.
			migrationBuilder.AddForeignKey(
				name: "fk_customer_customer_type_customer_type_id",
				table: "customer",
				columns: new[] { "customer_type_id" },
				principalTable: "customer_type",
				principalColumns: new[] { "id" },
				onUpdate: ReferentialAction.NoAction,
				onDelete: ReferentialAction.Restrict
			);


			// Deletes customer_posted rows whose id matches no customer, or adding the next key
			// would be rejected.
			migrationBuilder.Sql(@"
DELETE
FROM customer_posted
WHERE id IN (
	SELECT customer_posted.id 
	FROM customer_posted
	LEFT JOIN customer ON customer.id = customer_posted.id
	WHERE customer.id IS NULL
)");

			// Cascade means deleting a customer also deletes its customer_posted row.
			migrationBuilder.AddForeignKey(
				name: "fk_customer_posted_customer_id",
				table: "customer_posted",
				columns: new[] { "id" },
				principalTable: "customer",
				principalColumns: new[] { "id" },
				onUpdate: ReferentialAction.NoAction,
				onDelete: ReferentialAction.Cascade
			);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			migrationBuilder.DropForeignKey(
				name: "fk_customer_customer_type_customer_type_id",
				table: "customer"
			);

			migrationBuilder.DropForeignKey(
				name: "fk_customer_posted_customer_id",
				table: "customer_posted"
			);

			migrationBuilder.DropIndex(
				name: "ix_customer_customer_type_id",
				table: "customer"
			);
		}
	}
}
