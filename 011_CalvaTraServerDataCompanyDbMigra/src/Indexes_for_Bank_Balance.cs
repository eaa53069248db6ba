/*
 * Adds covering indexes and two SQL functions that compute a bank account's balance and month
 * total across the ledger transaction tables. Up drops the plain gl_account_id index on
 * ledger_bank_transactions. For each ledger table a to g it builds an index on the detail
 * account_id carrying amount, and one on the header id carrying date, so the joins in the balance
 * function can be served from indexes. Raw SQL then adds a sorted index for resolve_bank_account's
 * newest-row lookup, creates resolve_bank_account, and creates bank_account_balance on top of it.
 * Down removes the balance function, the raw-SQL index and the EF-created indexes, and restores
 * the plain gl_account_id index.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210906145316_Indexes_for_Bank_Balance")]
    public partial class Indexes_for_Bank_Balance : Migration
    {
        /// <summary>
        /// Steps run in order. resolve_bank_account is created before bank_account_balance because,
        /// under default settings, PostgreSQL checks an SQL function body against existing objects
        /// when the function is created.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old index goes first because its name is reused for the covering version created
            // further down. Index names are unique per schema, so creating that version while the
            // old one exists would fail.
            migrationBuilder.DropIndex(
                name: "ix_ledger_bank_transactions_gl_account_id",
                table: "ledger_bank_transactions");

            // INCLUDE stores amount in the index leaf without making it part of the key, so
            // summing amounts for one account_id can be answered by an index-only scan. The same
            // pattern repeats for every ledger letter.
            migrationBuilder.CreateIndex(
                name: "ix_ledger_g_transaction_detail_account_id",
                table: "ledger_g_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            // This pairs with the detail index above: the balance function joins detail to header
            // on id and needs only date from the header.
            migrationBuilder.CreateIndex(
                name: "ix_ledger_g_transaction_id",
                table: "ledger_g_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_f_transaction_detail_account_id",
                table: "ledger_f_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_f_transaction_id",
                table: "ledger_f_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_e_transaction_detail_account_id",
                table: "ledger_e_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_e_transaction_id",
                table: "ledger_e_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_d_transaction_detail_account_id",
                table: "ledger_d_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_d_transaction_id",
                table: "ledger_d_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_c_transaction_detail_account_id",
                table: "ledger_c_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_c_transaction_id",
                table: "ledger_c_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            // just drop and recreate as include
            migrationBuilder.CreateIndex(
                name: "ix_ledger_bank_transactions_gl_account_id",
                table: "ledger_bank_transactions",
                column: "gl_account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "date", "amount" });

            // Ledgers b and a are indexed the same way; bank_account_balance sums them even though
            // resolve_bank_account only maps ledger numbers 3 to 7.
            migrationBuilder.CreateIndex(
                name: "ix_ledger_b_transaction_detail_account_id",
                table: "ledger_b_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_b_transaction_id",
                table: "ledger_b_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_a_transaction_detail_account_id",
                table: "ledger_a_transaction_detail",
                column: "account_id")
                .Annotation("Npgsql:IndexInclude", new[] { "amount" });

            migrationBuilder.CreateIndex(
                name: "ix_ledger_a_transaction_id",
                table: "ledger_a_transaction",
                column: "id")
                .Annotation("Npgsql:IndexInclude", new[] { "date" });

            // The key order ledger, ledger_type, date DESC, id DESC matches account_used_prior in
            // resolve_bank_account, which filters on ledger and ledger_type and takes the newest
            // row by date, then id. INCLUDE gl_account_id lets that row's account be read without
            // visiting the table.
            migrationBuilder.Sql($@"
CREATE INDEX ix_ledger_bank_transactions_ledger_type_date_gl_account_id
    ON public.ledger_bank_transactions USING btree
    (ledger, ledger_type, date DESC, id DESC)
    INCLUDE(gl_account_id)
    TABLESPACE pg_default;
");
            // Builds bank_accounts by zipping the three arrays position by position from the
            // system_setup row with id '#', so ledger 3 pairs with bank1gl_account_id, 4 with
            // bank2gl_account_id, and so on up to 7. It then looks for ledger_type 'L' rows for
            // that ledger in trans_date's calendar month. If any exist, the gl_account_id of the
            // newest one overrides the setup value through COALESCE. Example: ledger_num 5 yields
            // bank3gl_account_id unless such a row exists. A ledger_num outside 3 to 7 matches no
            // row, so the function returns NULL.
            migrationBuilder.Sql($@"
CREATE OR REPLACE FUNCTION public.resolve_bank_account(
	ledger_num bigint,
	trans_date date)
    RETURNS bigint
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL SAFE 
AS $BODY$
WITH bank_accounts AS (
	SELECT UNNEST(ARRAY[3,4,5,6,7]) AS ledger, 
		UNNEST(ARRAY['ledger_c_transaction', 'ledger_d_transaction', 'ledger_e_transaction', 'ledger_f_transaction', 'ledger_g_transaction']) AS tbl,
		UNNEST(ARRAY[bank1gl_account_id, bank2gl_account_id, bank3gl_account_id, bank4gl_account_id, bank5gl_account_id]) AS account_id
 	FROM system_setup WHERE id = '#'
), account_used_prior AS (
	SELECT ledger, gl_account_id AS account_id
	FROM ledger_bank_transactions 
	WHERE ledger = ledger_num
		AND DATE_TRUNC('MONTH', date) = DATE_TRUNC('MONTH', trans_date)
		AND ledger_type = 'L'
	ORDER BY date DESC, id DESC
	LIMIT 1
), account_resolved AS (
	SELECT bank_accounts.*, COALESCE(ot.account_id, bank_accounts.account_id) AS calculated_account_id
	FROM bank_accounts
	LEFT JOIN (SELECT * FROM account_used_prior) AS ot ON ot.ledger = bank_accounts.ledger
	ORDER BY ledger
)
SELECT calculated_account_id
FROM account_resolved
WHERE ledger = ledger_num
LIMIT 1
$BODY$;
");
            // Resolves the account once, then uses UNION ALL to stack date and amount for it from
            // each ledger detail-header join and from ledger_bank_transactions. UNION ALL keeps
            // identical rows, so every posting counts. balance sums every row. period_total sums
            // only rows in trans_date's month: a row later in that month is included, while one
            // from the previous month counts toward balance only. With no matching rows, including
            // a NULL account, balance is NULL and period_total is 0.00. BETWEEN x AND x acts as
            // equality on the resolved id.
            migrationBuilder.Sql($@"
CREATE OR REPLACE FUNCTION public.bank_account_balance(ledger bigint, trans_date date)
    RETURNS table(balance numeric, period_total numeric)
    LANGUAGE 'sql'
	STABLE PARALLEL SAFE
AS $BODY$
WITH account AS (
	SELECT resolve_bank_account(ledger, trans_date) AS id
)
SELECT SUM(amount) AS balance, COALESCE(SUM(CASE WHEN DATE_TRUNC('Month', date) = DATE_TRUNC('Month', trans_date) THEN amount END), 0.00) AS period_total
FROM (
	SELECT date, amount
	FROM ledger_a_transaction_detail
	JOIN ledger_a_transaction ON ledger_a_transaction.id = ledger_a_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_b_transaction_detail
	JOIN ledger_b_transaction ON ledger_b_transaction.id = ledger_b_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_c_transaction_detail
	JOIN ledger_c_transaction ON ledger_c_transaction.id = ledger_c_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_d_transaction_detail
	JOIN ledger_d_transaction ON ledger_d_transaction.id = ledger_d_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_e_transaction_detail
	JOIN ledger_e_transaction ON ledger_e_transaction.id = ledger_e_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_f_transaction_detail
	JOIN ledger_f_transaction ON ledger_f_transaction.id = ledger_f_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_g_transaction_detail
	JOIN ledger_g_transaction ON ledger_g_transaction.id = ledger_g_transaction_detail.id
	WHERE account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
UNION ALL
	SELECT date, amount
	FROM ledger_bank_transactions
	WHERE gl_account_id BETWEEN (SELECT id FROM account LIMIT 1) AND (SELECT id FROM account LIMIT 1)
) AS tmp
$BODY$;
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DROP FUNCTION identifies the function by its argument types, so this list must match
            // the (bigint, date) signature created in Up.
            migrationBuilder.Sql("DROP FUNCTION public.bank_account_balance(bigint, date);");
            // This index was created through raw SQL in Up, so it is removed the same way by its
            // schema-qualified name.
            migrationBuilder.Sql("DROP INDEX public.ix_ledger_bank_transactions_ledger_type_date_gl_account_id;");

            migrationBuilder.DropIndex(
                name: "ix_ledger_g_transaction_detail_account_id",
                table: "ledger_g_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_g_transaction_id",
                table: "ledger_g_transaction");

            migrationBuilder.DropIndex(
                name: "ix_ledger_f_transaction_detail_account_id",
                table: "ledger_f_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_f_transaction_id",
                table: "ledger_f_transaction");

            migrationBuilder.DropIndex(
                name: "ix_ledger_e_transaction_detail_account_id",
                table: "ledger_e_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_e_transaction_id",
                table: "ledger_e_transaction");

            migrationBuilder.DropIndex(
                name: "ix_ledger_d_transaction_detail_account_id",
                table: "ledger_d_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_d_transaction_id",
                table: "ledger_d_transaction");

            migrationBuilder.DropIndex(
                name: "ix_ledger_c_transaction_detail_account_id",
                table: "ledger_c_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_c_transaction_id",
                table: "ledger_c_transaction");

            // The covering gl_account_id index is dropped here and recreated plainly at the end of
            // Down. The drop must come first because both versions share one name.
            migrationBuilder.DropIndex(
                name: "ix_ledger_bank_transactions_gl_account_id",
                table: "ledger_bank_transactions");

            migrationBuilder.DropIndex(
                name: "ix_ledger_b_transaction_detail_account_id",
                table: "ledger_b_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_b_transaction_id",
                table: "ledger_b_transaction");

            migrationBuilder.DropIndex(
                name: "ix_ledger_a_transaction_detail_account_id",
                table: "ledger_a_transaction_detail");

            migrationBuilder.DropIndex(
                name: "ix_ledger_a_transaction_id",
                table: "ledger_a_transaction");

            // A single-column index on gl_account_id with no included columns, as it stood before
            // Up replaced it.
            migrationBuilder.CreateIndex(
                name: "ix_ledger_bank_transactions_gl_account_id",
                table: "ledger_bank_transactions",
                column: "gl_account_id");
        }
    }
}
