/*
 * Creates the PostgreSQL table scale_tickets through Entity Framework Core, which holds one row
 * per weighing with its gross, tare and net weights, grain test readings, price and linked
 * parties. Up builds the table first, then indexes four reference columns, then adds foreign keys
 * to credit_card_transaction, customer, item and vendor. Those four tables must already exist when
 * Up runs, or adding the keys fails. Down reverses the change by dropping the table alone.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210823120000_Add_Scale_Tickets")]
    public partial class Add_Scale_Tickets : Migration
    {
        /// <summary>
        /// Steps run in order: the table must exist before its indexes and foreign keys can be
        /// attached to it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id column uses identity by default, so PostgreSQL generates the key when an
            // insert leaves it out but still accepts an explicit value. Columns marked nullable
            // false have no default here, so every insert must give a value. This includes the
            // three weights, sell_price, signature_id and the test readings. net_weight is stored
            // on its own, and no constraint ties it to gross_weight and tare_weight. Each weighing
            // keeps its date as a timestamp and its time as separate text.
            migrationBuilder.CreateTable(
                name: "scale_tickets",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    description = table.Column<string>(type: "text", nullable: true),
                    weigh_master = table.Column<string>(type: "text", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    address = table.Column<string>(type: "text", nullable: true),
                    city_state_zip = table.Column<string>(type: "text", nullable: true),
                    vehicle_license = table.Column<string>(type: "text", nullable: true),
                    trailer_license = table.Column<string>(type: "text", nullable: true),
                    clean_truck_certifier = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    gross_weight = table.Column<long>(type: "bigint", nullable: false),
                    gross_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    gross_time = table.Column<string>(type: "text", nullable: true),
                    tare_weight = table.Column<long>(type: "bigint", nullable: false),
                    tare_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    tare_time = table.Column<string>(type: "text", nullable: true),
                    net_weight = table.Column<long>(type: "bigint", nullable: false),
                    driver_on_off = table.Column<string>(type: "text", nullable: true),
                    transaction_type = table.Column<string>(type: "text", nullable: true),
                    bin_id = table.Column<string>(type: "text", nullable: true),
                    vehicle_description = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    signature_id = table.Column<long>(type: "bigint", nullable: false),
                    test_item = table.Column<string>(type: "text", nullable: true),
                    test_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    test_time = table.Column<string>(type: "text", nullable: true),
                    moisture = table.Column<decimal>(type: "numeric", nullable: false),
                    test_weight = table.Column<decimal>(type: "numeric", nullable: false),
                    temperature = table.Column<decimal>(type: "numeric", nullable: false),
                    foreign_matter = table.Column<decimal>(type: "numeric", nullable: false),
                    spare34 = table.Column<decimal>(type: "numeric", nullable: false),
                    driver_name = table.Column<string>(type: "text", nullable: true),
                    trucking_company_name = table.Column<string>(type: "text", nullable: true),
                    credit_card_transaction_id = table.Column<long>(type: "bigint", nullable: true)
                },
                constraints: table =>
                {
                    // The generated id is the only key, so duplicate tickets with identical
                    // details are still allowed.
                    table.PrimaryKey("pk_scale_tickets", x => x.id);
                });

            // PostgreSQL does not index a referencing column by itself. This index and the next
            // three serve lookups by these columns, and they also serve the check made when a
            // referenced row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_item_id",
                table: "scale_tickets",
                column: "item_id");

            // credit_card_transaction_id is a nullable bigint, so a ticket with no card payment
            // stores null.
            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_credit_card_transaction_id",
                table: "scale_tickets",
                column: "credit_card_transaction_id");

            // customer_id and vendor_id are both nullable text, so a ticket can name a customer, a
            // vendor, both or neither.
            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_customer_id",
                table: "scale_tickets",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_scale_tickets_vendor_id",
                table: "scale_tickets",
                column: "vendor_id");

            // Restrict makes deleting a credit_card_transaction row fail while any ticket still
            // points at it. A null in the column is not checked.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_credit_card_transaction_credit_card_transacti",
                table: "scale_tickets",
                column: "credit_card_transaction_id",
                principalTable: "credit_card_transaction",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // A customer row cannot be deleted while tickets still reference its id.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_customer_customer_id",
                table: "scale_tickets",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // item_id must match an existing item id or be null. Deleting that item is refused
            // while it is referenced.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_item_item_id",
                table: "scale_tickets",
                column: "item_id",
                principalTable: "item",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Vendor references follow the same rule: the id must exist, and Restrict blocks
            // deleting a vendor that has tickets.
            migrationBuilder.AddForeignKey(
                name: "fk_scale_tickets_vendor_vendor_id",
                table: "scale_tickets",
                column: "vendor_id",
                principalTable: "vendor",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Down leaves the four referenced tables untouched, and all ticket rows are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its indexes and foreign keys, so they need no
            // separate drop steps.
            migrationBuilder.DropTable(
                name: "scale_tickets");
        }
    }
}
