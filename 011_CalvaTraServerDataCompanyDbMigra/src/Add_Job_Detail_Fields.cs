/*
 * Adds ten columns to the job_detail table (four integer counts, four nullable text fields and two
 * fixed-point decimals) and a covering index on invoice; Down reverses each change. EF Core runs
 * Up when the migration is applied and Down when it is rolled back, so the two must stay mirror
 * images: a column added in Up needs a matching DropColumn in Down. The non-nullable columns carry
 * a default so that rows already in job_detail get a value when the column is created.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210408134801_Add_Job_Detail_Fields")]
    public partial class Add_Job_Detail_Fields : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is NOT NULL, defaultValue 0 fills existing job_detail rows with
            // 0; without a default, adding a NOT NULL column to a table that already has rows
            // would fail.
            migrationBuilder.AddColumn<int>(
                name: "projected_days",
                table: "job_detail",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "required_lbs",
                table: "job_detail",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "delivered_lbs",
                table: "job_detail",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "remaining_tons",
                table: "job_detail",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // The text columns are nullable, so existing rows get NULL and need no default.
            migrationBuilder.AddColumn<string>(
                name: "medications",
                table: "job_detail",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "additives",
                table: "job_detail",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "spare3",
                table: "job_detail",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "spare4",
                table: "job_detail",
                type: "text",
                nullable: true);

            // numeric(28,2) holds up to 28 digits, 2 of them after the point; for example,
            // 1234.567 is stored as 1234.57.
            migrationBuilder.AddColumn<decimal>(
                name: "delivered_dollars",
                table: "job_detail",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "spare5",
                table: "job_detail",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // The Npgsql IndexInclude annotation makes PostgreSQL build the index with INCLUDE
            // (total_invoice), so a lookup by job_id, or by job_id and id, can read total_invoice
            // from the index without visiting the table rows.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_job_id_id",
                table: "invoice",
                columns: new[] { "job_id", "id" })
                .Annotation("Npgsql:IndexInclude", new[] { "total_invoice" });
        }

        /// <summary>
        /// A rollback drops the index and all ten columns, and any data stored in those columns is
        /// lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "ix_invoice_job_id_id",
                table: "invoice");

            // The columns are dropped in alphabetical order rather than Up's order; the order is
            // free because none of them depends on another.
            migrationBuilder.DropColumn(
                name: "additives",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "delivered_dollars",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "delivered_lbs",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "medications",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "projected_days",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "remaining_tons",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "required_lbs",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "spare3",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "spare4",
                table: "job_detail");

            migrationBuilder.DropColumn(
                name: "spare5",
                table: "job_detail");
        }
    }
}
