/*
 * Entity Framework Core migration that links each rental to a rental contract and each contract
 * signature to a rental, using two nullable string foreign-key columns. Up adds each column,
 * indexes it, and then adds its constraint. Down undoes this in reverse: constraints first, then
 * indexes, then columns, so nothing is removed while something else still depends on it.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200211214424_More_Rental_Contracts")]
    public partial class More_Rental_Contracts : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in rentals get null here and the column can be added
            // without a default value.
            migrationBuilder.AddColumn<string>(
                name: "contract_id",
                table: "rentals",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "rental_id",
                table: "rental_contract_signatures",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "ix_rentals_contract_id",
                table: "rentals",
                column: "contract_id");

            migrationBuilder.CreateIndex(
                name: "ix_rental_contract_signatures_rental_id",
                table: "rental_contract_signatures",
                column: "rental_id");

            // Restrict means a rental cannot be deleted while any signature row still points at
            // it; those signatures must be removed or cleared first.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Likewise, a rental contract cannot be deleted while any rental still references it.
            migrationBuilder.AddForeignKey(
                name: "fk_rentals_rental_contracts_contract_id",
                table: "rentals",
                column: "contract_id",
                principalTable: "rental_contracts",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_rental_contract_signatures_rentals_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropForeignKey(
                name: "fk_rentals_rental_contracts_contract_id",
                table: "rentals");

            // The indexes are dropped only after their foreign keys are gone, and before the
            // columns they cover.
            migrationBuilder.DropIndex(
                name: "ix_rentals_contract_id",
                table: "rentals");

            migrationBuilder.DropIndex(
                name: "ix_rental_contract_signatures_rental_id",
                table: "rental_contract_signatures");

            migrationBuilder.DropColumn(
                name: "contract_id",
                table: "rentals");

            migrationBuilder.DropColumn(
                name: "rental_id",
                table: "rental_contract_signatures");
        }
    }
}
