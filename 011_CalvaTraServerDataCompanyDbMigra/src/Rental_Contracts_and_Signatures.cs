/*
 * An Entity Framework Core migration for the CompanyDbContext schema that adds two standalone
 * tables for rental contracts and their signatures. Up creates both tables, and Down drops them
 * again. Each table keys rows by a text id and has added and updated timestamps plus a row_version
 * byte column, which is flagged as a row version for concurrency checks.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200210205859_Rental_Contracts_and_Signatures")]
    public partial class Rental_Contracts_and_Signatures : Migration
    {
        /// <summary>
        /// No foreign key links the two tables, so either could be created first.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The columns are those of RentalContractSignature and RentalContract.
            migrationBuilder.CreateTable(
                name: "rental_contract_signatures",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    signature = table.Column<string>(type: "text", nullable: true),
                    html_layout = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is a plain text column with no default value set here, so every
                    // inserted row must carry its id.
                    table.PrimaryKey("pk_rental_contract_signatures", x => x.id);
                });

            // This table repeats the signature table's layout and audit columns but has no
            // signature column, and it adds optional name and notes.
            migrationBuilder.CreateTable(
                name: "rental_contracts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    html_layout = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_contracts", x => x.id);
                });
        }

        /// <summary>
        /// Down undoes Up, so running it loses all rows stored in both tables.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "rental_contract_signatures");

            // With no foreign key between the tables, this drop needs no particular order.
            migrationBuilder.DropTable(
                name: "rental_contracts");
        }
    }
}
