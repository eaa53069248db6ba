/*
 * Entity Framework Core migration for CompanyDbContext that renames customer's mail_invoice column
 * to contact_type and zeroes general-ledger account ids on rows whose unit matches a fixed set of
 * codes.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201104194243_Rename_Mail_Invoice_and_Zero_GL_Ids")]
    public partial class Rename_Mail_Invoice_and_Zero_GL_Ids : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps the column's existing values; only its name changes.
            migrationBuilder.RenameColumn(
                name: "mail_invoice",
                newName: "contact_type",
                table: "customer");

            // Three UPDATEs cover invoice_detail, work_order_detail and item. A unit matches if it
            // ends in '&' (for example 'A&') or equals a listed code such as 'H3'. The <> 0 test
            // skips rows already zero.
            migrationBuilder.Sql(
                @"
                UPDATE invoice_detail
                SET gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND gl_account_id <> 0;
	
                UPDATE work_order_detail
                SET gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND gl_account_id <> 0;
	
                UPDATE item
                SET sale_gl_account_id = 0
                WHERE (unit LIKE '%&' OR unit IN ('H', 'H0', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'H7', 'H8', 'H9', 'J', '*', '\', 'BP', '=A'))
	                AND sale_gl_account_id <> 0;
            ");
        }

        /// <summary>
        /// Down only reverses the rename; the zeroed account ids stay zero.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "contact_type",
                newName: "mail_invoice",
                table: "customer");
        }
    }
}
