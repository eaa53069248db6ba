using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(Repositories.CompanyDbContext))]
    [Migration("20220124192534_Work_Order_Conversion_Trigger")]
    public partial class Work_Order_Conversion_Trigger : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION convert_work_order_to_invoice()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
	DECLARE converting_work_order work_order%ROWTYPE;
	BEGIN
		SELECT * FROM work_order WHERE work_order.id = new.orig_order_id LIMIT 1 INTO converting_work_order;
		-- first be sure that we are converting from a work order
		IF converting_work_order.id IS NOT Null THEN
			-- move shipment dates over
			INSERT INTO invoice_shipments(
				invoice_id, shipment_id, item_id, id, added, row_version, updated
			)
			SELECT new.id, shipment_id, item_id, id, added, row_version, updated
			FROM work_order_shipments
			WHERE work_order_id = converting_work_order.id;
			-- copy over forms
			UPDATE invoice SET forms = converting_work_order.forms WHERE id = new.id;
		END IF;
		RETURN new;
	END;
$BODY$;

CREATE TRIGGER work_order_to_invoice
    AFTER INSERT
    ON invoice
    FOR EACH ROW
    EXECUTE FUNCTION convert_work_order_to_invoice();
", suppressTransaction: false);

            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION data_change_notification_id()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
 
DECLARE 
  notification JSON;
BEGIN
	notification = json_build_object(
		'Table',TG_TABLE_NAME,
		'Action', TG_OP,
		'Data', CASE WHEN TG_OP = 'DELETE' THEN old.id ELSE new.id END);
		
	PERFORM pg_notify('data_change', notification::TEXT);
  RETURN NEW;
END
$BODY$;
", suppressTransaction: false);

            migrationBuilder.Sql(@"
CREATE TRIGGER update_item
    AFTER INSERT OR UPDATE OR DELETE
    ON item
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
", suppressTransaction: false);

            migrationBuilder.Sql(@"
CREATE TRIGGER update_item_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON item_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
", suppressTransaction: false);

            migrationBuilder.Sql(@"
CREATE TRIGGER update_customer
    AFTER INSERT OR UPDATE OR DELETE
    ON customer
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
", suppressTransaction: false);

            migrationBuilder.Sql(@"
CREATE TRIGGER update_customer_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON customer_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
", suppressTransaction: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
DROP TRIGGER IF EXISTS work_order_to_invoice ON invoice;
DROP FUNCTION IF EXISTS convert_work_order_to_invoice();
", suppressTransaction: false);

            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_item ON item;", suppressTransaction: false);
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_item_posted ON item_posted;", suppressTransaction: false);

            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_customer ON customer;", suppressTransaction: false);
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_customer_posted ON customer_posted;", suppressTransaction: false);

            migrationBuilder.Sql("DROP FUNCTION IF EXISTS data_change_notification_id();", suppressTransaction: false);
        }
    }
}
