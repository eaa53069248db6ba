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
        /// Replaces the delivery date trigger functions and adds weight triggers on the detail
        /// tables. The invoice and work order versions match, except that invoices multiply by
        /// sell_quantity and work orders by ordered_quantity.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // When delivery_date changes, the dates rows are rebuilt with weight 0. Two nulls
            // count as equal. A non-null delivery_date resets weight to 0 on every update. Each
            // detail insert or update then adds weight times quantity, with an empty weight read
            // as 0. For example, weight "2.5" and quantity 3 add 7.50. A total of 0 changes
            // nothing.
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
	IF COALESCE(new.delivery_date, now) <> COALESCE(old.delivery_date, now) THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
				id, added, is_deleted, updated, invoice_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE invoice_dates SET weight = 0 WHERE invoice_id = new.id;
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
	IF COALESCE(new.delivery_date, now) <> COALESCE(old.delivery_date, now) THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
				id, added, is_deleted, updated, work_order_id, type, start_date, end_date, weight)
			VALUES 
				(uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date, 0);
		END IF;
	END IF;
	
	IF new.delivery_date IS NOT Null THEN
		UPDATE work_order_dates SET weight = 0 WHERE work_order_id = new.id;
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
	declare total decimal = ROUND(SUM(COALESCE(NULLIF(new.taxable_and_weight->>'weight', ''), '0')::decimal * new.sell_quantity), 2)::decimal;
	BEGIN
		IF total <> 0 THEN
			UPDATE invoice_dates SET weight = weight + total WHERE invoice_id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_invoice_weights
    AFTER INSERT OR UPDATE
    ON invoice_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_invoice_weights();
	
CREATE OR REPLACE FUNCTION public.update_work_order_weights()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	declare total decimal = ROUND(SUM(COALESCE(NULLIF(new.taxable_and_weight->>'weight', ''), '0')::decimal * new.ordered_quantity), 2)::decimal;
	BEGIN
		IF total <> 0 THEN
			UPDATE work_order_dates SET weight = weight + total WHERE work_order_id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER update_work_order_weights
    AFTER INSERT OR UPDATE 
    ON work_order_detail
    FOR EACH ROW
    EXECUTE FUNCTION update_work_order_weights();
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // CASCADE also drops the triggers that call these functions.
            migrationBuilder.Sql(@"
DROP FUNCTION update_invoice_weights CASCADE;
DROP FUNCTION update_work_order_weights CASCADE;
");
        }
    }
}
