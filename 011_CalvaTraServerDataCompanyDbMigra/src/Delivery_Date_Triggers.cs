/*
 * Adds PostgreSQL triggers that copy the delivery_date of work_order and invoice rows into their
 * date tables. Up installs uuid-ossp, then creates one plpgsql function and row trigger per table;
 * Down removes them in reverse order.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211001205413_Delivery_Date_Triggers")]
    public partial class Delivery_Date_Triggers : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both trigger functions call uuid_generate_v4 from this extension to make the text id
            // of each inserted date row.
            migrationBuilder.Sql("CREATE EXTENSION IF NOT EXISTS \"uuid-ossp\";");
            // When an UPDATE changes delivery_date (IS DISTINCT FROM also counts changes to or
            // from null), every date row of that record is deleted, whatever its type, and one
            // 'Delivery' row starting and ending on the new date is added unless it is null. On
            // INSERT the function only returns the row.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION work_order_delivery_date() RETURNS TRIGGER 
AS
$BODY$
BEGIN
	IF TG_OP = 'UPDATE' AND new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM work_order_dates WHERE work_order_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO work_order_dates(
			id, added, is_deleted, updated, work_order_id, type, start_date, end_date)
			VALUES (uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	   END IF;
   RETURN new;
END;
$BODY$
LANGUAGE plpgsql;

CREATE TRIGGER update_work_order_delivery_dates
BEFORE INSERT OR UPDATE OF delivery_date ON work_order
FOR EACH ROW
EXECUTE PROCEDURE work_order_delivery_date();

CREATE OR REPLACE FUNCTION invoice_delivery_date() RETURNS TRIGGER 
AS
$BODY$
BEGIN
    IF TG_OP = 'UPDATE' AND new.delivery_date IS DISTINCT FROM old.delivery_date THEN
		DELETE FROM invoice_dates WHERE invoice_id = new.id;
		IF new.delivery_date IS NOT null THEN
			INSERT INTO invoice_dates(
			id, added, is_deleted, updated, invoice_id, type, start_date, end_date)
			VALUES (uuid_generate_v4()::text, NOW(), FALSE, NOW(), new.id::bigint, 'Delivery', new.delivery_date, new.delivery_date);
		END IF;
	END IF;
   RETURN new;
END;
$BODY$
LANGUAGE plpgsql;

CREATE TRIGGER update_invoice_delivery_dates
BEFORE INSERT OR UPDATE OF delivery_date ON invoice
FOR EACH ROW
EXECUTE PROCEDURE invoice_delivery_date();
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Triggers go first, because PostgreSQL will not drop a function a trigger still uses
            // without CASCADE.
            migrationBuilder.Sql("DROP TRIGGER update_invoice_delivery_dates ON invoice;");
            migrationBuilder.Sql("DROP TRIGGER update_work_order_delivery_dates ON work_order;");

            migrationBuilder.Sql("DROP FUNCTION invoice_delivery_date;");
            migrationBuilder.Sql("DROP FUNCTION work_order_delivery_date;");

            migrationBuilder.Sql("DROP EXTENSION IF EXISTS \"uuid-ossp\";");
        }
    }
}
