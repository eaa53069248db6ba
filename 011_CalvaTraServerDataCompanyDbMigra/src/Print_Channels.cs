/*
 * Adds an optional print channel to reports. Up adds a nullable print_channel_id column to
 * reports, creates and seeds a print_channels table, then indexes the column and links it to that
 * table. Down removes the same objects in reverse dependency order. The attributes tie the
 * migration to CompanyDbContext and give the id that Entity Framework Core records once it is
 * applied.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20201015205346_Print_Channels")]
    public partial class Print_Channels : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing report rows get NULL and need no channel when the column is
            // added.
            migrationBuilder.AddColumn<int>(
                name: "print_channel_id",
                table: "reports",
                nullable: true);

            // IdentityByDefaultColumn lets the seed below insert explicit ids while later inserts
            // still draw from the sequence. Once the seed sets the sequence to 16, the next
            // generated id is 17.
            migrationBuilder.CreateTable(
                name: "print_channels",
                columns: table => new
                {
                    id = table.Column<int>(nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_print_channels", x => x.id);
                });

            // PostgreSQL does not index foreign key columns by itself, so this index lets reports
            // be found by channel without scanning the table.
            migrationBuilder.CreateIndex(
                name: "ix_reports_print_channel_id",
                table: "reports",
                column: "print_channel_id");

            // Restrict makes deleting a channel fail while any report still points at it, and
            // reports holding NULL are not checked. This step must come after CreateTable because
            // the principal table has to exist.
            migrationBuilder.AddForeignKey(
                name: "fk_reports_print_channels_print_channel_id",
                table: "reports",
                column: "print_channel_id",
                principalTable: "print_channels",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // Ids are given explicitly so the sixteen seeded channels keep the fixed ids 1 to 16
            // that reports can point at; the identity sequence is then moved past them. The false
            // argument keeps these inserts inside the migration's transaction.
            migrationBuilder.Sql(@"
                INSERT INTO print_channels(id, name) VALUES (1, 'Default Printer');
                INSERT INTO print_channels(id, name) VALUES (2, 'Sales Order');
                INSERT INTO print_channels(id, name) VALUES (3, 'A/R Invoice');
                INSERT INTO print_channels(id, name) VALUES (4, 'A/P Check Printer');
                INSERT INTO print_channels(id, name) VALUES (5, 'G/L Check Printer');
                INSERT INTO print_channels(id, name) VALUES (6, 'Label Printer');
                INSERT INTO print_channels(id, name) VALUES (7, 'Envelope Printer');
                INSERT INTO print_channels(id, name) VALUES (8, 'Printer M8');
                INSERT INTO print_channels(id, name) VALUES (9, 'Bin Label');
                INSERT INTO print_channels(id, name) VALUES (10, 'Item Label');
                INSERT INTO print_channels(id, name) VALUES (11, 'Shipping Label');
                INSERT INTO print_channels(id, name) VALUES (12, 'Printer M12');
                INSERT INTO print_channels(id, name) VALUES (13, 'Printer M13');
                INSERT INTO print_channels(id, name) VALUES (14, 'Printer M14');
                INSERT INTO print_channels(id, name) VALUES (15, 'Printer M15');
                INSERT INTO print_channels(id, name) VALUES (16, 'PDF Printer');
                SELECT setval(pg_get_serial_sequence('print_channels', 'id'), (SELECT MAX(id) FROM print_channels));
            ", false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first because PostgreSQL will not drop print_channels while a
            // constraint on reports depends on it.
            migrationBuilder.DropForeignKey(
                name: "fk_reports_print_channels_print_channel_id",
                table: "reports");

            migrationBuilder.DropTable(
                name: "print_channels");

            migrationBuilder.DropIndex(
                name: "ix_reports_print_channel_id",
                table: "reports");

            // Dropping the column discards each report's channel link. Rerunning Up restores the
            // seeded channels but not these links.
            migrationBuilder.DropColumn(
                name: "print_channel_id",
                table: "reports");
        }
    }
}
