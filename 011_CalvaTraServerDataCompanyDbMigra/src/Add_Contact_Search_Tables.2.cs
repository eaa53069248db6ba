using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CalvaTra.Server.Data.CompanyDb.Repositories.CompanyDbContext))]
    [Migration("20211005205325_Add_Contact_Search_Tables")]
    public partial class Add_Contact_Search_Tables : Migration
    {
        /// <summary>
        /// Undoes the migration's search objects. Every drop omits IF EXISTS, so an object that is
        /// already gone makes the statement fail.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Triggers go first because PostgreSQL will not drop a function that a trigger still
            // uses.
            migrationBuilder.Sql("DROP TRIGGER customer_search_update_trigger ON customer;");
            migrationBuilder.Sql("DROP TRIGGER vendor_search_update_trigger ON vendor;");
            migrationBuilder.Sql("DROP TRIGGER employee_search_update_trigger ON employee;");
            migrationBuilder.Sql("DROP TRIGGER name_search_update_trigger ON name;");
            migrationBuilder.Sql("DROP TRIGGER zip_code_search_update_trigger ON zip_code;");
            migrationBuilder.Sql("DROP FUNCTION customer_search_update();");
            migrationBuilder.Sql("DROP FUNCTION vendor_search_update();");
            migrationBuilder.Sql("DROP FUNCTION employee_search_update();");
            migrationBuilder.Sql("DROP FUNCTION name_search_update();");
            migrationBuilder.Sql("DROP FUNCTION zip_code_search_update();");
            migrationBuilder.Sql("DROP FUNCTION compile_zip_code_search_terms(zip_code);");
            migrationBuilder.Sql("DROP FUNCTION compile_customer_search_terms(customer);");
            migrationBuilder.Sql("DROP FUNCTION compile_vendor_search_terms(vendor);");
            migrationBuilder.Sql("DROP FUNCTION compile_employee_search_terms(employee);");
            // The schema is written out because plain name would resolve to PostgreSQL's built-in
            // name type, not this table's row type.
            migrationBuilder.Sql("DROP FUNCTION compile_name_search_terms(public.name);");
            migrationBuilder.DropTable("customer_search_terms");
            migrationBuilder.DropTable("employee_search_terms");
            migrationBuilder.DropTable("name_search_terms");
            migrationBuilder.DropTable("vendor_search_terms");
            migrationBuilder.DropTable("zip_code_search_terms");
        }
    }
}
