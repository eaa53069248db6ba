/*
 * Installs PostgreSQL trigger logic that keeps a weight total on each invoice's and work order's
 * delivery-date row. Up replaces the two delivery-date trigger functions so they also write the
 * weight whenever a delivery date is present. It also adds row triggers on the two detail tables
 * that recompute the same total after any detail change. Both paths share one sum expression, so a
 * change to it must be made in all four places. Down removes only the detail-table triggers.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211130134138_Delivery_Weight_Triggers")]
    public partial class Delivery_Weight_Triggers : Migration
    {
        /// <summary>
        /// CREATE OR REPLACE keeps any trigger already bound to the two delivery-date functions.
        /// Only their bodies change. The detail triggers update existing dates rows and never
        /// insert one, so an order without a delivery date gets no weight. On DELETE, new is null,
        /// so COALESCE(new.id, old.id) falls back to the removed row's id. The RETURN value of an
        /// AFTER row trigger is ignored. SUM over no matching rows gives null, which COALESCE turns
        /// into 0. Example: weights "1.25"×2 and "0.333"×3 give 2.5 + 0.999 = 3.499, which rounds
        /// to 3.50.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // When delivery_date changes, the dates rows are rebuilt. Two nulls count as equal.
            // With a non-null delivery_date, and on each detail insert, update or delete, the
            // weight is set to the sum of weight times quantity over the order's lines (detail
            // rows carry their order's id), with an empty weight read as 0. For example, weight
            // "2.5" and quantity 3 give 7.50.
            migrationBuilder.Sql(@"
-- -- -- -- -- -- -- -- -- -- -- -- --
-- Replace delivery date functions  --
-- -- -- -- -- -- -- -- -- -- -- -- --

CREATE OR REPLACE FUNCTION invoice_delivery_date()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$

declare now date = NOW();
BEGIN
	IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
				id, added, is_deleted, updated, invoice_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE invoice_dates SET weight = (SELECT COALESCE(ROUND(SUM(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.sell_quantity), 2), 0)
			FROM invoice_detail AS d WHERE d.id = new.id)
		WHERE invoice_id = new.id;
	END IF;
	
	RETURN new;
END;
$BODY$;

CREATE OR REPLACE FUNCTION work_order_delivery_date()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$

declare now date = NOW();
BEGIN
	IF new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
				id, added, is_deleted, updated, work_order_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE work_order_dates SET weight = (SELECT COALESCE(ROUND(SUM(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.ordered_quantity), 2), 0)
			FROM work_order_detail AS d WHERE d.id = new.id)
		WHERE work_order_id = new.id;
	END IF;
	
    RETURN new;
END;
$BODY$;

-- -- -- -- -- -- -- -- -- --
-- Create weight triggers  --
-- -- -- -- -- -- -- -- -- --

CREATE OR REPLACE FUNCTION public.update_invoice_weights()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	BEGIN
		UPDATE invoice_dates SET weight = (SELECT COALESCE(ROUND(SUM(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.sell_quantity), 2), 0)
			FROM invoice_detail AS d WHERE d.id = COALESCE(new.id, old.id))
		WHERE invoice_id = COALESCE(new.id, old.id);
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_invoice_weights
    AFTER INSERT OR UPDATE OR DELETE
    ON invoice_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_invoice_weights();
	
CREATE OR REPLACE FUNCTION public.update_work_order_weights()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	BEGIN
		UPDATE work_order_dates SET weight = (SELECT COALESCE(ROUND(SUM(COALESCE(NULLIF(d.taxable_and_weight->>'weight', ''), '0')::decimal * d.ordered_quantity), 2), 0)
			FROM work_order_detail AS d WHERE d.id = COALESCE(new.id, old.id))
		WHERE work_order_id = COALESCE(new.id, old.id);
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_work_order_weights
    AFTER INSERT OR UPDATE OR DELETE
    ON work_order_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_work_order_weights();
");
        }

        /// <summary>
        /// Reverses only the weight triggers. The two delivery-date functions keep the bodies Up
        /// gave them, weight update included.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // CASCADE also drops the update_invoice_weights and update_work_order_weights triggers
            // that depend on these functions. Without it, the DROP would fail while those triggers
            // exist.
            migrationBuilder.Sql(@"
DROP FUNCTION update_invoice_weights CASCADE;
DROP FUNCTION update_work_order_weights CASCADE;
");
        }
    }
}
