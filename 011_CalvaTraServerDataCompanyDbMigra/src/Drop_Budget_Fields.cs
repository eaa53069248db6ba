/*
 * Schema migration for the company database that reshapes the gl_account table: Up removes the
 * annual budget amount and the numbered budget_information and budget_quantity columns, then adds
 * two nullable text columns for bank data, and Down reverses each step. Entity Framework Core
 * finds the class through its DbContext and Migration attributes and runs Up or Down when the
 * database is moved forward past, or back before, this migration's id, recording the result in its
 * migrations history. Both methods only queue operations on the MigrationBuilder, and nothing
 * reaches the database until the framework turns that queue into SQL and executes it.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210312191138_Drop_Budget_Fields")]
    public partial class Drop_Budget_Fields : Migration
    {
        /// <summary>
        /// Each call appends one operation, and the framework emits them in the order written, so
        /// the drops run before the adds. Dropping a column deletes its stored value for every
        /// gl_account row, and nothing in this class keeps a copy that Down could put back.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The single annual total goes first, ahead of the numbered series. Once this has run,
            // any SQL or mapped property that still names annual_budget_amount fails against the
            // table, because the column no longer exists.
            migrationBuilder.DropColumn(
                name: "annual_budget_amount",
                table: "gl_account");

            // The numbered budget_information columns are listed in character order rather than
            // numeric order, which is why budget_information1 is followed directly by
            // budget_information10 and not by budget_information2.
            migrationBuilder.DropColumn(
                name: "budget_information1",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information10",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information11",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information12",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information13",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information14",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information15",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information16",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information17",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information18",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information19",
                table: "gl_account");

            // budget_information2 lands after budget_information19 because names are compared
            // character by character: right after "information" the character '1' sorts before
            // '2', so every name beginning information1 comes first.
            migrationBuilder.DropColumn(
                name: "budget_information2",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information20",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information21",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information22",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information23",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information24",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information25",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information26",
                table: "gl_account");

            // Entries 3 through 9 close the information series for the same reason. When checking
            // whether a particular column is covered, search for its exact name rather than
            // expecting a running numeric sequence.
            migrationBuilder.DropColumn(
                name: "budget_information3",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information4",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information5",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information6",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information7",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information8",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_information9",
                table: "gl_account");

            // The budget_quantity series starts here and uses the same character ordering:
            // quantity1, then 10 through 19, then 2, then 20 through 27, then the remaining single
            // digits.
            migrationBuilder.DropColumn(
                name: "budget_quantity1",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity10",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity11",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity12",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity13",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity14",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity15",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity16",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity17",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity18",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity19",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity2",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity20",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity21",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity22",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity23",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity24",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity25",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity26",
                table: "gl_account");

            // budget_quantity27 has no budget_information27 counterpart, so the quantity series
            // runs to a higher number than the information series. Down restores both series under
            // exactly these names.
            migrationBuilder.DropColumn(
                name: "budget_quantity27",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity3",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity4",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity6",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity7",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity8",
                table: "gl_account");

            migrationBuilder.DropColumn(
                name: "budget_quantity9",
                table: "gl_account");

            // The bank columns are added as nullable with no default, so every existing gl_account
            // row gets NULL and the ALTER needs no fill value. Code that reads bank_access_token
            // must therefore handle a missing value on any row where nothing has been written.
            migrationBuilder.AddColumn<string>(
                name: "bank_access_token",
                table: "gl_account",
                type: "text",
                nullable: true);

            // bank_account_id is stored as text, not as a number, so it accepts any identifier
            // format and comparisons on it are string comparisons. Like the token, it is optional
            // on each row.
            migrationBuilder.AddColumn<string>(
                name: "bank_account_id",
                table: "gl_account",
                type: "text",
                nullable: true);
        }

        /// <summary>
        /// Down restores the column shapes but not their contents. Running Up and then Down leaves
        /// every budget column present but set to its default of zero, and any bank values written
        /// in the meantime are gone.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping bank_access_token discards every stored token. Running Up again recreates
            // the column empty, with NULL on each row.
            migrationBuilder.DropColumn(
                name: "bank_access_token",
                table: "gl_account");

            // Both bank columns are removed before any budget column returns, mirroring Up in
            // reverse. The two groups touch different columns, so this order is not needed for the
            // rollback to succeed.
            migrationBuilder.DropColumn(
                name: "bank_account_id",
                table: "gl_account");

            // annual_budget_amount comes back as numeric(28,2): 28 significant digits, two of them
            // after the decimal point, so magnitudes stay below 10^26 and a value like 12.345 is
            // held to two decimals. The NOT NULL constraint can be applied to rows that already
            // exist only because defaultValue 0m fills them.
            migrationBuilder.AddColumn<decimal>(
                name: "annual_budget_amount",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // Every budget_information column is restored with the same numeric(28,2), NOT NULL,
            // default-zero shape as the annual amount. After a rollback, each existing account
            // therefore reads 0 in each of these columns instead of its earlier figure.
            migrationBuilder.AddColumn<decimal>(
                name: "budget_information1",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information10",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information11",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information12",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information13",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information14",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information15",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information16",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information17",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information18",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information19",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // Down keeps Up's character ordering, so budget_information2 follows 19 here as well.
            // That lets the two methods be compared entry by entry to confirm that the restored
            // set matches the dropped set.
            migrationBuilder.AddColumn<decimal>(
                name: "budget_information2",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information20",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information21",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information22",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information23",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information24",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information25",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information26",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information3",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information4",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information5",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information6",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information7",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            migrationBuilder.AddColumn<decimal>(
                name: "budget_information8",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // This is the last decimal column. From here on the restored columns switch to
            // AddColumn<long> with bigint storage.
            migrationBuilder.AddColumn<decimal>(
                name: "budget_information9",
                table: "gl_account",
                type: "numeric(28,2)",
                nullable: false,
                defaultValue: 0m);

            // Quantity columns return as bigint, the 64-bit integer type that matches long. They
            // hold whole numbers roughly between minus and plus 9.2 × 10^18 with no fractional
            // part, and 0L supplies a long default that matches the column's CLR type.
            migrationBuilder.AddColumn<long>(
                name: "budget_quantity1",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity10",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity11",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity12",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity13",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity14",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity15",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity16",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity17",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity18",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity19",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // budget_quantity2 follows budget_quantity19 for the same character-by-character
            // ordering used by the information columns in both methods.
            migrationBuilder.AddColumn<long>(
                name: "budget_quantity2",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity20",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity21",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity22",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity23",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity24",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity25",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity26",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // budget_quantity27, the highest number in either series, is restored with the same
            // bigint, NOT NULL, default-zero shape as its neighbours, matching the drop in Up.
            migrationBuilder.AddColumn<long>(
                name: "budget_quantity27",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity3",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity4",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity6",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity7",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "budget_quantity8",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // With this last column, Down has restored every name Up dropped. gl_account is left
            // with its earlier column set and no bank columns, though every restored value is zero
            // rather than its pre-migration figure.
            migrationBuilder.AddColumn<long>(
                name: "budget_quantity9",
                table: "gl_account",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }
    }
}
