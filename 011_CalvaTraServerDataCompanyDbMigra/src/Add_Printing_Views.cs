/*
 * An Entity Framework Core migration that builds PostgreSQL views for printing invoices and work
 * orders, and removes them again on rollback. Two materialized views hold fixed code-to-label
 * lookups, one for payment types and one for unit print modes. Payment views join deposit detail
 * rows to the payment lookup. Header views roll those payments up as JSON next to customer,
 * ship-to and salesperson data. Detail views use each line's unit to blank or drop columns. The
 * statements run in dependency order, so each view is created after the views it reads from.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220323203132_Add_Printing_Views")]
    public partial class Add_Printing_Views : Migration
    {
        /// <summary>
        /// Creates the views in an order where every view is defined after the views it selects
        /// from: lookups first, payments before the headers that aggregate them, then the detail
        /// views.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A materialized view over a VALUES list stores these fourteen code/label pairs as
            // rows, so other views can join a one-character pay type code to its description.
            migrationBuilder.Sql(@"
CREATE MATERIALIZED VIEW payment_types AS
WITH pay_types (id, description) AS (
	VALUES
		('#', 'Check'),
		('A', 'American Express'),
		('C', 'Cash'),
		('D', 'Discover'),
		('E', 'Electronic Funds Transfer'),
		('F', 'Foreign Check'),
		('I', 'Integrated Payment'),
		('M', 'MasterCard'),
		('O', 'Order Pre-Payment'),
		('S', 'Save Card Token'),
		('T', 'Debit Card'),
		('U', 'Use Saved Token'),
		('V', 'Visa'),
		('X', 'External Payment/Unknown Type')
)
SELECT * FROM pay_types;
			");

            // Maps a unit code to how a detail line prints. Both 'N' and '^' map to 'Hide'. Any
            // unit not listed falls back to 'Print' in the detail views.
            migrationBuilder.Sql(@"
CREATE MATERIALIZED VIEW unit_print_modes AS
WITH units (id, print_mode) AS (
	VALUES
		('J', 'JobTotal'),
		('N', 'Hide'),
		('^', 'Hide'),
		('Q', 'HideQuantityPrice'),
		('W', 'HideAmountPrice'),
		('*', 'Subtotal')
)
SELECT * FROM units;
			");

            // Pulls operator, pay type and transaction id out of the JSON column as text with ->>.
            // The LEFT JOINs keep a detail row even when no deposit or pay type matches, leaving
            // those columns NULL. Rows whose discount_earned is 'o' are left to the work order
            // view. A NULL discount_earned satisfies neither filter, so it appears in neither
            // view.
            migrationBuilder.Sql(@"
CREATE VIEW print_invoice_payments AS
SELECT p.id, p.date, d.invoice_id,
    tendered_details ->> 'operator' AS operator, tendered_details ->> 'pay_type_id' AS pay_type_id,
    payment_types.description AS pay_type_description,
    tendered_details ->> 'transaction_id' AS transaction_id, payment_applied, discount_applied
FROM deposit_detail AS d
LEFT JOIN deposit AS p ON p.id = d.id
LEFT JOIN payment_types ON payment_types.id = tendered_details ->> 'pay_type_id'
WHERE discount_earned <> 'o';
			");

            // Mirrors the invoice payment view but keeps only rows with discount_earned = 'o'. The
            // column is still named invoice_id, and print_work_orders matches it against work
            // order ids.
            migrationBuilder.Sql(@"
CREATE VIEW print_work_order_payments AS
SELECT p.id, p.date, d.invoice_id,
    tendered_details ->> 'operator' AS operator, tendered_details ->> 'pay_type_id' AS pay_type_id,
    payment_types.description AS pay_type_description,
    tendered_details ->> 'transaction_id' AS transaction_id, payment_applied, discount_applied
FROM deposit_detail AS d
LEFT JOIN deposit AS p ON p.id = d.id
LEFT JOIN payment_types ON payment_types.id = tendered_details ->> 'pay_type_id'
WHERE discount_earned = 'o';
			");

            // The subquery collects this invoice's payment rows into a JSON array. Because
            // json_agg returns NULL over no rows, an invoice with no payments gets NULL rather
            // than an empty array. For example, 'Springfield', 'IL', '62701' and zip_ext '1234'
            // give 'Springfield, IL 62701-1234'. An empty or NULL zip_ext drops the hyphen, but a
            // NULL city, state or zip id makes the whole string NULL. The system_setup join is not
            // tied to the invoice, so the same message is attached to every row.
            migrationBuilder.Sql(@"
CREATE VIEW print_invoices AS
SELECT i.id, i.date, customer_id, resolve_name(c.name) AS name, c.attention,
    c.street_address, cz.city || ', ' || cz.state || ' ' || cz.id || CASE WHEN c.zip_ext > '' THEN '-' || c.zip_ext ELSE '' END AS city_state_zip,
    c.office_phone, c.home_phone, c.email,
    i.ship_to_name_id, resolve_name(n.full_name) AS ship_to_name, n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address, nz.city || ', ' || nz.state || ' ' || nz.id || CASE WHEN n.zip_ext > '' THEN '-' || n.zip_ext ELSE '' END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone, n.email AS ship_to_email,
    slip_number, i.salesperson_id, resolve_name(s.name) AS sales_person_name,
    i.tax_status, i.ship_via, customer_po_number, orig_order_id, order_date, i.terms, total_invoice, total_cost, back_order_amount_held,
    due_date, discount_date, discount_amount, remark, delivery_date, date_back_ordered, job_id, operator, forms,
    system_setup.ar_invoice_message AS message,
    (SELECT json_agg(print_invoice_payments) AS payments FROM print_invoice_payments WHERE invoice_id = i.id)
FROM invoice AS i
LEFT JOIN customer AS c ON c.id = i.customer_id
LEFT JOIN zip_code AS cz ON cz.id = c.zip_code_id
LEFT JOIN name AS n ON n.id = i.ship_to_name_id
LEFT JOIN zip_code AS nz ON nz.id = n.zip_code_id
LEFT JOIN salesperson AS s ON s.id = i.salesperson_id
LEFT JOIN system_setup ON system_setup.id = '#';
			");

            // The same column layout as print_invoices, read from work_order and aggregating
            // print_work_order_payments, so one print layout can serve both.
            migrationBuilder.Sql(@"
CREATE VIEW print_work_orders AS
SELECT i.id, i.date, customer_id, resolve_name(c.name) AS name, c.attention,
    c.street_address, cz.city || ', ' || cz.state || ' ' || cz.id || CASE WHEN c.zip_ext > '' THEN '-' || c.zip_ext ELSE '' END AS city_state_zip,
    c.office_phone, c.home_phone, c.email,
    i.ship_to_name_id, resolve_name(n.full_name) AS ship_to_name, n.attention AS ship_to_attention,
    n.street_address AS ship_to_street_address, nz.city || ', ' || nz.state || ' ' || nz.id || CASE WHEN n.zip_ext > '' THEN '-' || n.zip_ext ELSE '' END AS ship_to_city_state_zip,
    n.phone AS ship_to_phone, n.email AS ship_to_email,
    slip_number, i.salesperson_id, resolve_name(s.name) AS sales_person_name,
    i.tax_status, i.ship_via, customer_po_number, orig_order_id, order_date, i.terms, total_invoice, total_cost, back_order_amount_held,
    due_date, discount_date, discount_amount, remark, delivery_date, date_back_ordered, job_id, operator, forms,
    system_setup.ar_invoice_message AS message,
    (SELECT json_agg(print_work_order_payments) AS payments FROM print_work_order_payments WHERE invoice_id = i.id)
FROM work_order AS i
LEFT JOIN customer AS c ON c.id = i.customer_id
LEFT JOIN zip_code AS cz ON cz.id = c.zip_code_id
LEFT JOIN name AS n ON n.id = i.ship_to_name_id
LEFT JOIN zip_code AS nz ON nz.id = n.zip_code_id
LEFT JOIN salesperson AS s ON s.id = i.salesperson_id
LEFT JOIN system_setup ON system_setup.id = '#';
			");

            // Each LATERAL step reads from the one before it. pm replaces a missing print mode
            // with 'Print'. qar then blanks columns whose category name appears in the mode, using
            // case-sensitive LIKE. For example, 'HideQuantityPrice' clears both quantities and
            // both prices but keeps amount, while 'HideAmountPrice' clears amount and the prices.
            // 'JobTotal', 'Subtotal' and 'Print' show everything. Zero cost, account, price,
            // quantity and amount values become NULL so they print blank. A weight that is empty
            // after removing spaces becomes NULL, and any other weight is cast to numeric. An
            // empty JobClassId also becomes NULL. Lines in 'Hide' mode are removed entirely by the
            // WHERE clause.
            migrationBuilder.Sql(@"
CREATE VIEW print_invoice_details AS
SELECT d.id, line_num, item.id AS item_id, COALESCE(description, d.item_id) AS description,
    d.unit, pm.print_mode,
    qar.ordered_quantity, qar.shipped_quantity,
    qar.list_price, qar.sell_price, qar.amount, 
    CASE WHEN cost <> 0 THEN cost END AS cost, 
    CASE WHEN gl_account_id <> 0 THEN gl_account_id END AS gl_account_id, 
    taxable_and_weight ->> 'taxable' AS taxable, 
    CASE WHEN REPLACE(taxable_and_weight ->> 'weight', ' ', '') <> '' THEN (taxable_and_weight ->> 'weight')::numeric END AS weight,
    quote_pricing ->> 'group_id' AS group_id, 
    quote_pricing ->> 'is_auto_ordered' AS is_auto_ordered, 
    quote_pricing ->> 'is_priced_by_item' AS is_priced_by_item, 
    quote_pricing ->> 'is_revision_changed' AS is_revision_changed, 
    CASE WHEN job_class_id_and_serial_numbers ->> 'JobClassId' <> '' THEN job_class_id_and_serial_numbers ->> 'JobClassId' END AS job_class_id,
    job_class_id_and_serial_numbers -> 'lot_numbers' AS lot_numbers,
    job_class_id_and_serial_numbers -> 'serial_numbers' AS serial_numbers
FROM invoice_detail AS d
LEFT JOIN unit_print_modes ON unit_print_modes.id = d.unit
LEFT JOIN item ON item.id = d.item_id,
LATERAL (SELECT COALESCE(print_mode, 'Print') AS print_mode) pm,
LATERAL 
    (SELECT
        CASE WHEN pm.print_mode NOT LIKE '%Amount%' THEN CASE WHEN amount <> 0 THEN amount END END AS amount, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN d.list_price <> 0 THEN d.list_price END END AS list_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN sell_price <> 0 THEN sell_price END END AS sell_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN sell_quantity <> 0 THEN sell_quantity END END AS shipped_quantity, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN ordered_quantity <> 0 THEN ordered_quantity END END AS ordered_quantity
    ) qar
WHERE pm.print_mode <> 'Hide';
			");

            // Identical logic to print_invoice_details, applied to work_order_detail rows.
            migrationBuilder.Sql(@"
CREATE VIEW print_work_order_details AS
SELECT d.id, line_num, item.id AS item_id, COALESCE(description, d.item_id) AS description,
    d.unit, pm.print_mode,
    qar.ordered_quantity, qar.shipped_quantity,
    qar.list_price, qar.sell_price, qar.amount, 
    CASE WHEN cost <> 0 THEN cost END AS cost, 
    CASE WHEN gl_account_id <> 0 THEN gl_account_id END AS gl_account_id, 
    taxable_and_weight ->> 'taxable' AS taxable, 
    CASE WHEN REPLACE(taxable_and_weight ->> 'weight', ' ', '') <> '' THEN (taxable_and_weight ->> 'weight')::numeric END AS weight,
    quote_pricing ->> 'group_id' AS group_id, 
    quote_pricing ->> 'is_auto_ordered' AS is_auto_ordered, 
    quote_pricing ->> 'is_priced_by_item' AS is_priced_by_item, 
    quote_pricing ->> 'is_revision_changed' AS is_revision_changed, 
    CASE WHEN job_class_id_and_serial_numbers ->> 'JobClassId' <> '' THEN job_class_id_and_serial_numbers ->> 'JobClassId' END AS job_class_id,
    job_class_id_and_serial_numbers -> 'lot_numbers' AS lot_numbers,
    job_class_id_and_serial_numbers -> 'serial_numbers' AS serial_numbers
FROM work_order_detail AS d
LEFT JOIN unit_print_modes ON unit_print_modes.id = d.unit
LEFT JOIN item ON item.id = d.item_id,
LATERAL (SELECT COALESCE(print_mode, 'Print') AS print_mode) pm,
LATERAL 
    (SELECT
        CASE WHEN pm.print_mode NOT LIKE '%Amount%' THEN CASE WHEN amount <> 0 THEN amount END END AS amount, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN d.list_price <> 0 THEN d.list_price END END AS list_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Price%' THEN CASE WHEN sell_price <> 0 THEN sell_price END END AS sell_price, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN sell_quantity <> 0 THEN sell_quantity END END AS shipped_quantity, 
        CASE WHEN pm.print_mode NOT LIKE '%Quantity%' THEN CASE WHEN ordered_quantity <> 0 THEN ordered_quantity END END AS ordered_quantity
    ) qar
WHERE pm.print_mode <> 'Hide';
			");
        }

        /// <summary>
        /// Drops the views in reverse of creation order. PostgreSQL refuses to drop a view that
        /// another view still depends on when CASCADE is not given.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The detail views depend only on unit_print_modes, so they can be dropped first. The
            // header views must go before the payment views they aggregate.
            migrationBuilder.Sql("DROP VIEW print_work_order_details;");
            migrationBuilder.Sql("DROP VIEW print_invoice_details;");
            migrationBuilder.Sql("DROP VIEW print_work_orders;");
            migrationBuilder.Sql("DROP VIEW print_invoices;");
            migrationBuilder.Sql("DROP VIEW print_work_order_payments;");
            migrationBuilder.Sql("DROP VIEW print_invoice_payments;");
            // The lookup materialized views go last, once no remaining view reads them.
            migrationBuilder.Sql("DROP MATERIALIZED VIEW unit_print_modes;");
            migrationBuilder.Sql("DROP MATERIALIZED VIEW payment_types;");
        }
    }
}
