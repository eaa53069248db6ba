/*
 * Moves bank reconciliation data into a statement-based model in PostgreSQL and installs the SQL
 * functions that report on it. Up first creates placeholder gl_account rows for every account id
 * that ledger_bank_transactions uses but gl_account lacks, so the foreign keys added next can be
 * created. It then turns bank_reconciliation rows into bank_statements and links each bank
 * transaction to the statement that its returned code points to, marking some as internal. Several
 * of the new functions call gl_accounts_ledger_details, and some call each other. Down drops the
 * functions it names, then the keys, the indexes and the is_internal column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Server.Data.CompanyDb.Repositories;

using System.Linq;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20210409152539_Migrate_Bank_Statement_Reconciliations")]
	public partial class Migrate_Bank_Statement_Reconciliations : Migration
	{
		/// <summary>
		/// The order of steps matters: missing accounts are inserted before the foreign keys;
		/// is_internal and bank_statements rows must exist before the linking UPDATE writes them;
		/// end_of_month must exist before that UPDATE and the period functions use it. Each
		/// placeholder account is named after the ledgers that used it, joined with commas by
		/// STRING_AGG, and one row is inserted per missing id because of the GROUP BY.
		/// </summary>
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			//create missing ledger gl accounts from ledger_bank_transactions
			migrationBuilder.Sql(@"
INSERT INTO gl_account(id, name)
	SELECT gl_account_id AS id, '[Deleted] account used in ledger(s) ' || STRING_AGG(ledger::text, ', ') AS name
	FROM ledger_bank_transactions AS lbt
	LEFT JOIN gl_account g ON g.id = lbt.gl_account_id
	WHERE g.id IS NULL
	GROUP BY gl_account_id
");


			// Existing rows get false, so the later updates only have to set true where a
			// transaction is internal.
			migrationBuilder.AddColumn<bool>(
				name: "is_internal",
				table: "ledger_bank_transactions",
				type: "boolean",
				nullable: false,
				defaultValue: false);

			// These three indexes cover the columns that the foreign keys below constrain and that
			// the reporting functions join on.
			migrationBuilder.CreateIndex(
				name: "ix_ledger_bank_transactions_bank_statement_id",
				table: "ledger_bank_transactions",
				column: "bank_statement_id");

			migrationBuilder.CreateIndex(
				name: "ix_ledger_bank_transactions_gl_account_id",
				table: "ledger_bank_transactions",
				column: "gl_account_id");

			migrationBuilder.CreateIndex(
				name: "ix_bank_statements_gl_account_id",
				table: "bank_statements",
				column: "gl_account_id");

			// Restrict makes deleting a gl_account fail while a statement still references it. A
			// statement whose gl_account_id resolves to NULL in the insert below still satisfies
			// this key.
			migrationBuilder.AddForeignKey(
				name: "fk_bank_statements_gl_account_gl_account_id",
				table: "bank_statements",
				column: "gl_account_id",
				principalTable: "gl_account",
				principalColumn: "id",
				onDelete: ReferentialAction.Restrict);

			// Every bank_statement_id set by the linking UPDATE comes from a bank_statements row,
			// so this key holds after that step.
			migrationBuilder.AddForeignKey(
				name: "fk_ledger_bank_transactions_bank_statements_bank_statement_id",
				table: "ledger_bank_transactions",
				column: "bank_statement_id",
				principalTable: "bank_statements",
				principalColumn: "id",
				onDelete: ReferentialAction.Restrict);

			// This key can be created only because the first insert of Up already added every
			// gl_account_id that ledger_bank_transactions uses.
			migrationBuilder.AddForeignKey(
				name: "fk_ledger_bank_transactions_gl_account_gl_account_id",
				table: "ledger_bank_transactions",
				column: "gl_account_id",
				principalTable: "gl_account",
				principalColumn: "id",
				onDelete: ReferentialAction.Restrict);


			// Only bank_reconciliation ids of length 7 that start with '3' to '7' and have a
			// statement date are copied, and the first character is the ledger number, so an id
			// starting with '4' belongs to ledger 4. The account is chosen in three steps. First,
			// an account that ledger used in the statement's month. Second, the newest account
			// found in the first step for the same ledger. Third, any account the ledger used in
			// or before that month. If a ledger used two accounts in one month, the join yields
			// one statement for each account.
			migrationBuilder.Sql(@"
WITH bank_act_by_month AS (
	SELECT ledger, gl_account_id, DATE_TRUNC('Month', date)::date AS month 
	FROM ledger_bank_transactions
	GROUP BY ledger, gl_account_id, month
)
INSERT INTO bank_statements(gl_account_id, date, start_balance, end_balance, debits, credits)
SELECT
	COALESCE(
		COALESCE(b.gl_account_id,
		FIRST_VALUE(gl_account_id) OVER (PARTITION BY SUBSTR(id, 1, 1) ORDER BY gl_account_id IS NULL, statement_date DESC)),
		(SELECT gl_account_id 
		 FROM bank_act_by_month
		 WHERE ledger = LEFT(r.id, 1)::int 
		 	AND month <= DATE_TRUNC('Month', statement_date)::date
		 LIMIT 1
		)
	) AS gl_account_id,
	statement_date AS date,
	prior_balance AS start_balance, 
	new_balance AS end_balance,
	bank_statement_debits AS debits,
	bank_statement_credits AS credits
FROM bank_reconciliation AS r
LEFT JOIN bank_act_by_month AS b ON b.ledger = LEFT(r.id, 1)::int 
	AND b.month = DATE_TRUNC('Month', statement_date)::date
WHERE LENGTH(id) = 7 
	AND statement_date IS NOT NULL
	AND LEFT(r.id, 1) BETWEEN '3' AND '7'
ORDER BY date;
");

			// Adds one month to the first of the month, then steps back one day, so any day in
			// February of a non-leap year gives February 28. STRICT makes a NULL input return
			// NULL.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION end_of_month(
	date)
    RETURNS date
    LANGUAGE 'sql'
    COST 100
    IMMUTABLE STRICT PARALLEL SAFE
AS $BODY$
SELECT (date_trunc('month', $1) + interval '1 month - 1 day')::date;
$BODY$;
");

			// The returned code comes from paycheck.type1 for 'P' rows and from ledger tables a to
			// g, numbered 1 to 7, for 'L' rows. Its last letter gives a month, with A as 1 (ASCII
			// minus 64). For a March check with code ending 'E': (5+12-3)%12 = 2, and from the
			// month number 3+12Y we get May of year Y. A code of 11 means the month before, so 'B'
			// gives February. Lowercase letters mark a row internal. A row whose computed
			// month-end matches no statement for its account is also marked internal. A non-letter
			// final character leaves the row unlinked.
			migrationBuilder.Sql(@"
WITH payroll_transactions AS (
	SELECT pt.ledger, pt.id, pt.date, pt.gl_account_id, ledger_type, type1 AS returned_code
	FROM ledger_bank_transactions AS pt
	LEFT JOIN paycheck AS p ON p.id = pt.id
	WHERE ledger_type = 'P'
), ledger_transactions AS (
	SELECT lbt.ledger, lbt.id, lbt.date, lbt.gl_account_id, ledger_type, returned_code
	FROM (
		SELECT 1 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_a_transaction
		UNION ALL
		SELECT 2 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_b_transaction
		UNION ALL
		SELECT 3 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_c_transaction
		UNION ALL
		SELECT 4 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_d_transaction
		UNION ALL
		SELECT 5 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_e_transaction
		UNION ALL
		SELECT 6 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_f_transaction
		UNION ALL
		SELECT 7 AS ledger, id, date, discount_and_month_returned AS returned_code FROM ledger_g_transaction
	) AS trans
	JOIN ledger_bank_transactions AS lbt ON lbt.ledger = trans.ledger AND lbt.id = trans.id AND lbt.ledger_type = 'L'
), all_transactions AS (
	SELECT * FROM payroll_transactions
	UNION ALL
	SELECT * FROM ledger_transactions
), calc_returns AS (
	SELECT *,
		DATE_PART('Month', date)::int + (DATE_PART('Year', date)::int * 12) AS check_month_num,
		CASE WHEN ASCII(UPPER(RIGHT(returned_code, 1))) - 64 > 0 THEN
			(ASCII(UPPER(RIGHT(returned_code, 1))) - 64 + 12 - DATE_PART('Month', date)::int) % 12
		ELSE NULL END AS ret_month_code,
		CASE WHEN ASCII(RIGHT(returned_code, 1)) BETWEEN 97 AND 122 THEN true ELSE false END AS is_internal
	FROM all_transactions
), transactions AS (
	SELECT ledger, gl_account_id, id, date, ledger_type, end_of_month(DATE(ret_year::text || '-' || ret_month::text || '-01')) AS returned_statement_date, is_internal
	FROM (
		SELECT *,
			(CASE WHEN ret_month_code > 10 THEN ret_month_code - 12 ELSE ret_month_code END + check_month_num - 1) / 12 AS ret_year,
			(CASE WHEN ret_month_code > 10 THEN ret_month_code - 12 ELSE ret_month_code END + check_month_num - 1) % 12 + 1 AS ret_month
		FROM calc_returns
	) AS t
), statements_resolved AS (
	SELECT t.ledger, t.gl_account_id, t.id, t.date, t.ledger_type, s.id AS statement_id, 
		CASE WHEN t.returned_statement_date IS NOT NULL AND s.id IS NULL THEN true ELSE t.is_internal END AS is_internal
	FROM transactions AS t
	LEFT JOIN bank_statements AS s ON s.gl_account_id = t.gl_account_id AND s.date::date = t.returned_statement_date
	ORDER BY t.date
)
UPDATE ledger_bank_transactions t
SET bank_statement_id = sr.statement_id, is_internal = sr.is_internal
FROM statements_resolved sr
WHERE t.ledger = sr.ledger 
	AND t.id = sr.id
	AND t.ledger_type = sr.ledger_type
");

			// Runs after the linking step, so it only sees rows that step left unlinked. Those
			// dated on or before the fixed cutoff with a non-zero amount become internal;
			// zero-amount rows and later rows stay outstanding.
			migrationBuilder.Sql(@"
UPDATE ledger_bank_transactions SET is_internal = true
WHERE date <= '2009-12-31' AND bank_statement_id IS NULL AND amount <> 0 AND is_internal = false
");

			// Builds a grid of each gl_account in the id range against each month-end from
			// prev_months before end_date's month up to that month, which is prev_months+1
			// periods. Every ledger detail dated earlier is pushed into the first period, so that
			// total carries all prior history. Details after the last period match no grid row and
			// are dropped. The RIGHT JOIN gives months without activity a total of 0.00.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_period_end_totals(
	start_gl_id bigint,
	end_gl_id bigint,
	end_date date,
	prev_months integer)
    RETURNS TABLE(account_id bigint, period_end date, total_amount numeric) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH periods AS (
	SELECT id AS account_id, end_of_month(month_start::date) AS period_end 
	FROM generate_series(DATE_TRUNC('Month', end_date) - (prev_months * INTERVAL '1' month), DATE_TRUNC('Month', end_date), '1 month') AS month_start
	JOIN gl_account ON true
	WHERE id BETWEEN start_gl_id AND end_gl_id
)
SELECT periods.account_id, period_end, SUM(COALESCE(amount, 0.00)) AS total_amount
FROM (
	SELECT account_id, CASE WHEN end_of_month(date) > (SELECT MIN(period_end) FROM periods) THEN end_of_month(date) ELSE (SELECT MIN(period_end) FROM periods) END AS end_of_month, amount
	FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, '1900-01-01', '2999-12-31', '1900-01-01', '2999-12-31')
	ORDER BY end_of_month DESC
) AS details
RIGHT JOIN periods ON periods.account_id = details.account_id AND periods.period_end = details.end_of_month
GROUP BY periods.account_id, period_end
$BODY$;
");

			// Calls the period function with 36, so each account has exactly 37 periods, which
			// fill the 37 columns. Periods are ordered by year descending, then by date ascending
			// within a year. For an end_date in March of year Y, period1 is January of Y, period4
			// is January of Y-1, and period37 is December of Y-3.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_period_end_totals_3_years(
	start_gl_id bigint,
	end_gl_id bigint,
	end_date date)
    RETURNS TABLE(account_id bigint, period1 date, period2 date, period3 date, period4 date, period5 date, period6 date, period7 date, period8 date, period9 date, period10 date, period11 date, period12 date, period13 date, period14 date, period15 date, period16 date, period17 date, period18 date, period19 date, period20 date, period21 date, period22 date, period23 date, period24 date, period25 date, period26 date, period27 date, period28 date, period29 date, period30 date, period31 date, period32 date, period33 date, period34 date, period35 date, period36 date, period37 date, period1_total numeric, period2_total numeric, period3_total numeric, period4_total numeric, period5_total numeric, period6_total numeric, period7_total numeric, period8_total numeric, period9_total numeric, period10_total numeric, period11_total numeric, period12_total numeric, period13_total numeric, period14_total numeric, period15_total numeric, period16_total numeric, period17_total numeric, period18_total numeric, period19_total numeric, period20_total numeric, period21_total numeric, period22_total numeric, period23_total numeric, period24_total numeric, period25_total numeric, period26_total numeric, period27_total numeric, period28_total numeric, period29_total numeric, period30_total numeric, period31_total numeric, period32_total numeric, period33_total numeric, period34_total numeric, period35_total numeric, period36_total numeric, period37_total numeric) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH accounts AS (
	SELECT account_id, 
		string_agg(period_end::text, ',' ORDER BY DATE_TRUNC('Year', period_end) DESC, period_end) AS periods, 
		string_agg(total_amount::text, ',' ORDER BY DATE_TRUNC('Year', period_end) DESC, period_end) AS period_totals
	FROM gl_accounts_period_end_totals(start_gl_id, end_gl_id, end_date, 36)
	GROUP BY account_id
)
SELECT account_id, 
	date(split_part(periods, ',', 1)) AS period1,
	date(split_part(periods, ',', 2)) AS period2,
	date(split_part(periods, ',', 3)) AS period3,
	date(split_part(periods, ',', 4)) AS period4,
	date(split_part(periods, ',', 5)) AS period5,
	date(split_part(periods, ',', 6)) AS period6,
	date(split_part(periods, ',', 7)) AS period7,
	date(split_part(periods, ',', 8)) AS period8,
	date(split_part(periods, ',', 9)) AS period9,
	date(split_part(periods, ',', 10)) AS period10,
	date(split_part(periods, ',', 11)) AS period11,
	date(split_part(periods, ',', 12)) AS period12,
	date(split_part(periods, ',', 13)) AS period13,
	date(split_part(periods, ',', 14)) AS period14,
	date(split_part(periods, ',', 15)) AS period15,
	date(split_part(periods, ',', 16)) AS period16,
	date(split_part(periods, ',', 17)) AS period17,
	date(split_part(periods, ',', 18)) AS period18,
	date(split_part(periods, ',', 19)) AS period19,
	date(split_part(periods, ',', 20)) AS period20,
	date(split_part(periods, ',', 21)) AS period21,
	date(split_part(periods, ',', 22)) AS period22,
	date(split_part(periods, ',', 23)) AS period23,
	date(split_part(periods, ',', 24)) AS period24,
	date(split_part(periods, ',', 25)) AS period25,
	date(split_part(periods, ',', 26)) AS period26,
	date(split_part(periods, ',', 27)) AS period27,
	date(split_part(periods, ',', 28)) AS period28,
	date(split_part(periods, ',', 29)) AS period29,
	date(split_part(periods, ',', 30)) AS period30,
	date(split_part(periods, ',', 31)) AS period31,
	date(split_part(periods, ',', 32)) AS period32,
	date(split_part(periods, ',', 33)) AS period33,
	date(split_part(periods, ',', 34)) AS period34,
	date(split_part(periods, ',', 35)) AS period35,
	date(split_part(periods, ',', 36)) AS period36,
	date(split_part(periods, ',', 37)) AS period37,
	split_part(period_totals, ',', 1)::numeric AS period1_total,
	split_part(period_totals, ',', 2)::numeric AS period2_total,
	split_part(period_totals, ',', 3)::numeric AS period3_total,
	split_part(period_totals, ',', 4)::numeric AS period4_total,
	split_part(period_totals, ',', 5)::numeric AS period5_total,
	split_part(period_totals, ',', 6)::numeric AS period6_total,
	split_part(period_totals, ',', 7)::numeric AS period7_total,
	split_part(period_totals, ',', 8)::numeric AS period8_total,
	split_part(period_totals, ',', 9)::numeric AS period9_total,
	split_part(period_totals, ',', 10)::numeric AS period10_total,
	split_part(period_totals, ',', 11)::numeric AS period11_total,
	split_part(period_totals, ',', 12)::numeric AS period12_total,
	split_part(period_totals, ',', 13)::numeric AS period13_total,
	split_part(period_totals, ',', 14)::numeric AS period14_total,
	split_part(period_totals, ',', 15)::numeric AS period15_total,
	split_part(period_totals, ',', 16)::numeric AS period16_total,
	split_part(period_totals, ',', 17)::numeric AS period17_total,
	split_part(period_totals, ',', 18)::numeric AS period18_total,
	split_part(period_totals, ',', 19)::numeric AS period19_total,
	split_part(period_totals, ',', 20)::numeric AS period20_total,
	split_part(period_totals, ',', 21)::numeric AS period21_total,
	split_part(period_totals, ',', 22)::numeric AS period22_total,
	split_part(period_totals, ',', 23)::numeric AS period23_total,
	split_part(period_totals, ',', 24)::numeric AS period24_total,
	split_part(period_totals, ',', 25)::numeric AS period25_total,
	split_part(period_totals, ',', 26)::numeric AS period26_total,
	split_part(period_totals, ',', 27)::numeric AS period27_total,
	split_part(period_totals, ',', 28)::numeric AS period28_total,
	split_part(period_totals, ',', 29)::numeric AS period29_total,
	split_part(period_totals, ',', 30)::numeric AS period30_total,
	split_part(period_totals, ',', 31)::numeric AS period31_total,
	split_part(period_totals, ',', 32)::numeric AS period32_total,
	split_part(period_totals, ',', 33)::numeric AS period33_total,
	split_part(period_totals, ',', 34)::numeric AS period34_total,
	split_part(period_totals, ',', 35)::numeric AS period35_total,
	split_part(period_totals, ',', 36)::numeric AS period36_total,
	split_part(period_totals, ',', 37)::numeric AS period37_total
FROM accounts
$BODY$;
");

			// Ledgers 3 to 7 map to the bank1 to bank5 columns of the system_setup row whose id is
			// '#'. Each balance is the sum of ledger details up to ending_date, and COALESCE turns
			// an account with no details into 0.00. UNION removes rows that are fully identical.
			// The final filter keeps only ledgers in the requested range.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION ledger_balances(
	start_ledger bigint,
	end_ledger bigint,
	ending_date date)
    RETURNS TABLE(ledger integer, ledger_gl_account_id bigint, bank_name text, balance numeric) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
SELECT ledger, ledger_gl_account_id, bank_name, COALESCE(balance, 0.00) AS balance
FROM (
	SELECT 3 AS ledger, bank1gl_account_id AS ledger_gl_account_id, bank1name AS bank_name, 
		(SELECT SUM(amount) FROM gl_accounts_ledger_details(bank1gl_account_id, bank1gl_account_id, '1900-01-01', ending_date)) AS balance
	FROM system_setup
	WHERE id = '#'
UNION
	SELECT 4 AS ledger, bank2gl_account_id AS ledger_gl_account_id, bank2name AS bank_name, 
		(SELECT SUM(amount) FROM gl_accounts_ledger_details(bank2gl_account_id, bank2gl_account_id, '1900-01-01', ending_date)) AS balance
	FROM system_setup
	WHERE id = '#'
UNION
	SELECT 5 AS ledger, bank3gl_account_id AS ledger_gl_account_id, bank3name AS bank_name, 
		(SELECT SUM(amount) FROM gl_accounts_ledger_details(bank3gl_account_id, bank3gl_account_id, '1900-01-01', ending_date)) AS balance
	FROM system_setup
	WHERE id = '#'
UNION
	SELECT 6 AS ledger, bank4gl_account_id AS ledger_gl_account_id, bank4name AS bank_name, 
		(SELECT SUM(amount) FROM gl_accounts_ledger_details(bank4gl_account_id, bank4gl_account_id, '1900-01-01', ending_date)) AS balance
	FROM system_setup
	WHERE id = '#'
UNION
	SELECT 7 AS ledger, bank5gl_account_id AS ledger_gl_account_id, bank5name AS bank_name, 
		(SELECT SUM(amount) FROM gl_accounts_ledger_details(bank5gl_account_id, bank5gl_account_id, '1900-01-01', ending_date)) AS balance
	FROM system_setup
	WHERE id = '#'
) AS all_ledgers
WHERE ledger BETWEEN start_ledger AND end_ledger
ORDER BY ledger
$BODY$;
");

			// Swaps a "Last, First" value into "First Last". A value without a comma has an empty
			// second part, and the outer TRIM removes the leading space, so it comes back
			// unchanged. STRICT returns NULL for NULL.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION resolve_name(IN name text)
    RETURNS text
    LANGUAGE 'sql'
    IMMUTABLE STRICT
    PARALLEL SAFE
    COST 100
    
AS $BODY$ SELECT TRIM(TRIM(SPLIT_PART(name, ',', 2)) || ' ' || TRIM(SPLIT_PART(name, ',', 1))); $BODY$;
");

			// Scans every account from 0 up to the highest gl_account id. A transaction is
			// returned when its header total_amount differs from the sum of its detail amounts. It
			// is also returned when the header totals of its ledger and month do not net to zero.
			// In that second case every transaction of that ledger and month is returned.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_transactions_out_of_balance(
	)
    RETURNS TABLE(ledger integer, id bigint, date date, total_amount numeric, detail_total_amount numeric, period_debits_credits_total numeric) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED
    ROWS 1000

AS $BODY$
SELECT ledger, id, date, total_amount, detail_total_amount, period_debits_credits_total
FROM (
	SELECT *, SUM(total_amount) OVER (PARTITION BY ledger, DATE_TRUNC('Month', date)) AS period_debits_credits_total
	FROM (
		SELECT ledger, id, date, total_amount, SUM(amount) AS detail_total_amount
		FROM gl_accounts_ledger_details(0, (SELECT id FROM gl_account ORDER BY id DESC LIMIT 1), '1900-01-01', '2999-12-31', '1900-01-01', '2999-12-31')
		GROUP BY ledger, id, date, total_amount
	) AS tmp
) AS balancing
WHERE total_amount <> detail_total_amount OR period_debits_credits_total <> 0.00
$BODY$;
");

			// Computes the GL balance through the statement date. It then takes the transactions
			// linked to this statement, plus earlier ones on the same account that are either
			// unlinked or linked to a statement dated on or after it. Outstanding means not linked
			// to this statement; future means linked here but dated after it. The adjusted balance
			// takes end_balance, removes outstanding amounts, adds back future ones, and removes
			// internal ones. The id is shown divided by ten, so 12345 becomes "1234.5" and 12340
			// becomes "1234". The LEFT JOIN ON true still returns one row when no transactions
			// match, and an unknown statement_id returns no rows.
			migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION bank_statement_outstanding_transactions(
	statement_id bigint)
    RETURNS TABLE(statement_id bigint, bank_gl_account_id bigint, statement_date timestamp without time zone, start_balance numeric,  end_balance numeric, 
				  debits numeric, credits numeric, debits_returned numeric, credits_returned numeric, debits_returned_future numeric, credits_returned_future numeric, 
				  debits_outstanding numeric, credits_outstanding numeric, debits_internal numeric, credits_internal numeric, adjusted_bank_balance numeric, computer_balance numeric, difference numeric, 
				  ledger_type text, ledger int, id text, date date, contact_id text, contact_name text, debit numeric, credit numeric, is_internal bool, is_outstanding bool, is_returned_future bool) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH current_statement AS (
	SELECT * 
	FROM bank_statements AS s
	LEFT JOIN LATERAL (
		SELECT SUM(amount) AS computer_balance 
		FROM gl_accounts_ledger_details(s.gl_account_id, s.gl_account_id, '1900-01-01', s.date::date)
	) AS calc_balance ON true
	WHERE id = statement_id
), transactions AS (
	SELECT 
		SUM(CASE WHEN is_outstanding = false AND is_internal = false THEN debit END) OVER() AS debits_returned,
		SUM(CASE WHEN is_outstanding = false AND is_internal = false THEN credit END) OVER() AS credits_returned,
		SUM(CASE WHEN is_returned_future THEN debit END) OVER() AS debits_returned_future,
		SUM(CASE WHEN is_returned_future THEN credit END) OVER() AS credits_returned_future,
		SUM(CASE WHEN is_outstanding THEN debit END) OVER() AS debits_outstanding,
		SUM(CASE WHEN is_outstanding THEN credit END) OVER() AS credits_outstanding,
		SUM(CASE WHEN is_internal THEN debit END) OVER() AS debits_internal,
		SUM(CASE WHEN is_internal THEN credit END) OVER() AS credits_internal,
		t.ledger_type, t.ledger, i.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	FROM ledger_bank_transactions AS t
	LEFT JOIN bank_statements AS s ON s.id = t.bank_statement_id
	LEFT JOIN vendor AS v ON v.id = t.vendor_id
	LEFT JOIN employee AS e ON e.id = t.employee_id,
		LATERAL (SELECT REPLACE((t.id::numeric / 10)::numeric(10,1)::text, '.0', '') AS id) i,
		LATERAL (SELECT COALESCE(COALESCE(v.id, e.id), '') AS contact_id) c_id,
		LATERAL (SELECT resolve_name(COALESCE(COALESCE(v.name, e.name), vendor_id || employee_id)) AS contact_name) c_name,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount < 0 THEN (t.paycheck_amount + t.amount) * -1 END AS debit) d,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount > 0 THEN (t.paycheck_amount + t.amount) END AS credit) c,
		LATERAL (SELECT CASE WHEN s.id IS NULL OR s.id <> (SELECT id FROM current_statement) THEN true ELSE false END AS is_outstanding) o,
		LATERAL (SELECT CASE WHEN s.id = (SELECT id FROM current_statement) AND t.date > s.date THEN true ELSE false END AS is_returned_future) f
	WHERE s.id = (SELECT id FROM current_statement)								--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)						--Prior transaction
			AND (s.id IS NULL OR s.date >= (SELECT date FROM current_statement))	--   and never returned or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)		--   and for this bank account
		   )
	GROUP BY t.ledger_type, t.ledger, i.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	ORDER BY t.date
)
SELECT s.id AS statement_id, s.gl_account_id AS bank_gl_account_id, s.date AS statement_date, 
	start_balance, end_balance, debits, credits,
	debits_returned, credits_returned, debits_returned_future, credits_returned_future, debits_outstanding, credits_outstanding, debits_internal, credits_internal,
	adjusted_bank_balance, s.computer_balance, ABS(adjusted_bank_balance - s.computer_balance) AS difference,
	t.ledger_type, t.ledger, t.id, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
FROM current_statement AS s 
LEFT JOIN transactions AS t ON true,
LATERAL (SELECT COALESCE(end_balance, 0)
		- COALESCE(debits_outstanding, 0) + COALESCE(credits_outstanding, 0)
		+ COALESCE(debits_returned_future, 0) - COALESCE(credits_returned_future, 0)
		- COALESCE(debits_internal, 0) + COALESCE(credits_internal, 0) AS adjusted_bank_balance) ab
ORDER BY t.date, t.ledger, t.id
$BODY$;
");

		}

		/// <summary>
		/// Reverses Up in this order: functions, then foreign keys, then indexes, then the column.
		/// Each caller is dropped before the functions it calls.
		/// </summary>
		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// The argument list is given so that DROP FUNCTION picks this exact signature.
			migrationBuilder.Sql(@"DROP FUNCTION bank_statement_outstanding_transactions(bigint);");
			migrationBuilder.Sql(@"DROP FUNCTION gl_transactions_out_of_balance();");
			migrationBuilder.Sql(@"DROP FUNCTION ledger_balances(bigint, bigint, date);");
			// Dropped before gl_accounts_period_end_totals because it calls that function.
			migrationBuilder.Sql(@"DROP FUNCTION gl_accounts_period_end_totals_3_years(bigint, bigint, date)");
			migrationBuilder.Sql(@"DROP FUNCTION gl_accounts_period_end_totals(bigint, bigint, date, integer);");
			// Dropped last among these functions because gl_accounts_period_end_totals uses it.
			migrationBuilder.Sql(@"DROP FUNCTION end_of_month(date);");
			
			// The foreign keys go first, before the indexes on the same columns are dropped.
			migrationBuilder.DropForeignKey(
				name: "fk_bank_statements_gl_account_gl_account_id",
				table: "bank_statements");

			migrationBuilder.DropForeignKey(
				name: "fk_ledger_bank_transactions_bank_statements_bank_statement_id",
				table: "ledger_bank_transactions");

			migrationBuilder.DropForeignKey(
				name: "fk_ledger_bank_transactions_gl_account_gl_account_id",
				table: "ledger_bank_transactions");

			migrationBuilder.DropIndex(
				name: "ix_ledger_bank_transactions_bank_statement_id",
				table: "ledger_bank_transactions");

			migrationBuilder.DropIndex(
				name: "ix_ledger_bank_transactions_gl_account_id",
				table: "ledger_bank_transactions");

			migrationBuilder.DropIndex(
				name: "ix_bank_statements_gl_account_id",
				table: "bank_statements");

			// Dropping is_internal also removes the flags set by the linking update and the cutoff
			// update.
			migrationBuilder.DropColumn(
				name: "is_internal",
				table: "ledger_bank_transactions");
		}
	}
}
