/*
 * Changes the PostgreSQL company database schema for EF Core migrations bound to CompanyDbContext,
 * with one method to apply the change and one to revert it. Up enables PostGIS, creates seven
 * tables for dispatcher pin settings, invoice and work order attributes, load logs, locations and
 * postal codes, and adds a date column to shipments. It then indexes the new reference columns and
 * links them with foreign keys. Every table is created before any foreign key is added, so a
 * constraint can point at a table created later in the same method. Down drops the seven tables
 * and the shipments column, removing each referencing table before the tables it points at.
 */
using System;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NetTopologySuite.Geometries;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210902121405_Dispatcher_Development")]
    public partial class Dispatcher_Development : Migration
    {
        /// <summary>
        /// Runs steps in a fixed order: extension, tables, column, indexes, then foreign keys. The
        /// loads, customer, employee, name, vendor and shipments tables must already exist with the
        /// columns named below, or the matching AddColumn or AddForeignKey step fails.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Enables the PostGIS extension in the database. The locations.coordinates column
            // below uses the PostgreSQL geometry type, which only exists once this extension is
            // installed.
            migrationBuilder.AlterDatabase()
                .Annotation("Npgsql:PostgresExtension:postgis", ",,");

            // Links each pin configuration to at most one color and one icon through color_id and
            // icon_id; the foreign keys for those columns are added near the end of Up. A null
            // color_id or icon_id means no link. The row_version bytea column is marked as an EF
            // row version, which EF Core treats as a concurrency token when it updates a row.
            migrationBuilder.CreateTable(
                name: "dispatcher_pin_configurations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    color_id = table.Column<string>(type: "text", nullable: true),
                    icon_id = table.Column<string>(type: "text", nullable: true),
                    opacity = table.Column<decimal>(type: "numeric", nullable: true),
                    expression = table.Column<string>(type: "text", nullable: true),
                    priority = table.Column<int>(type: "integer", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is the text id, so the application must supply it; no
                    // value-generation strategy is set on this column.
                    table.PrimaryKey("pk_dispatcher_pin_configurations", x => x.id);
                });

            // The attribute tables have no entity: a name and value per invoice or work order.
            migrationBuilder.CreateTable(
                name: "invoice_attributes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    value = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // invoice_id is a bigint with no index and no foreign key, so the database
                    // does not check that the invoice exists.
                    table.PrimaryKey("pk_invoice_attributes", x => x.id);
                });


            // Same shape as invoice_attributes, keyed to a work order instead; work_order_id
            // likewise has no index and no foreign key.
            migrationBuilder.CreateTable(
                name: "work_order_attributes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    work_order_id = table.Column<long>(type: "bigint", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    value = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_work_order_attributes", x => x.id);
                });


            // Each row records one dated status for a load. load_id is indexed and references
            // loads.id; a null load_id is allowed and leaves the log unlinked.
            migrationBuilder.CreateTable(
                name: "load_logs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    load_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    status = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_load_logs", x => x.id);
                });

            // Holds the colors that pin configurations point at through color_id. It has to exist
            // before the color_id foreign key is added, which is why that key is created after all
            // the tables.
            migrationBuilder.CreateTable(
                name: "dispatcher_pin_colors",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    color = table.Column<string>(type: "text", nullable: true),
                    priority = table.Column<int>(type: "integer", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatcher_pin_colors", x => x.id);
                });

            // Mirrors dispatcher_pin_colors column for column, with icon in place of color. It is
            // the target of the icon_id foreign key from pin configurations.
            migrationBuilder.CreateTable(
                name: "dispatcher_pin_icons",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    icon = table.Column<string>(type: "text", nullable: true),
                    priority = table.Column<int>(type: "integer", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_dispatcher_pin_icons", x => x.id);
                });

            // Each location can point at a customer, a name record, a vendor, an employee and a
            // postal code, and every one of these links is nullable. postal_code_id is an integer
            // because postal_codes uses an integer identity key, while the other reference columns
            // are text. coordinates holds a NetTopologySuite Point stored as PostGIS geometry, and
            // verifications is stored as jsonb.
            migrationBuilder.CreateTable(
                name: "locations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    name_id = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    house_number = table.Column<string>(type: "text", nullable: true),
                    street = table.Column<string>(type: "text", nullable: true),
                    postal_code_id = table.Column<int>(type: "integer", nullable: true),
                    postal_ext = table.Column<string>(type: "text", nullable: true),
                    coordinates = table.Column<Point>(type: "geometry", nullable: true),
                    verifications = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_locations", x => x.id);
                });

            // Unlike the other new tables, the id here is an identity column generated by the
            // database by default, so inserts may omit it. city is the only required text column.
            migrationBuilder.CreateTable(
                name: "postal_codes",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    city = table.Column<string>(type: "text", nullable: false),
                    code = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    area = table.Column<string>(type: "text", nullable: true),
                    verifications = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_postal_codes", x => x.id);
                });

            // Adds a required timestamp column named date to the existing shipments table. Down
            // drops it again.
            migrationBuilder.AddColumn<DateTime>(
                name: "date",
                table: "shipments",
                type: "timestamp without time zone",
                nullable: false);

            // Each reference column that receives a foreign key below also gets its own index.
            // This covers both pin configuration links, the load link and all five location links.
            migrationBuilder.CreateIndex(
                name: "ix_dispatcher_pin_configurations_color_id",
                table: "dispatcher_pin_configurations",
                column: "color_id");

            migrationBuilder.CreateIndex(
                name: "ix_dispatcher_pin_configurations_icon_id",
                table: "dispatcher_pin_configurations",
                column: "icon_id");

            migrationBuilder.CreateIndex(
                name: "ix_load_logs_load_id",
                table: "load_logs",
                column: "load_id");

            migrationBuilder.CreateIndex(
                name: "ix_locations_customer_id",
                table: "locations",
                column: "customer_id");

            migrationBuilder.CreateIndex(
                name: "ix_locations_employee_id",
                table: "locations",
                column: "employee_id");

            migrationBuilder.CreateIndex(
                name: "ix_locations_name_id",
                table: "locations",
                column: "name_id");

            migrationBuilder.CreateIndex(
                name: "ix_locations_postal_code_id",
                table: "locations",
                column: "postal_code_id");

            migrationBuilder.CreateIndex(
                name: "ix_locations_vendor_id",
                table: "locations",
                column: "vendor_id");

            // No onDelete is given, so EF uses no action: deleting a color still referenced by a
            // configuration is rejected. The same holds for every foreign key in this method.
            migrationBuilder.AddForeignKey(
                name: "fk_dispatcher_pin_configurations_dispatcher_pin_colors_color_id",
                table: "dispatcher_pin_configurations",
                column: "color_id",
                principalTable: "dispatcher_pin_colors",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_dispatcher_pin_configurations_dispatcher_pin_icons_icon_id",
                table: "dispatcher_pin_configurations",
                column: "icon_id",
                principalTable: "dispatcher_pin_icons",
                principalColumn: "id");

            // Adding this key requires the loads table to exist with an id column of a type
            // compatible with the text load_id.
            migrationBuilder.AddForeignKey(
                name: "fk_load_logs_loads_load_id",
                table: "load_logs",
                column: "load_id",
                principalTable: "loads",
                principalColumn: "id");

            // The principal tables customer, employee, name and vendor use singular names, unlike
            // the plural tables this migration creates, so renaming either side means changing
            // these constraints too.
            migrationBuilder.AddForeignKey(
                name: "fk_locations_customer_customer_id",
                table: "locations",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_locations_employee_employee_id",
                table: "locations",
                column: "employee_id",
                principalTable: "employee",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_locations_name_name_id",
                table: "locations",
                column: "name_id",
                principalTable: "name",
                principalColumn: "id");

            // Both the column and the principal key are integers, and the principal table is
            // created earlier in this method, so this link depends only on this migration.
            migrationBuilder.AddForeignKey(
                name: "fk_locations_postal_codes_postal_code_id",
                table: "locations",
                column: "postal_code_id",
                principalTable: "postal_codes",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_locations_vendor_vendor_id",
                table: "locations",
                column: "vendor_id",
                principalTable: "vendor",
                principalColumn: "id");
        }

        /// <summary>
        /// Reverses the tables and the shipments column from Up. Explicit DropForeignKey and
        /// DropIndex calls are not needed, because dropping a table in PostgreSQL also drops its
        /// own constraints and indexes.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Goes first because it holds foreign keys to dispatcher_pin_colors and
            // dispatcher_pin_icons. Dropping those two tables while this one still referenced them
            // would fail.
            migrationBuilder.DropTable(
                name: "dispatcher_pin_configurations");

            migrationBuilder.DropTable(
                name: "invoice_attributes");

            // load_logs only references loads, which stays in place, so it can be dropped at any
            // point in this method.
            migrationBuilder.DropTable(
                name: "load_logs");

            migrationBuilder.DropTable(
                name: "work_order_attributes");

            // Safe to drop here only because dispatcher_pin_configurations, the one table that
            // references it, is already gone.
            migrationBuilder.DropTable(
                name: "dispatcher_pin_colors");

            migrationBuilder.DropTable(
                name: "dispatcher_pin_icons");

            // Removing the column deletes every stored shipment date. Running Up again re-adds the
            // column but does not restore the old values.
            migrationBuilder.DropColumn(
                name: "date",
                table: "shipments");

            // locations must go before postal_codes because locations.postal_code_id references
            // postal_codes.id.
            migrationBuilder.DropTable(
                name: "locations");

            // Last step; nothing remaining in the schema points at postal_codes once locations is
            // gone.
            migrationBuilder.DropTable(
                name: "postal_codes");
        }
    }
}
