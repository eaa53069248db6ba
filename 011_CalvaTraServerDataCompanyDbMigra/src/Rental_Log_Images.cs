using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201210160640_Rental_Log_Images")]
    public partial class Rental_Log_Images : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "item_log_images",
                columns: table => new
                {
                    id = table.Column<string>(nullable: false),
                    created_date = table.Column<System.DateTime>(nullable: false),
                    is_deleted = table.Column<bool>(nullable: false),
                    updated_date = table.Column<System.DateTime>(nullable: false),
                    image = table.Column<byte[]>(rowVersion: true, nullable: true),
                    log_id = table.Column<string>(nullable: true),
                    file_type = table.Column<byte[]>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_item_log_images", x => x.id);
                    // Restrict means a rental item log that still has images cannot be deleted;
                    // its image rows must be removed first. log_id is nullable, so an image row
                    // may have no log.
                    table.ForeignKey(
                        name: "fk_item_log_images_rental_item_logs_log_id",
                        column: x => x.log_id,
                        principalTable: "rental_item_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // This runs after the table is created, since the index needs it, and serves lookups
            // of images by log entry.
            migrationBuilder.CreateIndex(
                name: "ix_item_log_images_log_id",
                table: "item_log_images",
                column: "log_id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its index and foreign key, and discards every stored
            // image.
            migrationBuilder.DropTable(
                name: "item_log_images");
        }
    }
}
