/*
 * Creates thirteen PostgreSQL tables when applied and drops the same thirteen when reverted. The
 * tables cover cabinet definitions and formulas, cabinet orders, and shop orders with their units,
 * part lines and posted totals. They also cover sales leads with two code lists, form templates
 * and user authorization records. The attributes bind the migration to CompanyDbContext and give
 * it the identifier by which the runner orders it among that context's migrations and records it
 * once applied. Up and Down share no state: the runner calls Up going forward and Down when
 * rolling back past this migration. Each table gets only a primary key, with no foreign keys,
 * indexes, defaults or checks, so cross-table ids are not enforced by the database.
 */
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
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
        /// Runs the thirteen CreateTable calls in sequence, each becoming one CREATE TABLE
        /// statement. Column names come from the anonymous object's property names, SQL types from
        /// the type argument, and nullable: false becomes NOT NULL. The order carries no
        /// dependency, because no table refers to another. A plain CREATE TABLE fails if a table of
        /// that name already exists. EF Core runs a migration in a transaction by default, and
        /// PostgreSQL can roll back DDL, so a failure part way leaves none of the earlier tables
        /// behind.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Rows are keyed by a text id that the caller must supply, since nothing generates it.
            // Sizes, margins, stiles, rails and price lists are nullable text, so the database
            // neither parses nor range-checks them, and any numeric reading of them happens in
            // application code. The four *_charge_percent columns are numeric NOT NULL and the
            // door, drawer, hinge and shelf counts are integer NOT NULL, all with no default, so a
            // raw INSERT that omits one is rejected. A 32-bit integer count tops out at
            // 2,147,483,647.
            migrationBuilder.CreateTable(
                name: "cabinet",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    minimum_width = table.Column<string>(type: "text", nullable: true),
                    maximum_width = table.Column<string>(type: "text", nullable: true),
                    width_prices1 = table.Column<string>(type: "text", nullable: true),
                    width_prices2 = table.Column<string>(type: "text", nullable: true),
                    heights = table.Column<string>(type: "text", nullable: true),
                    depths = table.Column<string>(type: "text", nullable: true),
                    over_height_charge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    under_height_charge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    over_depth_charge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    under_depth_charge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    premiums = table.Column<string>(type: "text", nullable: true),
                    front_frame_premiums = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    note1 = table.Column<string>(type: "text", nullable: true),
                    note2 = table.Column<string>(type: "text", nullable: true),
                    note3 = table.Column<string>(type: "text", nullable: true),
                    width = table.Column<string>(type: "text", nullable: true),
                    height = table.Column<string>(type: "text", nullable: true),
                    depth = table.Column<string>(type: "text", nullable: true),
                    left_margin = table.Column<string>(type: "text", nullable: true),
                    right_margin = table.Column<string>(type: "text", nullable: true),
                    left_scribe = table.Column<string>(type: "text", nullable: true),
                    right_scribe = table.Column<string>(type: "text", nullable: true),
                    left_stile = table.Column<string>(type: "text", nullable: true),
                    right_stile = table.Column<string>(type: "text", nullable: true),
                    center_stile1 = table.Column<string>(type: "text", nullable: true),
                    center_stile2 = table.Column<string>(type: "text", nullable: true),
                    center_stile3 = table.Column<string>(type: "text", nullable: true),
                    left_partition = table.Column<string>(type: "text", nullable: true),
                    right_partition = table.Column<string>(type: "text", nullable: true),
                    doors = table.Column<int>(type: "integer", nullable: false),
                    shallow_drawers = table.Column<int>(type: "integer", nullable: false),
                    hinges = table.Column<int>(type: "integer", nullable: false),
                    shelves = table.Column<int>(type: "integer", nullable: false),
                    door_hardware = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_hardware = table.Column<string>(type: "text", nullable: true),
                    hinging = table.Column<string>(type: "text", nullable: true),
                    finished_sides = table.Column<string>(type: "text", nullable: true),
                    cut_list = table.Column<string>(type: "text", nullable: true),
                    accessory_groups = table.Column<string>(type: "text", nullable: true),
                    top_margin = table.Column<string>(type: "text", nullable: true),
                    bottom_margin = table.Column<string>(type: "text", nullable: true),
                    top_rail = table.Column<string>(type: "text", nullable: true),
                    bottom_rail = table.Column<string>(type: "text", nullable: true),
                    cutout_width = table.Column<string>(type: "text", nullable: true),
                    cutout_height = table.Column<string>(type: "text", nullable: true),
                    off_floor = table.Column<string>(type: "text", nullable: true),
                    field48 = table.Column<string>(type: "text", nullable: true),
                    centerline1 = table.Column<string>(type: "text", nullable: true),
                    centerline2 = table.Column<string>(type: "text", nullable: true),
                    field51 = table.Column<string>(type: "text", nullable: true),
                    field52 = table.Column<string>(type: "text", nullable: true),
                    proposed_prices1 = table.Column<string>(type: "text", nullable: true),
                    proposed_prices2 = table.Column<string>(type: "text", nullable: true),
                    field55 = table.Column<string>(type: "text", nullable: true),
                    field56 = table.Column<string>(type: "text", nullable: true),
                    field57 = table.Column<string>(type: "text", nullable: true),
                    field58 = table.Column<string>(type: "text", nullable: true),
                    field59 = table.Column<string>(type: "text", nullable: true),
                    note4 = table.Column<string>(type: "text", nullable: true),
                    note5 = table.Column<string>(type: "text", nullable: true),
                    special_note1 = table.Column<string>(type: "text", nullable: true),
                    special_note_links1 = table.Column<string>(type: "text", nullable: true),
                    special_note2 = table.Column<string>(type: "text", nullable: true),
                    special_note_links2 = table.Column<string>(type: "text", nullable: true),
                    door_note1 = table.Column<string>(type: "text", nullable: true),
                    door_note_links1 = table.Column<string>(type: "text", nullable: true),
                    door_note2 = table.Column<string>(type: "text", nullable: true),
                    door_note_links2 = table.Column<string>(type: "text", nullable: true),
                    deep_drawers = table.Column<int>(type: "integer", nullable: false),
                    deep_drawer_hardware = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The constraint named pk_cabinet sits on the text id. Under a deterministic
                    // collation, "B12" and "b12" are two different keys, while inserting "B12"
                    // twice fails with a unique violation instead of replacing the first row.
                    table.PrimaryKey("pk_cabinet", x => x.id);
                });

            // A six-column table keyed by a caller-supplied text id, with all five other columns
            // nullable text. No foreign key ties it to cabinet_formula_detail or any other table,
            // so deleting a row here leaves untouched any rows elsewhere that carry the same id.
            migrationBuilder.CreateTable(
                name: "cabinet_formula",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    field1 = table.Column<string>(type: "text", nullable: true),
                    field2 = table.Column<string>(type: "text", nullable: true),
                    field3 = table.Column<string>(type: "text", nullable: true),
                    field4 = table.Column<string>(type: "text", nullable: true),
                    field5 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_cabinet_formula makes id unique and non-null. A second insert with an
                    // existing id is rejected rather than merged, so writing over a formula means
                    // updating the row.
                    table.PrimaryKey("pk_cabinet_formula", x => x.id);
                });

            // Keyed by the pair id and line_num, both bigint NOT NULL and both supplied by the
            // caller, because neither has a value-generation annotation. item_id, formula and the
            // two fieldN columns are free text, and formula is stored only as text, so the
            // database neither evaluates nor validates it.
            migrationBuilder.CreateTable(
                name: "cabinet_formula_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    formula = table.Column<string>(type: "text", nullable: true),
                    field8 = table.Column<string>(type: "text", nullable: true),
                    field9 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key puts id first. Rows (5, 1) and (5, 2) can coexist, but a
                    // second (5, 1) is rejected. Because id is the leading column of the key's
                    // B-tree index, that index also serves lookups filtered on id alone.
                    table.PrimaryKey("pk_cabinet_formula_detail", x => new { x.id, x.line_num });
                });

            // The bigint id is GENERATED BY DEFAULT AS IDENTITY. An insert without an id gets the
            // next sequence value, starting at 1 in a new table. An insert that supplies its own
            // id is accepted but does not advance the sequence. sales_lead_id and invoice_id are
            // bigint NOT NULL with no foreign key, so a value of 0 is accepted even though a
            // generated sales_lead id starts at 1. The money columns are unconstrained numeric,
            // and all nine DateTime columns, from date to assembled, are NOT NULL.
            migrationBuilder.CreateTable(
                name: "cabinet_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    sales_lead_id = table.Column<long>(type: "bigint", nullable: false),
                    zone = table.Column<string>(type: "text", nullable: true),
                    material_order = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    cabinet_style = table.Column<string>(type: "text", nullable: true),
                    door_style = table.Column<string>(type: "text", nullable: true),
                    wood_species = table.Column<string>(type: "text", nullable: true),
                    stain_color = table.Column<string>(type: "text", nullable: true),
                    paint_color = table.Column<string>(type: "text", nullable: true),
                    laminate_selection = table.Column<string>(type: "text", nullable: true),
                    hardware = table.Column<string>(type: "text", nullable: true),
                    production_number = table.Column<string>(type: "text", nullable: true),
                    charge_to_code1 = table.Column<string>(type: "text", nullable: true),
                    charge_to_code2 = table.Column<string>(type: "text", nullable: true),
                    job_name = table.Column<string>(type: "text", nullable: true),
                    job_note1 = table.Column<string>(type: "text", nullable: true),
                    job_note2 = table.Column<string>(type: "text", nullable: true),
                    charge_amount2 = table.Column<decimal>(type: "numeric", nullable: false),
                    charge_amount1 = table.Column<decimal>(type: "numeric", nullable: false),
                    contract_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shop_value = table.Column<decimal>(type: "numeric", nullable: false),
                    scheduled_delivery = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    confirmed = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    ready_to_cut = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    cut = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    shipped = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    billed = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    total_net_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    formica_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    appliances_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    other_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    charge_notes = table.Column<string>(type: "text", nullable: true),
                    load_track = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    corian_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    assembled = table.Column<DateTime>(type: "timestamp without time zone", nullable: false)
                },
                constraints: table =>
                {
                    // pk_cabinet_order sits on the identity id. Sequence values consumed by a
                    // failed or rolled-back insert are not returned, so ids can show gaps such as
                    // 1, 2, 4. The timestamp columns store a wall-clock reading with no offset, so
                    // a value comes back with the same clock reading regardless of the reader's
                    // time zone.
                    table.PrimaryKey("pk_cabinet_order", x => x.id);
                });

            // The widest table here: one identity bigint key, many nullable text option columns,
            // and NOT NULL integer and numeric columns. The numeric columns have no precision or
            // scale, so PostgreSQL keeps each value at the scale it was written with; 12.5 and
            // 12.50 are stored as given. A *_percent column holds just the number, so the code
            // that reads and writes it sets its unit. The change_count_* integers and amount_per_*
            // numerics are stored side by side, and the database computes no totals from them.
            // cabinet_order_id is a plain bigint with no foreign key.
            migrationBuilder.CreateTable(
                name: "cabinet_shop_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    cabinet_order_id = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    note1 = table.Column<string>(type: "text", nullable: true),
                    note2 = table.Column<string>(type: "text", nullable: true),
                    ship_to1 = table.Column<string>(type: "text", nullable: true),
                    ship_to2 = table.Column<string>(type: "text", nullable: true),
                    ship_to3 = table.Column<string>(type: "text", nullable: true),
                    ship_to4 = table.Column<string>(type: "text", nullable: true),
                    door_code = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    job_name = table.Column<string>(type: "text", nullable: true),
                    note3 = table.Column<string>(type: "text", nullable: true),
                    room_name = table.Column<string>(type: "text", nullable: true),
                    field15 = table.Column<string>(type: "text", nullable: true),
                    field16 = table.Column<string>(type: "text", nullable: true),
                    material_surcharge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    delivery_charge_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    cabinetry_discount_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    cabinet_style = table.Column<string>(type: "text", nullable: true),
                    interior_material = table.Column<string>(type: "text", nullable: true),
                    front_frame_thickness = table.Column<string>(type: "text", nullable: true),
                    field23 = table.Column<string>(type: "text", nullable: true),
                    field24 = table.Column<string>(type: "text", nullable: true),
                    wood_species = table.Column<string>(type: "text", nullable: true),
                    stain_color = table.Column<string>(type: "text", nullable: true),
                    paint_color = table.Column<string>(type: "text", nullable: true),
                    glaze_color = table.Column<string>(type: "text", nullable: true),
                    misc_list_item1 = table.Column<string>(type: "text", nullable: true),
                    catch_type = table.Column<string>(type: "text", nullable: true),
                    hinge_type = table.Column<string>(type: "text", nullable: true),
                    laminate = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    installer = table.Column<string>(type: "text", nullable: true),
                    counter_tops = table.Column<string>(type: "text", nullable: true),
                    misc_list_item2 = table.Column<string>(type: "text", nullable: true),
                    misc_list_item3 = table.Column<string>(type: "text", nullable: true),
                    misc_net_item1 = table.Column<string>(type: "text", nullable: true),
                    misc_net_item2 = table.Column<string>(type: "text", nullable: true),
                    misc_net_item3 = table.Column<string>(type: "text", nullable: true),
                    change_count_doors = table.Column<int>(type: "integer", nullable: false),
                    change_count_shallow_drawers = table.Column<int>(type: "integer", nullable: false),
                    change_count_hinges = table.Column<int>(type: "integer", nullable: false),
                    change_count_knobs = table.Column<int>(type: "integer", nullable: false),
                    change_count_pulls = table.Column<int>(type: "integer", nullable: false),
                    change_count_backplates = table.Column<int>(type: "integer", nullable: false),
                    change_count_oversize_doors = table.Column<int>(type: "integer", nullable: false),
                    change_count_deep_drawers = table.Column<int>(type: "integer", nullable: false),
                    change_count_catches = table.Column<int>(type: "integer", nullable: false),
                    cabinet_style_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    interior_material_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    front_frame_thickness_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    field53 = table.Column<decimal>(type: "numeric", nullable: false),
                    field54 = table.Column<decimal>(type: "numeric", nullable: false),
                    wood_species_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    stain_color_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    paint_color_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    glaze_color_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_list_item_amount1 = table.Column<decimal>(type: "numeric", nullable: false),
                    catch_type_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    hinge_type_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    laminate_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    delivery_charge_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    installation_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    counter_tops_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_list_item_amount2 = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_list_item_amount3 = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_net_item_amount1 = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_net_item_amount2 = table.Column<decimal>(type: "numeric", nullable: false),
                    misc_net_item_amount3 = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_door = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_shallow_drawer = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_hinge = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_knob = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_pull = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_backplate = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_oversize_door = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_deep_drawer = table.Column<decimal>(type: "numeric", nullable: false),
                    amount_per_catch = table.Column<decimal>(type: "numeric", nullable: false),
                    door_instructions2 = table.Column<string>(type: "text", nullable: true),
                    door_thickness = table.Column<string>(type: "text", nullable: true),
                    door_framing_bead = table.Column<string>(type: "text", nullable: true),
                    door_instructions1 = table.Column<string>(type: "text", nullable: true),
                    door_type = table.Column<string>(type: "text", nullable: true),
                    door_style = table.Column<string>(type: "text", nullable: true),
                    door_edge = table.Column<string>(type: "text", nullable: true),
                    door_raise = table.Column<string>(type: "text", nullable: true),
                    door_hardware = table.Column<string>(type: "text", nullable: true),
                    door_hardware_location = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_instructions2 = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_thickness = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_framing_bead = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_instructions1 = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_type = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_style = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_edge = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_raise = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_hardware = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_hardware_location = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_instructions2 = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_thickness = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_framing_bead = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_instructions1 = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_type = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_style = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_edge = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_raise = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_hardware = table.Column<string>(type: "text", nullable: true),
                    deep_drawer_hardware_location = table.Column<string>(type: "text", nullable: true),
                    field110 = table.Column<string>(type: "text", nullable: true),
                    finish_option1 = table.Column<string>(type: "text", nullable: true),
                    finish_option2 = table.Column<string>(type: "text", nullable: true),
                    finish_option3 = table.Column<string>(type: "text", nullable: true),
                    finish_option4 = table.Column<string>(type: "text", nullable: true),
                    finish_option5 = table.Column<string>(type: "text", nullable: true),
                    finish_option6 = table.Column<string>(type: "text", nullable: true),
                    sheen = table.Column<string>(type: "text", nullable: true),
                    field118 = table.Column<string>(type: "text", nullable: true),
                    field119 = table.Column<string>(type: "text", nullable: true),
                    field120 = table.Column<decimal>(type: "numeric", nullable: false),
                    door_thickness_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_framing_bead_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_instructions_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_type_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_style_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_edge_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_raise_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_hardware_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    door_hardware_location_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    field130 = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_thickness_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_framing_bead_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_instructions_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_type_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_style_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_edge_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_raise_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_hardware_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    shallow_drawer_hardware_location_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    field140 = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_thickness_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_framing_bead_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_instructions_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_type_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_style_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_edge_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_raise_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_hardware_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    deep_drawer_hardware_location_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    field150 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent1 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent2 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent3 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent4 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent5 = table.Column<decimal>(type: "numeric", nullable: false),
                    finish_option_percent6 = table.Column<decimal>(type: "numeric", nullable: false),
                    sheen_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    field158 = table.Column<decimal>(type: "numeric", nullable: false),
                    field159 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // pk_cabinet_shop_order sits on the generated id. If rows are inserted with
                    // explicit ids, the identity sequence still continues from its own last value,
                    // unaffected by those ids. A later generated id can therefore equal an
                    // explicit one and fail this key.
                    table.PrimaryKey("pk_cabinet_shop_order", x => x.id);
                });

            // Holds nine integer counts (doors, shallow and deep drawers, hinges, knobs, pulls,
            // backplates, oversize doors, catches) and three NOT NULL numeric amounts under its
            // own identity id. Each identity column has its own sequence, so this id is generated
            // independently of cabinet_shop_order's id. A posted row and a shop order with equal
            // ids match only if the writer inserted them that way. spare0 is a NOT NULL timestamp
            // with no default.
            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    spare0 = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    doors = table.Column<int>(type: "integer", nullable: false),
                    shallow_drawers = table.Column<int>(type: "integer", nullable: false),
                    hinges = table.Column<int>(type: "integer", nullable: false),
                    knobs = table.Column<int>(type: "integer", nullable: false),
                    pulls = table.Column<int>(type: "integer", nullable: false),
                    backplates = table.Column<int>(type: "integer", nullable: false),
                    oversize_doors = table.Column<int>(type: "integer", nullable: false),
                    deep_drawers = table.Column<int>(type: "integer", nullable: false),
                    catches = table.Column<int>(type: "integer", nullable: false),
                    material_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    accessories_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    front_frame_exempt_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // pk_cabinet_shop_order_posted. Because the identity is BY DEFAULT rather than
                    // ALWAYS, a writer may set the id explicitly, for example to a chosen matching
                    // number, and PostgreSQL accepts it as long as it is unique.
                    table.PrimaryKey("pk_cabinet_shop_order_posted", x => x.id);
                });

            // Keyed by a caller-supplied text id. It repeats the cabinet table's text layout
            // columns and integer counts, and adds quantity, price, change_price and amount as NOT
            // NULL numerics plus NOT NULL calculated and edited timestamps. The database does not
            // derive amount from quantity and price: a row with quantity 2 and price 150 keeps
            // whatever amount the writer stored. cabinet_id is nullable text with no foreign key
            // to cabinet, so it can hold a value with no matching cabinet row.
            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_unit",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    change_price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    premiums = table.Column<string>(type: "text", nullable: true),
                    front_frame_premiums = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    note1 = table.Column<string>(type: "text", nullable: true),
                    note2 = table.Column<string>(type: "text", nullable: true),
                    note3 = table.Column<string>(type: "text", nullable: true),
                    width = table.Column<string>(type: "text", nullable: true),
                    height = table.Column<string>(type: "text", nullable: true),
                    depth = table.Column<string>(type: "text", nullable: true),
                    left_margin = table.Column<string>(type: "text", nullable: true),
                    right_margin = table.Column<string>(type: "text", nullable: true),
                    left_scribe = table.Column<string>(type: "text", nullable: true),
                    right_scribe = table.Column<string>(type: "text", nullable: true),
                    left_stile = table.Column<string>(type: "text", nullable: true),
                    right_stile = table.Column<string>(type: "text", nullable: true),
                    center_stile1 = table.Column<string>(type: "text", nullable: true),
                    center_stile2 = table.Column<string>(type: "text", nullable: true),
                    center_stile3 = table.Column<string>(type: "text", nullable: true),
                    left_partition = table.Column<string>(type: "text", nullable: true),
                    right_partition = table.Column<string>(type: "text", nullable: true),
                    doors = table.Column<int>(type: "integer", nullable: false),
                    shallow_drawers = table.Column<int>(type: "integer", nullable: false),
                    hinges = table.Column<int>(type: "integer", nullable: false),
                    shelves = table.Column<int>(type: "integer", nullable: false),
                    door_hardware = table.Column<string>(type: "text", nullable: true),
                    shallow_drawer_hardware = table.Column<string>(type: "text", nullable: true),
                    hinging = table.Column<string>(type: "text", nullable: true),
                    finished_sides = table.Column<string>(type: "text", nullable: true),
                    cut_list = table.Column<string>(type: "text", nullable: true),
                    accessory_groups = table.Column<string>(type: "text", nullable: true),
                    top_margin = table.Column<string>(type: "text", nullable: true),
                    bottom_margin = table.Column<string>(type: "text", nullable: true),
                    top_rail = table.Column<string>(type: "text", nullable: true),
                    bottom_rail = table.Column<string>(type: "text", nullable: true),
                    cutout_width = table.Column<string>(type: "text", nullable: true),
                    cutout_height = table.Column<string>(type: "text", nullable: true),
                    off_floor = table.Column<string>(type: "text", nullable: true),
                    combine_next_unit = table.Column<string>(type: "text", nullable: true),
                    centerline1 = table.Column<string>(type: "text", nullable: true),
                    centerline2 = table.Column<string>(type: "text", nullable: true),
                    field46 = table.Column<string>(type: "text", nullable: true),
                    field47 = table.Column<string>(type: "text", nullable: true),
                    calculated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    edited = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    note4 = table.Column<string>(type: "text", nullable: true),
                    note5 = table.Column<string>(type: "text", nullable: true),
                    special_note1 = table.Column<string>(type: "text", nullable: true),
                    special_note_links1 = table.Column<string>(type: "text", nullable: true),
                    special_note2 = table.Column<string>(type: "text", nullable: true),
                    special_note_links2 = table.Column<string>(type: "text", nullable: true),
                    door_note1 = table.Column<string>(type: "text", nullable: true),
                    door_note_links1 = table.Column<string>(type: "text", nullable: true),
                    door_note2 = table.Column<string>(type: "text", nullable: true),
                    door_note_links2 = table.Column<string>(type: "text", nullable: true),
                    deep_drawers = table.Column<int>(type: "integer", nullable: false),
                    deep_drawer_hardware = table.Column<string>(type: "text", nullable: true),
                    field62 = table.Column<string>(type: "text", nullable: true),
                    field63 = table.Column<string>(type: "text", nullable: true),
                    field64 = table.Column<string>(type: "text", nullable: true),
                    field65 = table.Column<string>(type: "text", nullable: true),
                    field66 = table.Column<string>(type: "text", nullable: true),
                    field67 = table.Column<string>(type: "text", nullable: true),
                    field68 = table.Column<string>(type: "text", nullable: true),
                    field69 = table.Column<string>(type: "text", nullable: true),
                    field70 = table.Column<string>(type: "text", nullable: true),
                    field71 = table.Column<string>(type: "text", nullable: true),
                    field72 = table.Column<string>(type: "text", nullable: true),
                    field73 = table.Column<string>(type: "text", nullable: true),
                    field74 = table.Column<string>(type: "text", nullable: true),
                    field75 = table.Column<string>(type: "text", nullable: true),
                    field76 = table.Column<string>(type: "text", nullable: true),
                    field77 = table.Column<string>(type: "text", nullable: true),
                    field78 = table.Column<string>(type: "text", nullable: true),
                    cabinet_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_cabinet_shop_order_unit sits on the text id. The text type keeps trailing
                    // spaces, so "U1" and "U1 " are separate keys, and a null id is rejected
                    // because key columns are NOT NULL.
                    table.PrimaryKey("pk_cabinet_shop_order_unit", x => x.id);
                });

            // Keyed by (id, line_num) with neither part generated. width, length, thickness and
            // quantity are NOT NULL numerics rather than text. Unconstrained numeric is exact
            // decimal, so a value such as 0.0625 is stored without binary floating-point rounding
            // and reads back into a .NET decimal unchanged. field85 is the only other column
            // besides item_id.
            migrationBuilder.CreateTable(
                name: "cabinet_shop_order_unit_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    width = table.Column<decimal>(type: "numeric", nullable: false),
                    length = table.Column<decimal>(type: "numeric", nullable: false),
                    thickness = table.Column<decimal>(type: "numeric", nullable: false),
                    field85 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Composite key (id, line_num): one id can have many lines, each line number
                    // at most once per id. The same line_num under different ids, such as (7, 1)
                    // and (8, 1), is allowed.
                    table.PrimaryKey("pk_cabinet_shop_order_unit_detail", x => new { x.id, x.line_num });
                });

            // A lead row with an identity bigint id, contact text columns, and text ids such as
            // lead_source_id, reason_not_sold_id and reason_sold_id. The database does not check
            // those ids against sales_lead_source, sales_lead_status_reason or any other table.
            // The six milestone timestamps from entered to sold are NOT NULL, so a lead not yet
            // contacted or sold still holds some timestamp there. time_entered is free text stored
            // apart from entered, and nothing keeps the two consistent. quoted_amount and
            // sale_amount are NOT NULL numerics.
            migrationBuilder.CreateTable(
                name: "sales_lead",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    office_phone = table.Column<string>(type: "text", nullable: true),
                    county = table.Column<string>(type: "text", nullable: true),
                    job_type = table.Column<string>(type: "text", nullable: true),
                    lead_source_id = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    reason_not_sold_id = table.Column<string>(type: "text", nullable: true),
                    taken_by = table.Column<string>(type: "text", nullable: true),
                    time_entered = table.Column<string>(type: "text", nullable: true),
                    entered = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    assigned = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    contacted = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    meeting = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    quoted = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    sold = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    quoted_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    sale_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    job_type_notes = table.Column<string>(type: "text", nullable: true),
                    lead_source_notes = table.Column<string>(type: "text", nullable: true),
                    reason_not_sold_notes = table.Column<string>(type: "text", nullable: true),
                    note1 = table.Column<string>(type: "text", nullable: true),
                    note2 = table.Column<string>(type: "text", nullable: true),
                    note3 = table.Column<string>(type: "text", nullable: true),
                    note4 = table.Column<string>(type: "text", nullable: true),
                    note5 = table.Column<string>(type: "text", nullable: true),
                    reason_sold_id = table.Column<string>(type: "text", nullable: true),
                    showroom = table.Column<string>(type: "text", nullable: true),
                    field33 = table.Column<string>(type: "text", nullable: true),
                    reason_sold_notes = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_sales_lead sits on the identity id. cabinet_order.sales_lead_id holds
                    // such values with no constraint, so deleting a lead leaves orders carrying
                    // its id unchanged.
                    table.PrimaryKey("pk_sales_lead", x => x.id);
                });

            // A two-column code list: a caller-chosen text id and an optional description. No
            // constraint links it to sales_lead, so renaming or deleting a code does not cascade
            // to lead rows whose text columns hold that code.
            migrationBuilder.CreateTable(
                name: "sales_lead_source",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_sales_lead_source rejects a repeated code. Under a deterministic
                    // collation, codes differing only in case are distinct.
                    table.PrimaryKey("pk_sales_lead_source", x => x.id);
                });

            // Has the same shape as sales_lead_source, a text id and a nullable description, but
            // in its own table. Its codes therefore have their own key space, and the same code
            // may appear in both tables without conflict.
            migrationBuilder.CreateTable(
                name: "sales_lead_status_reason",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_sales_lead_status_reason. Like the other text keys here it is never
                    // generated, so every insert must supply the id.
                    table.PrimaryKey("pk_sales_lead_status_reason", x => x.id);
                });

            // valid_tables and schema are jsonb. PostgreSQL parses the text on insert, rejects
            // malformed JSON, and stores a normalized form that drops whitespace and key order.
            // For a duplicate key only the last value is kept, so {"a":1,"a":2} reads back as
            // {"a": 2}. added and updated are NOT NULL timestamps with no default, so the writer
            // sets them. row_version is bytea declared as a row version, which EF Core treats as a
            // concurrency token compared in the WHERE clause of updates and deletes.
            migrationBuilder.CreateTable(
                name: "form_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    valid_tables = table.Column<string>(type: "jsonb", nullable: true),
                    schema = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // pk_form_templates sits on a caller-supplied text id. The jsonb columns are
                    // not part of any key, so two templates with identical schema and name are
                    // allowed.
                    table.PrimaryKey("pk_form_templates", x => x.id);
                });

            // Stores policies as jsonb under its own text id, with user_id as nullable text. No
            // unique constraint is declared on user_id, so the database allows several rows for
            // one user, none, or a row with no user; the reading code decides which row applies.
            // added, updated and row_version have the same layout and rules as in form_templates.
            migrationBuilder.CreateTable(
                name: "user_authorizations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    policies = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // pk_user_authorizations is the only uniqueness rule on this table. No index
                    // is declared on user_id, so a lookup by user_id cannot use this key's index.
                    table.PrimaryKey("pk_user_authorizations", x => x.id);
                });
        }

        /// <summary>
        /// Reverses Up by dropping the same thirteen tables, in the order Up created them rather
        /// than in reverse. That works because none has a foreign key to another. Each DROP TABLE
        /// discards the table's rows, so rolling back past this migration loses all data in these
        /// tables. Reapplying Up recreates them empty, with identity sequences starting again at 1.
        /// A plain DROP TABLE fails if the table is already gone, stopping the rollback.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops cabinet with its primary key. Text values held elsewhere, such as
            // cabinet_shop_order_unit.cabinet_id, are left as they are, since no constraint links
            // them.
            migrationBuilder.DropTable(
                name: "cabinet");

            // Drops cabinet_formula and its rows. cabinet_formula_detail is dropped by its own
            // call next, because no cascade joins the two.
            migrationBuilder.DropTable(
                name: "cabinet_formula");

            // Drops cabinet_formula_detail. The index behind its (id, line_num) key is removed
            // together with the table, so nothing needs dropping first.
            migrationBuilder.DropTable(
                name: "cabinet_formula_detail");

            // Drops cabinet_order, and with it the identity sequence owned by its id column, so a
            // recreated table starts ids at 1 again.
            migrationBuilder.DropTable(
                name: "cabinet_order");

            // Drops cabinet_shop_order, the table with the most columns in this migration, along
            // with its own identity sequence.
            migrationBuilder.DropTable(
                name: "cabinet_shop_order");

            // Drops cabinet_shop_order_posted together with its identity sequence, which is
            // separate from the one dropped with cabinet_shop_order.
            migrationBuilder.DropTable(
                name: "cabinet_shop_order_posted");

            // Drops cabinet_shop_order_unit. Its keys were caller-supplied text, so no generated
            // numbering is lost with it.
            migrationBuilder.DropTable(
                name: "cabinet_shop_order_unit");

            // Drops cabinet_shop_order_unit_detail. No constraint connects it to
            // cabinet_shop_order_unit, so the order of these two drops makes no difference.
            migrationBuilder.DropTable(
                name: "cabinet_shop_order_unit_detail");

            // Drops sales_lead and its identity sequence. It would succeed even if cabinet_order
            // still existed, because no foreign key points at it.
            migrationBuilder.DropTable(
                name: "sales_lead");

            // Drops sales_lead_source. Its codes held in sales_lead text columns were already
            // removed with the sales_lead drop above.
            migrationBuilder.DropTable(
                name: "sales_lead_source");

            // Drops sales_lead_status_reason. The table holds only a text key and a description,
            // so nothing else is removed with it beyond its primary key.
            migrationBuilder.DropTable(
                name: "sales_lead_status_reason");

            // Drops form_templates, taking its jsonb template data and row_version values with it.
            migrationBuilder.DropTable(
                name: "form_templates");

            // Drops user_authorizations last. After this call, none of the thirteen tables created
            // by Up remain in the database.
            migrationBuilder.DropTable(
                name: "user_authorizations");
        }
    }
}
