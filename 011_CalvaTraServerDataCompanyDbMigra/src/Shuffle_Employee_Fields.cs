using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200513155949_Shuffle_Employee_Fields")]
    public partial class Shuffle_Employee_Fields : Migration
    {
        /// <summary>
        /// Each rename frees a name the next one takes, so the order can't change without a name
        /// clash. PostgreSQL reads every right-hand side of the UPDATE from the row before it
        /// changes, so the values move at the same time. The old apprentice_rate values are
        /// overwritten, and email keeps a copy of the phone.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // We are going to place the phone number into the email column.
            migrationBuilder.RenameColumn(
                name: "phone",
                table: "employee",
                newName: "email");

            // And then put the workman comp code into the phone column.
            migrationBuilder.RenameColumn(
                name: "workman_comp_id",
                table: "employee",
                newName: "phone");

            // Currently apprentice_rate is numeric, but needs to be converted to text so we can shuffle some text around.
            migrationBuilder.AlterColumn<string>(
                name: "apprentice_rate",
                table: "employee",
                type: "text",
                oldClrType: typeof(decimal),
                oldType: "numeric(28,2)");

            // And store the workman comp into the empty apprentice_rate column.
            migrationBuilder.RenameColumn(
                name: "apprentice_rate",
                table: "employee",
                newName: "workman_comp_id");

            // Use an update command the same way the migration would have.
            migrationBuilder.Sql("UPDATE employee SET workman_comp_id = phone, phone = email;");
        }

        /// <summary>
        /// The UPDATE runs first, while the columns still have their Up names. Writing '0.00' into
        /// every row is what lets the later ::numeric cast succeed, since code text would fail it.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Use an update command the same way the migration would have.
            migrationBuilder.Sql("UPDATE employee SET email = phone, phone = workman_comp_id, workman_comp_id = '0.00';");

            // We are going to place the workman comp code into the apprentice_rate when undoing.
            migrationBuilder.RenameColumn(
                name: "workman_comp_id",
                table: "employee",
                newName: "apprentice_rate");

            // Use an Sql migration since we must convert the text "0.00" into a numeric type.
            migrationBuilder.Sql("ALTER TABLE employee ALTER COLUMN apprentice_rate TYPE numeric(28,2) USING (apprentice_rate::numeric)");

            // And move the phone back in its place.
            migrationBuilder.RenameColumn(
                name: "phone",
                table: "employee",
                newName: "workman_comp_id");

            // And move the email back to phone.
            migrationBuilder.RenameColumn(
                name: "email",
                table: "employee",
                newName: "phone");
        }
    }
}
