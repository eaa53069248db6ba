using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210611174709_Restructure_Dispatching")]
    public partial class Restructure_Dispatching : Migration
    {
        /// <summary>
        /// Columns created without nullable: true are NOT NULL, so every log, position and target
        /// row must carry all its values. The timestamp columns store no offset, so writers must
        /// agree on one zone.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Logging
            migrationBuilder.CreateTable(
                name: "DispatchLogs",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    Section = table.Column<string>(type: "CHARACTER VARYING"),
                    Function = table.Column<string>(type: "CHARACTER VARYING"),
                    LoggedTime = table.Column<DateTime>(type: "timestamp without time zone"),
                    Message = table.Column<string>(type: "CHARACTER VARYING"),
                    AdditionalData = table.Column<string>(type: "CHARACTER VARYING")
                },
                constraints: table =>
                {
                    // IdentityByDefault still lets an insert supply its own Id. The identity
                    // sequence does not advance past such values.
                    table.PrimaryKey("PK_DispatchLogs", x => x.Id);
                });

            // Nullable so the column can be added to a table that already has rows; those rows all
            // start with no log.
            migrationBuilder.AddColumn<long>(
                name: "DispatchLogId",
                table: "DispatchSessionHistories",
                type: "bigint",
                nullable: true);

            migrationBuilder.AddColumn<long>(
                name: "DispatchLogId",
                table: "DispatchSessions",
                type: "bigint",
                nullable: true);

            // PostgreSQL treats NULLs as distinct in a unique index. Any number of sessions may
            // have no log, but one log can belong to only one session.
            migrationBuilder.CreateIndex(
                name: "IX_DispatchSessions_DispatchLogId",
                table: "DispatchSessions",
                column: "DispatchLogId",
                unique: true);

            // Same rule for histories: a log is tied to at most one history.
            migrationBuilder.CreateIndex(
                name: "IX_DispatchSessionHistories_DispatchLogId",
                table: "DispatchSessionHistories",
                column: "DispatchLogId",
                unique: true);

            // Location
            migrationBuilder.CreateTable(
                name: "DispatchLocations",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DateCreated = table.Column<DateTime>(type: "timestamp without time zone"),
                    DateModified = table.Column<DateTime>(type: "timestamp without time zone"),
                    Latitude = table.Column<double>(type: "DOUBLE PRECISION"),
                    Longitude = table.Column<double>(type: "DOUBLE PRECISION"),
                    Speed = table.Column<double>(type: "DOUBLE PRECISION"),
                    Bearing = table.Column<double>(type: "DOUBLE PRECISION"),
                    Distance = table.Column<double>(type: "DOUBLE PRECISION"),
                    DistanceFromPoint = table.Column<double>(type: "DOUBLE PRECISION"),
                    DispatchLogId = table.Column<long>(type: "bigint", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DispatchLocations", x => x.Id);
                    // No onDelete, so NO ACTION applies: a log cannot be deleted while positions
                    // still refer to it.
                    table.ForeignKey(
                        name: "FK_DispatchLocations_DispatchLogs_DispatchLogId",
                        column: x => x.DispatchLogId,
                        principalTable: "DispatchLogs",
                        principalColumn: "Id");
                });

            // Targets
            migrationBuilder.CreateTable(
                name: "DispatchTargets",
                columns: table => new
                {
                    Id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", Npgsql.EntityFrameworkCore.PostgreSQL.Metadata.NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    DateCreated = table.Column<DateTime>(type: "timestamp without time zone"),
                    DateModified = table.Column<DateTime>(type: "timestamp without time zone"),
                    Latitude = table.Column<double>(type: "DOUBLE PRECISION"),
                    Longitude = table.Column<double>(type: "DOUBLE PRECISION")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DispatchTargets", x => x.Id);
                });

            migrationBuilder.CreateIndex(
                name: "IX_DispatchTargets_DateCreated",
                table: "DispatchTargets",
                column: "DateCreated");

            migrationBuilder.CreateTable(
                name: "DispatchSession_DispatchTarget",
                columns: table => new
                {
                    DispatchSessionsId = table.Column<long>(type: "bigint", nullable: false),
                    DispatchTargetsId = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key rejects a duplicate session/target pair and serves lookups
                    // by session. Lookups by target need the separate index created below.
                    table.PrimaryKey("PK_DispatchSession_DispatchTarget", x => new { x.DispatchSessionsId, x.DispatchTargetsId });
                    // Cascade: deleting a session or a target removes only its link rows, not the
                    // row on the other side.
                    table.ForeignKey(
                        name: "FK_DispatchSession_DispatchTarget_DispatchSessions_DispatchSes~",
                        column: x => x.DispatchSessionsId,
                        principalTable: "DispatchSessions",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DispatchSession_DispatchTarget_DispatchTargets_DispatchTarg~",
                        column: x => x.DispatchTargetsId,
                        principalTable: "DispatchTargets",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateTable(
                name: "DispatchSessionHistory_TargetHistory",
                columns: table => new
                {
                    DispatchSessionHistoriesId = table.Column<long>(type: "bigint", nullable: false),
                    TargetHistoriesId = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // Same key and cascade rules as the session link table, here between histories
                    // and targets.
                    table.PrimaryKey("PK_DispatchSessionHistory_TargetHistory", x => new { x.DispatchSessionHistoriesId, x.TargetHistoriesId });
                    // Names ending in ~ are shortened to fit PostgreSQL's 63-character identifier
                    // limit. Anything that refers to these keys must use the shortened form.
                    table.ForeignKey(
                        name: "FK_DispatchSessionHistory_TargetHistory_DispatchSessionHistori~",
                        column: x => x.DispatchSessionHistoriesId,
                        principalTable: "DispatchSessionHistories",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DispatchSessionHistory_TargetHistory_DispatchTargets_Target~",
                        column: x => x.TargetHistoriesId,
                        principalTable: "DispatchTargets",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                });

            migrationBuilder.CreateIndex(
                name: "IX_DispatchLocations_DateCreated",
                table: "DispatchLocations",
                column: "DateCreated");

            migrationBuilder.CreateIndex(
                name: "IX_DispatchLocations_DispatchLogId",
                table: "DispatchLocations",
                column: "DispatchLogId");

            // Indexes the second key column, which the composite key's index does not lead with.
            migrationBuilder.CreateIndex(
                name: "IX_DispatchSession_DispatchTarget_DispatchTargetsId",
                table: "DispatchSession_DispatchTarget",
                column: "DispatchTargetsId");

            migrationBuilder.CreateIndex(
                name: "IX_DispatchSessionHistory_TargetHistory_TargetHistoriesId",
                table: "DispatchSessionHistory_TargetHistory",
                column: "TargetHistoriesId");

            // Added last because DispatchLogs and the new columns must both exist first. No
            // onDelete is given, so it is NO ACTION: deleting a log still referenced by a session
            // history fails.
            migrationBuilder.AddForeignKey(
                name: "FK_DispatchSessionHistories_DispatchLogs_DispatchLogId",
                table: "DispatchSessionHistories",
                column: "DispatchLogId",
                principalTable: "DispatchLogs",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_DispatchSessions_DispatchLogs_DispatchLogId",
                table: "DispatchSessions",
                column: "DispatchLogId",
                principalTable: "DispatchLogs",
                principalColumn: "Id");
        }

        /// <summary>
        /// Down undoes Up in dependency order. Each foreign key or referencing table goes before
        /// the table it points at, or PostgreSQL refuses the drop. Dropping the tables also deletes
        /// every log, position, target and link row.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // These two keys point into DispatchLogs from tables that stay, so they must go before
            // DispatchLogs is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_DispatchSessionHistories_DispatchLogs_DispatchLogId",
                table: "DispatchSessionHistories");

            migrationBuilder.DropForeignKey(
                name: "FK_DispatchSessions_DispatchLogs_DispatchLogId",
                table: "DispatchSessions");

            // DispatchLocations references DispatchLogs, so it is dropped first for the same
            // reason.
            migrationBuilder.DropTable(
                name: "DispatchLocations");

            migrationBuilder.DropTable(
                name: "DispatchLogs");

            // Both link tables reference DispatchTargets, so they are dropped before it.
            migrationBuilder.DropTable(
                name: "DispatchSession_DispatchTarget");

            migrationBuilder.DropTable(
                name: "DispatchSessionHistory_TargetHistory");

            migrationBuilder.DropTable(
                name: "DispatchTargets");

            migrationBuilder.DropIndex(
                name: "IX_DispatchSessions_DispatchLogId",
                table: "DispatchSessions");

            migrationBuilder.DropIndex(
                name: "IX_DispatchSessionHistories_DispatchLogId",
                table: "DispatchSessionHistories");

            migrationBuilder.DropColumn(
                name: "DispatchLogId",
                table: "DispatchSessionHistories");

            migrationBuilder.DropColumn(
                name: "DispatchLogId",
                table: "DispatchSessions");
        }
    }
}
