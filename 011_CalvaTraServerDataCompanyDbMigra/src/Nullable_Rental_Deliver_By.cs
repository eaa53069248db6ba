/*
 * Applies an Entity Framework Core schema change that makes the deliver_by column of the rentals
 * table accept nulls, with Down restoring the required column.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200526182434_Nullable_Rental_Deliver_By")]
    public partial class Nullable_Rental_Deliver_By : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only nullability changes here: the column keeps the same CLR type, and oldType
            // states the previous database type.
            migrationBuilder.AlterColumn<DateTime>(
                name: "deliver_by",
                table: "rentals",
                nullable: true,
                oldClrType: typeof(DateTime),
                oldType: "timestamp without time zone");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Making the column required again fails in the database if any rental row still holds
            // a null deliver_by.
            migrationBuilder.AlterColumn<DateTime>(
                name: "deliver_by",
                table: "rentals",
                type: "timestamp without time zone",
                nullable: false,
                oldClrType: typeof(DateTime),
                oldNullable: true);
        }
    }
}
