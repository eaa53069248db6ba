using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

#nullable disable

namespace CalvaTra.Server.Data.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220704114529_Add_Cabinet_and_Sales_Lead_tables")]
    public partial class Add_Cabinet_and_Sales_Lead_tables : Migration
    {
        /// <summary>
        /// Tables are created parents first, because each foreign key needs its principal table to
        /// exist. The users table and stripe.payment_methods are not created here and must already
        /// exist. Columns typed "geometry (point)" need the PostGIS geometry type to be available
        /// in the database.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Designs hang off users only. The later sales_order table refers back to them, so
            // this table must come before it.
            migrationBuilder.CreateTable(
                name: "cabinet_designs",
                columns: table => new
                {
                    user_id = table.Column<string>(type: "text", nullable: false),
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    name = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    c_refaced = table.Column<bool>(type: "boolean", nullable: false),
                    cab_refaced = table.Column<bool>(type: "boolean", nullable: false),
                    cab_refinished = table.Column<bool>(type: "boolean", nullable: false),
                    center_drawer_box = table.Column<bool>(type: "boolean", nullable: false),
                    color = table.Column<string>(type: "text", nullable: false),
                    excess_scratches = table.Column<bool>(type: "boolean", nullable: false),
                    file_name = table.Column<string>(type: "text", nullable: false),
                    file_type = table.Column<string>(type: "text", nullable: false),
                    fully_finish = table.Column<bool>(type: "boolean", nullable: false),
                    grey_ring = table.Column<bool>(type: "boolean", nullable: false),
                    hardware_mount = table.Column<bool>(type: "boolean", nullable: false),
                    insulate_box = table.Column<bool>(type: "boolean", nullable: false),
                    number_of_boxes = table.Column<int>(type: "integer", nullable: true),
                    number_of_doors = table.Column<int>(type: "integer", nullable: true),
                    door_replacement = table.Column<bool>(type: "boolean", nullable: false),
                    drawer_front_replacement = table.Column<bool>(type: "boolean", nullable: false),
                    drawer_box_replacement = table.Column<bool>(type: "boolean", nullable: false),
                    file_view_url = table.Column<string>(type: "text", nullable: false),
                    file_download_url = table.Column<string>(type: "text", nullable: false),
                    deployment = table.Column<int>(type: "integer", nullable: false),
                    paint_category = table.Column<int>(type: "integer", nullable: false),
                    door_style = table.Column<int>(type: "integer", nullable: false),
                    wood_species = table.Column<int>(type: "integer", nullable: false),
                    budget = table.Column<int>(type: "integer", nullable: false),
                    created = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
                    updated = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: true),
                    deleted = table.Column<bool>(type: "boolean", nullable: false),
                    active = table.Column<bool>(type: "boolean", nullable: false),
                    completed = table.Column<bool>(type: "boolean", nullable: false),
                    is_quote = table.Column<bool>(type: "boolean", nullable: false),
                    quote_deployment = table.Column<int>(type: "integer", nullable: false),
                    quote_paint_category = table.Column<int>(type: "integer", nullable: false),
                    quote_door_style = table.Column<int>(type: "integer", nullable: false),
                    quote_wood_species = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // id is a uuid with no default value in the schema, so every insert has to
                    // supply it.
                    table.PrimaryKey("p_k_cabinet_designs", x => x.id);
                    // Deleting a user removes their designs. A design still referenced by a
                    // sales_order row can't be deleted, because that key restricts, and this
                    // includes deletes that arrive through this cascade.
                    table.ForeignKey(
                        name: "f_k_cabinet_designs_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // sales_leads has to exist before sales_order, whose delivery_id points at it.
            migrationBuilder.CreateTable(
                name: "sales_leads",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: false),
                    created = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
                    location__earliest_arrival = table.Column<string>(type: "text", nullable: true),
                    location__earliest_arrival_requested = table.Column<string>(type: "text", nullable: true),
                    delivery_date__date = table.Column<DateTime>(type: "date", nullable: false),
                    location__accessible_by_truck = table.Column<bool>(type: "boolean", nullable: false),
                    location__city = table.Column<string>(type: "text", nullable: false),
                    location__state = table.Column<string>(type: "text", nullable: false),
                    location__street_address = table.Column<string>(type: "text", nullable: false),
                    location__zip_code = table.Column<string>(type: "text", nullable: false),
                    order_date__date = table.Column<DateTime>(type: "date", nullable: false),
                    orders_count = table.Column<int>(type: "integer", nullable: false),
                    location__location = table.Column<Point>(type: "geometry (point)", nullable: false),
                    delivery_date__orders = table.Column<DateTime[]>(type: "timestamp with time zone[]", nullable: false),
                    location__earliest_arrival_override = table.Column<bool>(type: "boolean", nullable: false),
                    location__shipping_zone = table.Column<int>(type: "integer", nullable: false),
                    current_step = table.Column<int>(type: "integer", nullable: false),
                    delivery_date__type = table.Column<int>(type: "integer", nullable: false),
                    deposit_collection_method = table.Column<int>(type: "integer", nullable: false),
                    designer__type = table.Column<int>(type: "integer", nullable: false),
                    order_date__type = table.Column<int>(type: "integer", nullable: false),
                    status = table.Column<int>(type: "integer", nullable: false),
                    transfer_type = table.Column<int>(type: "integer", nullable: false),
                    installation__completed = table.Column<bool>(type: "boolean", nullable: false),
                    installation__customer_notified = table.Column<bool>(type: "boolean", nullable: false),
                    installation__date = table.Column<DateTime>(type: "date", nullable: true),
                    installation__installer_id = table.Column<string>(type: "text", nullable: true),
                    installation__note = table.Column<string>(type: "text", nullable: true),
                    is_current_delivery = table.Column<bool>(type: "boolean", nullable: false),
                    measurement__completed = table.Column<bool>(type: "boolean", nullable: false),
                    measurement__date = table.Column<DateTime>(type: "date", nullable: true),
                    measurement__measurer_id = table.Column<string>(type: "text", nullable: true),
                    measurement__note = table.Column<string>(type: "text", nullable: true),
                    measurement__file = table.Column<string>(type: "text", nullable: true),
                    transfer__completed = table.Column<bool>(type: "boolean", nullable: false),
                    transfer__driver_id = table.Column<string>(type: "text", nullable: true),
                    transfer__closer_to_installation_location = table.Column<bool>(type: "boolean", nullable: false),
                    transfer__installation_continues_next_day = table.Column<bool>(type: "boolean", nullable: false),
                    location__shipping_zone_override = table.Column<bool>(type: "boolean", nullable: false),
                    designer__id = table.Column<string>(type: "text", nullable: true),
                    order_date__overridden_order_date = table.Column<DateTime>(type: "date", nullable: true),
                    order_date__estimated_order_date = table.Column<DateTime>(type: "date", nullable: false),
                    transfer__estimated_arrival_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    transfer__estimated_departure_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    transfer__pickup_location__street_address = table.Column<string>(type: "text", nullable: true),
                    transfer__pickup_location__city = table.Column<string>(type: "text", nullable: true),
                    transfer__pickup_location__state = table.Column<string>(type: "text", nullable: true),
                    transfer__pickup_location__zip_code = table.Column<string>(type: "text", nullable: true),
                    transfer__pickup_location__location = table.Column<Point>(type: "geometry (point)", nullable: true),
                    transfer__pickup_location__shipping_zone = table.Column<int>(type: "integer", nullable: true),
                    customer__customer_phone_id = table.Column<Guid>(type: "uuid", nullable: true),
                    customer__email_id = table.Column<Guid>(type: "uuid", nullable: true),
                    customer__id = table.Column<string>(type: "text", nullable: true),
                    customer__middle_name = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The double-underscore columns are all plain columns of this one row, with no
                    // separate tables. delivery_date__orders is a non-null array, so "no values"
                    // has to be stored as an empty array, never as null.
                    table.PrimaryKey("p_k_sales_leads", x => x.id);
                    // This key restricts, unlike the cascades from users on the other tables. A
                    // user who still has sales leads can't be deleted until those leads are
                    // removed.
                    table.ForeignKey(
                        name: "f_k_sales_leads_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each order points at one cabinet design and one sales lead, through delivery_id.
            // Both must exist first.
            migrationBuilder.CreateTable(
                name: "sales_order",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: false),
                    created = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
                    delivery_id = table.Column<Guid>(type: "uuid", nullable: false),
                    cabinet_design_id = table.Column<Guid>(type: "uuid", nullable: false),
                    discount_amount = table.Column<double>(type: "double precision", nullable: false),
                    is_campaign_discount = table.Column<bool>(type: "boolean", nullable: false),
                    is_employee_discount = table.Column<bool>(type: "boolean", nullable: false),
                    price = table.Column<double>(type: "double precision", nullable: false),
                    quantity = table.Column<int>(type: "integer", nullable: false),
                    completed = table.Column<bool>(type: "boolean", nullable: false),
                    quote_provided = table.Column<bool>(type: "boolean", nullable: false),
                    is_break_even = table.Column<bool>(type: "boolean", nullable: false),
                    is_employee_price = table.Column<bool>(type: "boolean", nullable: false),
                    has_middle_drawer_box_placed = table.Column<bool>(type: "boolean", nullable: false)
                },
                constraints: table =>
                {
                    // price and discount_amount are double precision, so stored amounts are binary
                    // floating point and not exact decimals.
                    table.PrimaryKey("p_k_sales_order", x => x.id);
                    // A design can't be deleted while any order uses it.
                    table.ForeignKey(
                        name: "f_k_sales_order_cabinet_designs_cabinet_design_id",
                        column: x => x.cabinet_design_id,
                        principalTable: "cabinet_designs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // A sales lead can't be deleted while any order names it as its delivery.
                    table.ForeignKey(
                        name: "f_k_sales_order_sales_leads_delivery_id",
                        column: x => x.delivery_id,
                        principalTable: "sales_leads",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a user cascades to their orders. That cascade continues into the
                    // orders' lanes and payment links.
                    table.ForeignKey(
                        name: "f_k_sales_order_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Lane rows need both sales_order and users to exist.
            migrationBuilder.CreateTable(
                name: "sales_order_lane",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: false),
                    order_id = table.Column<Guid>(type: "uuid", nullable: false),
                    created = table.Column<DateTimeOffset>(type: "timestamp with time zone", nullable: false),
                    current_state = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing here limits an order to one lane row, so an order can have many.
                    table.PrimaryKey("p_k_sales_order_lane", x => x.id);
                    // Lane rows go with their order when it is deleted.
                    table.ForeignKey(
                        name: "f_k_sales_order_lane_sales_order_order_id",
                        column: x => x.order_id,
                        principalTable: "sales_order",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // This is a second cascade path from users, alongside users → sales_order →
                    // lane. PostgreSQL accepts both paths, and a row reached by either one is
                    // deleted.
                    table.ForeignKey(
                        name: "f_k_sales_order_lane_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is a pure link table between orders and payment methods. It holds no data of
            // its own.
            migrationBuilder.CreateTable(
                name: "sales_order_payment",
                columns: table => new
                {
                    payment_id = table.Column<Guid>(type: "uuid", nullable: false),
                    order_id = table.Column<Guid>(type: "uuid", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key allows each (payment_id, order_id) pair only once, so a
                    // duplicate link is rejected. One payment method can link to many orders, and
                    // one order to many payment methods. The key's index leads with payment_id,
                    // which is why only order_id gets its own index below.
                    table.PrimaryKey("p_k_sales_order_payment", x => new { x.payment_id, x.order_id });
                    // Removing an order removes its payment links.
                    table.ForeignKey(
                        name: "f_k_sales_order_payment_sales_orders_order_id",
                        column: x => x.order_id,
                        principalTable: "sales_order",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // A payment method can't be deleted while any order is linked to it.
                    table.ForeignKey(
                        name: "f_k_sales_order_payment_stripe_payment_method_payment_id",
                        column: x => x.payment_id,
                        principalTable: "stripe.payment_methods",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // PostgreSQL does not index foreign-key columns on its own. Each index below serves
            // joins on its key and the referential checks run when a parent row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_cabinet_designs_user_id",
                table: "cabinet_designs",
                column: "user_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_leads_user_id",
                table: "sales_leads",
                column: "user_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_order_cabinet_design_id",
                table: "sales_order",
                column: "cabinet_design_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_order_delivery_id",
                table: "sales_order",
                column: "delivery_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_order_user_id",
                table: "sales_order",
                column: "user_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_order_lane_order_id",
                table: "sales_order_lane",
                column: "order_id");

            migrationBuilder.CreateIndex(
                name: "ix_sales_order_lane_user_id",
                table: "sales_order_lane",
                column: "user_id");

            // Lookups by order_id can't use the primary key index, because order_id is its second
            // column.
            migrationBuilder.CreateIndex(
                name: "ix_sales_order_payment_order_id",
                table: "sales_order_payment",
                column: "order_id");
        }

        /// <summary>
        /// Tables are dropped children first, the reverse of the order in Up. Dropping a table also
        /// drops its indexes and foreign keys, so those are not removed separately. Any rows in
        /// these tables are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The lane and payment tables both reference sales_order, so they must go before it.
            // The order between these two doesn't matter.
            migrationBuilder.DropTable(
                name: "sales_order_lane");

            migrationBuilder.DropTable(
                name: "sales_order_payment");

            // sales_order references both cabinet_designs and sales_leads, so it has to be dropped
            // before either of them.
            migrationBuilder.DropTable(
                name: "sales_order");

            // After sales_order is gone, nothing created in this migration references
            // cabinet_designs or sales_leads, so their order is free.
            migrationBuilder.DropTable(
                name: "cabinet_designs");

            migrationBuilder.DropTable(
                name: "sales_leads");
        }
    }
}
