/*
 * Entity Framework Core migration that adds row-level triggers to the invoice, invoice_posted,
 * work_order and work_order_posted tables, so every insert, update or delete calls the database
 * function data_change_notification_id; Down drops them again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    using CalvaTra.Server.Data.CompanyDb.Repositories;

    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220301154212_Sales_Triggers")]
    public partial class Sales_Triggers : Migration
    {
        /// <summary>
        /// The function data_change_notification_id must already exist, because CREATE TRIGGER
        /// fails when its EXECUTE FUNCTION target is missing.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // AFTER with FOR EACH ROW means a statement changing 3 rows fires the function 3
            // times, once the change has been applied.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_invoice
    AFTER INSERT OR UPDATE OR DELETE
    ON invoice
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");


            migrationBuilder.Sql(@"
CREATE TRIGGER update_invoice_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON invoice_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");


            migrationBuilder.Sql(@"
CREATE TRIGGER update_work_order
    AFTER INSERT OR UPDATE OR DELETE
    ON work_order
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");


            migrationBuilder.Sql(@"
CREATE TRIGGER update_work_order_posted
    AFTER INSERT OR UPDATE OR DELETE
    ON work_order_posted
    FOR EACH ROW
    EXECUTE FUNCTION data_change_notification_id();
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS keeps Down from failing when a trigger is already gone, and the shared
            // function itself is left in place.
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_invoice ON invoice;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_invoice_posted ON invoice_posted;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_work_order ON work_order;");
            migrationBuilder.Sql("DROP TRIGGER IF EXISTS update_work_order_posted ON work_order_posted;");
        }
    }
}
