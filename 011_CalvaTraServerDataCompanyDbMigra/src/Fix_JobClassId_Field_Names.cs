/*
 * Entity Framework Core migration that renames the work_class column to job_class_id in the
 * time_card_detail and job tables, with Down restoring the old names.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210906155735_Fix_JobClassId_Field_Names")]
    ///<summary>
    /// Version 16.7
    /// Fixing incorrectly named JobClass ID fields from previous migration.
    ///</summary>
    public partial class Fix_JobClassId_Field_Names : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming keeps each row's existing values, unlike dropping and re-adding the column.
            migrationBuilder.RenameColumn(
                name: "work_class",
                table: "time_card_detail",
                newName: "job_class_id");

            migrationBuilder.RenameColumn(
                name: "work_class",
                table: "job",
                newName: "job_class_id");
        }

        /// <summary>
        /// Reverses Up for both tables; it expects job_class_id to exist, so it only works after Up
        /// has been applied.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameColumn(
                name: "job_class_id",
                table: "time_card_detail",
                newName: "work_class");

            migrationBuilder.RenameColumn(
                name: "job_class_id",
                table: "job",
                newName: "work_class");
        }
    }
}
