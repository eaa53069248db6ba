using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200210205859_Rental_Contracts_and_Signatures")]
    public partial class Rental_Contracts_and_Signatures : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // No column or foreign key here links a signature to a contract.
            migrationBuilder.CreateTable(
                name: "rental_contract_signatures",
                columns: table => new
                {
                    id = table.Column<string>(nullable: false),
                    createdat = table.Column<System.DateTime>(nullable: false),
                    active = table.Column<bool>(nullable: false),
                    modifiedat = table.Column<System.DateTime>(nullable: false),
                    signaturedata = table.Column<byte[]>(rowVersion: true, nullable: true),
                    signername = table.Column<string>(nullable: true),
                    signeremail = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    // The string key has no default, so every insert must supply its own id, as it
                    // must createdat and modifiedat.
                    table.PrimaryKey("pk_rental_contract_signatures", x => x.id);
                });

            // vendorid, customerid and contractorid are nullable text with no foreign key, so the
            // database never checks that they match existing rows.
            migrationBuilder.CreateTable(
                name: "rental_contracts",
                columns: table => new
                {
                    id = table.Column<string>(nullable: false),
                    createdat = table.Column<System.DateTime>(nullable: false),
                    active = table.Column<bool>(nullable: false),
                    modifiedat = table.Column<System.DateTime>(nullable: false),
                    data = table.Column<byte[]>(rowVersion: true, nullable: true),
                    vendorid = table.Column<string>(nullable: true),
                    customerid = table.Column<string>(nullable: true),
                    contractorid = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_contracts", x => x.id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No foreign key joins these tables, so they can be dropped in either order.
            migrationBuilder.DropTable(
                name: "rental_contract_signatures");

            migrationBuilder.DropTable(
                name: "rental_contracts");
        }
    }
}
