/*
 * Extends bank statement reconciliation in the company PostgreSQL database by giving each ledger
 * bank transaction a reference number and by enforcing rules on bank statements. Up adds the
 * column and fills it from printed check numbers on payable checks, or else from the transaction
 * id. It also rounds every stored id to one decimal place so later lookups match. It then
 * redefines the trigger function that mirrors ledger and paycheck rows into
 * ledger_bank_transactions, adds triggers that copy printed check numbers and validate statement
 * edits, and rebuilds the reconciliation report function to return the new column. Down removes
 * these objects in dependency order and restores the earlier function bodies before dropping the
 * column.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210929114512_Statement_Reconciliation_Improvements")]
    public partial class Statement_Reconciliation_Improvements : Migration
    {
        /// <summary>
        /// The steps depend on their order. The column must exist before the backfills, and the
        /// printed-check backfill must come before the fallback that only fills NULLs. The report
        /// function must be dropped before it is recreated with its new result shape.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable because existing rows have no value until the two backfill statements below
            // fill them.
            migrationBuilder.AddColumn<string>(
                name: "reference_number",
                table: "ledger_bank_transactions",
                type: "text",
                nullable: true);

            // Copies each payable check's printed check number onto the bank transaction with the
            // same ledger type, date and id. Ids starting with 'P' give ledger type 'P', and other
            // ids give 'L'. When the second character is 'L', the bank id is check_id divided by
            // ten, so check_id 1235 matches id 123.5; otherwise check_id is matched as is. The >
            // '' filter leaves out checks whose printed number is empty or NULL, so their
            // transactions stay NULL for the next step.
            migrationBuilder.Sql(@"
WITH ap_checks AS (
	SELECT SUBSTR(id, 2, 1) AS ledger,
		CASE WHEN LEFT(id, 1) = 'P' THEN 'P' ELSE 'L' END AS ledger_type, 
		check_id, date, amount, printed_check_id0
	FROM public.accounts_payable_check
	WHERE printed_check_id0 > ''
	ORDER BY check_id DESC
)
UPDATE ledger_bank_transactions AS l
SET reference_number = c.printed_check_id0
FROM ap_checks AS c
WHERE l.ledger_type = c.ledger_type 
	AND l.date = c.date
	AND CASE WHEN c.ledger = 'L' THEN
			l.id = c.check_id::numeric / 10
		ELSE
			l.id = c.check_id::numeric
		END
");

            // Fills the rows that no printed check number reached. The id is shown with one
            // decimal and a trailing '.0' removed, so id 4512 becomes '4512' while 123.5 stays
            // '123.5'. Because this runs after the check backfill, printed numbers are never
            // overwritten.
            migrationBuilder.Sql(@"
UPDATE ledger_bank_transactions
SET reference_number = REPLACE(id::numeric(28,1)::text, '.0', '')
WHERE reference_number IS NULL;
");

            // Stores every id at scale one. Numeric division such as 1235::numeric / 10 yields
            // 123.5000000000000000, and the trigger function below now casts to numeric(28,1), so
            // existing rows are brought to the same form as new ones.
            migrationBuilder.Sql(@"
UPDATE ledger_bank_transactions
SET id = id::numeric(28,1)
");

            // Trigger function that mirrors each source row into ledger_bank_transactions. The
            // ledger comes from the table name (ledger_c to ledger_g give 3 to 7) or, for
            // paychecks, from resolve_bank_account_for_payroll at the row date. Ledger ids are
            // divided by ten and held at one decimal; paycheck ids are kept as they are. Ledger
            // totals are stored negated in amount and paycheck check_amount negated in
            // paycheck_amount, with the other set to zero: a 250.00 total gives amount -250.00.
            // Delete removes the matching row; other operations upsert on the primary key.
            // reference_number is set only on insert, so the update branch keeps any printed check
            // number.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.adjust_ledger_bank_balance()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$

DECLARE ledger_num integer = 
	CASE TG_TABLE_NAME
		WHEN 'ledger_c_transaction' THEN 3
		WHEN 'ledger_d_transaction' THEN 4
		WHEN 'ledger_e_transaction' THEN 5
		WHEN 'ledger_f_transaction' THEN 6
		WHEN 'ledger_g_transaction' THEN 7
		WHEN 'paycheck' THEN (SELECT ledger FROM resolve_bank_account_for_payroll(NEW.date))
	END;
DECLARE new_id numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN NEW.id ELSE (NEW.id::numeric / 10)::numeric(28,1) END;
DECLARE old_id numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN OLD.id ELSE (OLD.id::numeric / 10)::numeric(28,1) END;
DECLARE act_id bigint = CASE TG_TABLE_NAME WHEN 'paycheck' THEN (SELECT account_id FROM resolve_bank_account_for_payroll(NEW.date) LIMIT 1) ELSE (SELECT resolve_bank_account(ledger_num, NEW.date)) END;
DECLARE ven_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN '' ELSE row_to_json(NEW) ->> 'vendor_id' END;
DECLARE led_tp text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 'P' ELSE 'L' END;
DECLARE emp_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN row_to_json(NEW) ->> 'employee_id' ELSE '' END;
DECLARE tot_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 0.00 ELSE COALESCE((row_to_json(NEW) ->> 'total_amount')::numeric, 0) * -1 END;
DECLARE pay_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN COALESCE((row_to_json(NEW) ->> 'check_amount')::numeric, 0) * -1 ELSE 0.00 END;
BEGIN
	IF (TG_OP = 'DELETE') THEN
		DELETE FROM ledger_bank_transactions
		WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = old_id
				AND ledger_bank_transactions.ledger_type = led_tp;
	ELSE
		INSERT INTO ledger_bank_transactions(ledger, id, date, vendor_id, gl_account_id, amount, ledger_type, employee_id, paycheck_amount, reference_number)
		VALUES (
			ledger_num,
			new_id,
			NEW.date, 
			ven_id,
			act_id,
			tot_amt,
			led_tp,
			emp_id,
			pay_amt,
			REPLACE(new_id::text, '.0', '')
		)
		ON CONFLICT ON CONSTRAINT pk_ledger_bank_transactions 
		DO 
		   UPDATE SET 
				date = NEW.date,
				vendor_id = ven_id,
				gl_account_id = act_id,
				amount = tot_amt,
				employee_id = emp_id,
				paycheck_amount = pay_amt
		   WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = new_id
				AND ledger_bank_transactions.ledger_type = led_tp;
	END IF;
	RETURN NEW;
END;
$BODY$;
");

            // Trigger function that pushes a non-empty printed_check_id0 from a payable check onto
            // the matching bank transaction. It uses the same id rule as the backfill: ids
            // starting with 'P' use check_id, and others use check_id divided by ten. use_variable
            // makes the unqualified ledger_type and id in the WHERE clause refer to the local
            // variables, which share names with the table's columns. An empty or NULL printed
            // number skips the update, and the check row is returned unchanged.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.set_ledger_bank_transaction_reference_number()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
#variable_conflict use_variable
DECLARE ledger_type text = CASE WHEN LEFT(NEW.id,1) = 'P' THEN 'P' ELSE 'L' END;
DECLARE id numeric = CASE WHEN ledger_type = 'P' THEN NEW.check_id::numeric ELSE NEW.check_id::numeric / 10 END;
BEGIN
	IF ((TG_OP = 'INSERT' OR TG_OP = 'UPDATE') AND NEW.printed_check_id0 <> '') THEN
		UPDATE ledger_bank_transactions AS l
		SET reference_number = NEW.printed_check_id0
		WHERE l.ledger_type = ledger_type 
			AND l.date = NEW.date
			AND l.id = id;
	END IF;
	RETURN NEW;
END;
$BODY$;
");

            // Fires before each insert or update of a payable check, so a printed check number
            // saved on a check reaches its bank transaction within the same statement.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_ledger_bank_transaction_reference_number
    BEFORE INSERT OR UPDATE 
    ON public.accounts_payable_check
    FOR EACH ROW
    EXECUTE FUNCTION public.set_ledger_bank_transaction_reference_number();
");

            // Validation trigger for bank statements, scoped to each bank GL account. Delete is
            // refused if a later-dated statement exists; returning OLD lets an allowed delete
            // proceed. Inserts and updates must balance, for example 1000 + 250 - 100 = 1150. The
            // account cannot change while the statement holds transactions of another account, and
            // inserts cannot predate an existing statement. A statement with later ones keeps its
            // balances and may only move between its neighbours' dates, with 1900-01-01 and
            // 2999-12-31 at the ends. The start balance must equal the latest earlier end balance;
            // with none, the subquery is NULL and passes.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.verify_bank_statement_change()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$
BEGIN
	IF (TG_OP = 'DELETE') THEN
		IF (SELECT COUNT(id) 
			FROM bank_statements 
			WHERE gl_account_id = OLD.gl_account_id AND date > OLD.date) > 0 THEN
				RAISE EXCEPTION 'You may only delete the last bank statement!';
		END IF;
		RETURN OLD;
	END IF;
	
	IF (TG_OP = 'INSERT' OR TG_OP = 'UPDATE') THEN
		IF NEW.start_balance + NEW.credits - NEW.debits <> NEW.end_balance THEN
			RAISE EXCEPTION 'Start Balance + Credits - Debits must equal End Balance!';
		ELSEIF TG_OP = 'UPDATE'
			AND NEW.gl_account_id <> OLD.gl_account_id 
			AND (SELECT COUNT(id) 
				 FROM ledger_bank_transactions 
				 WHERE bank_statement_id = NEW.id 
				 	AND gl_account_id <> NEW.gl_account_id) > 0 THEN
			RAISE EXCEPTION 'You may not change Bank Account on a statement with returned transactions!';
		END IF;
		
		IF (TG_OP = 'INSERT') 
			AND (SELECT COUNT(id) 
				FROM bank_statements 
				WHERE gl_account_id = NEW.gl_account_id 
					AND date > NEW.date) > 0 THEN
						RAISE EXCEPTION 'New statements must have a date following the most recent statement!';
		END IF;
		
		IF TG_OP = 'UPDATE'
			AND (SELECT COUNT(id) 
				FROM bank_statements 
				WHERE gl_account_id = OLD.gl_account_id 
					AND date > OLD.date) > 0 THEN --There are statements beyond this one. Only the date may be changed
			IF NEW.start_balance <> OLD.start_balance THEN
				RAISE EXCEPTION 'Start Balance may not be changed on prior statments!';
			ELSEIF NEW.end_balance <> OLD.end_balance THEN
				RAISE EXCEPTION 'End Balance may not be changed on prior statments!';
			ELSEIF (SELECT COUNT(*)  --Check that the new date is within range.
				FROM (
					SELECT id,
						COALESCE(LAG(date, 1) OVER (PARTITION BY gl_account_id ORDER BY date), '1900-01-01') AS prev_date,
						date,
						COALESCE(LEAD(date, 1) OVER (PARTITION BY gl_account_id ORDER BY date), '2999-12-31') AS next_date
					FROM public.bank_statements
				) AS tmp
				WHERE NEW.date BETWEEN prev_date AND next_date
					AND id = NEW.id
				) < 1 THEN
					RAISE EXCEPTION 'Statement date must be between the surrounding statement dates!';
			END IF;
		END IF;
		
		IF (SELECT COALESCE(end_balance, NEW.start_balance) 
			FROM bank_statements 
			WHERE gl_account_id = NEW.gl_account_id 
				AND date < NEW.date
				AND id <> NEW.id
			ORDER BY date DESC LIMIT 1) <> NEW.start_balance THEN
				RAISE EXCEPTION 'Start Balance must match previous statement End Balance!';
		END IF;
	END IF;
	
	RETURN NEW;
END;
$BODY$;
");

            // Runs before every insert, update and delete of a statement, so a raised exception
            // aborts the change.
            migrationBuilder.Sql(@"
CREATE TRIGGER check_verify_bank_statement_change
    BEFORE INSERT OR DELETE OR UPDATE 
    ON public.bank_statements
    FOR EACH ROW
    EXECUTE FUNCTION public.verify_bank_statement_change();
");

            // PostgreSQL will not change a function's result columns through CREATE OR REPLACE.
            // The new definition changes id to numeric and adds reference_number, so the existing
            // function is dropped first.
            migrationBuilder.Sql("DROP FUNCTION public.bank_statement_outstanding_transactions(bigint);");

            // Reconciliation report for one statement: one row per transaction, with the statement
            // header and totals repeated on each row. The LEFT JOIN ON true still yields one row
            // when no transaction qualifies, and an unknown statement_id yields none. It lists
            // transactions returned on this statement. It also lists same-account transactions
            // dated on or before it with a nonzero amount that were either never returned and not
            // internal, or returned on a statement dated on or after it. A negative amount plus
            // paycheck_amount is a debit; a positive one is a credit. adjusted_bank_balance works
            // out as, for example, 5000 - 300 outstanding debits + 100 outstanding credits + 50
            // future-dated returned debits = 4850.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.bank_statement_outstanding_transactions(
	statement_id bigint)
    RETURNS TABLE(statement_id bigint, bank_gl_account_id bigint, statement_date timestamp without time zone, start_balance numeric, end_balance numeric, debits numeric, credits numeric, debits_returned numeric, credits_returned numeric, debits_returned_future numeric, credits_returned_future numeric, debits_outstanding numeric, credits_outstanding numeric, debits_internal numeric, credits_internal numeric, adjusted_bank_balance numeric, computer_balance numeric, difference numeric, ledger_type text, ledger integer, id numeric, reference_number text, date date, contact_id text, contact_name text, debit numeric, credit numeric, is_internal boolean, is_outstanding boolean, is_returned_future boolean) 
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
		t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	FROM ledger_bank_transactions AS t
	LEFT JOIN bank_statements AS s ON s.id = t.bank_statement_id
	LEFT JOIN vendor AS v ON v.id = t.vendor_id
	LEFT JOIN employee AS e ON e.id = t.employee_id,
		LATERAL (SELECT COALESCE(COALESCE(v.id, e.id), '') AS contact_id) c_id,
		LATERAL (SELECT resolve_name(COALESCE(COALESCE(v.name, e.name), vendor_id || employee_id)) AS contact_name) c_name,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount < 0 THEN (t.paycheck_amount + t.amount) * -1 END AS debit) d,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount > 0 THEN (t.paycheck_amount + t.amount) END AS credit) c,
		LATERAL (SELECT CASE WHEN s.id IS NULL OR s.id <> (SELECT id FROM current_statement) THEN true ELSE false END AS is_outstanding) o,
		LATERAL (SELECT CASE WHEN s.id = (SELECT id FROM current_statement) AND t.date > s.date THEN true ELSE false END AS is_returned_future) f
	WHERE s.id = (SELECT id FROM current_statement)															--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)													--Prior transaction
			AND ((s.id IS NULL AND t.is_internal = false) OR s.date >= (SELECT date FROM current_statement))	--   and never returned and not internal or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)									--   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)														--   and has an amount
		   )
	GROUP BY t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
	ORDER BY t.date
)
SELECT s.id AS statement_id, s.gl_account_id AS bank_gl_account_id, s.date AS statement_date, 
	start_balance, end_balance, debits, credits,
	debits_returned, credits_returned, debits_returned_future, credits_returned_future, debits_outstanding, credits_outstanding, debits_internal, credits_internal,
	adjusted_bank_balance, s.computer_balance, ABS(adjusted_bank_balance - s.computer_balance) AS difference,
	t.ledger_type, t.ledger, t.id, t.reference_number, t.date, contact_id, contact_name, debit, credit, is_internal, is_outstanding, is_returned_future
FROM current_statement AS s 
LEFT JOIN transactions AS t ON true,
LATERAL (SELECT COALESCE(end_balance, 0)
		- COALESCE(debits_outstanding, 0) + COALESCE(credits_outstanding, 0)
		+ COALESCE(debits_returned_future, 0) - COALESCE(credits_returned_future, 0) AS adjusted_bank_balance) ab
ORDER BY t.date, t.ledger, t.id
$BODY$;
");
        }

        /// <summary>
        /// Undoes Up in reverse dependency order. Triggers are dropped before the functions they
        /// call, since PostgreSQL refuses to drop a function that a trigger still uses.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("DROP TRIGGER check_verify_bank_statement_change ON public.bank_statements;");

            migrationBuilder.Sql("DROP FUNCTION public.verify_bank_statement_change();");

            // The payable-check trigger is dropped before its function for the same reason.
            migrationBuilder.Sql("DROP TRIGGER update_ledger_bank_transaction_reference_number ON public.accounts_payable_check;");

            migrationBuilder.Sql("DROP FUNCTION public.set_ledger_bank_transaction_reference_number();");

            // Dropped rather than replaced, because the restored definition returns id as text and
            // has no reference_number column.
            migrationBuilder.Sql("DROP FUNCTION public.bank_statement_outstanding_transactions(bigint);");

            // Restores the report with the id formatted as text at one decimal with '.0' removed,
            // and without reference_number, so nothing reads the column once it is dropped.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.bank_statement_outstanding_transactions(
	statement_id bigint)
    RETURNS TABLE(statement_id bigint, bank_gl_account_id bigint, statement_date timestamp without time zone, start_balance numeric, end_balance numeric, debits numeric, credits numeric, debits_returned numeric, credits_returned numeric, debits_returned_future numeric, credits_returned_future numeric, debits_outstanding numeric, credits_outstanding numeric, debits_internal numeric, credits_internal numeric, adjusted_bank_balance numeric, computer_balance numeric, difference numeric, ledger_type text, ledger integer, id text, date date, contact_id text, contact_name text, debit numeric, credit numeric, is_internal boolean, is_outstanding boolean, is_returned_future boolean) 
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
		LATERAL (SELECT REPLACE(t.id::numeric(10,1)::text, '.0', '') AS id) i,
		LATERAL (SELECT COALESCE(COALESCE(v.id, e.id), '') AS contact_id) c_id,
		LATERAL (SELECT resolve_name(COALESCE(COALESCE(v.name, e.name), vendor_id || employee_id)) AS contact_name) c_name,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount < 0 THEN (t.paycheck_amount + t.amount) * -1 END AS debit) d,
		LATERAL (SELECT CASE WHEN t.amount + t.paycheck_amount > 0 THEN (t.paycheck_amount + t.amount) END AS credit) c,
		LATERAL (SELECT CASE WHEN s.id IS NULL OR s.id <> (SELECT id FROM current_statement) THEN true ELSE false END AS is_outstanding) o,
		LATERAL (SELECT CASE WHEN s.id = (SELECT id FROM current_statement) AND t.date > s.date THEN true ELSE false END AS is_returned_future) f
	WHERE s.id = (SELECT id FROM current_statement)															--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)													--Prior transaction
			AND ((s.id IS NULL AND t.is_internal = false) OR s.date >= (SELECT date FROM current_statement))	--   and never returned and not internal or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)									--   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)														--   and has an amount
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
		+ COALESCE(debits_returned_future, 0) - COALESCE(credits_returned_future, 0) AS adjusted_bank_balance) ab
ORDER BY t.date, t.ledger, t.id
$BODY$;
");

            // Restores the mirroring trigger function, which neither casts ids to one decimal nor
            // writes reference_number. Without this step, the Up body, which inserts
            // reference_number, would stay active after the column is dropped.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.adjust_ledger_bank_balance()
    RETURNS trigger
    LANGUAGE 'plpgsql'
    COST 100
    VOLATILE NOT LEAKPROOF
AS $BODY$

DECLARE ledger_num integer = 
	CASE TG_TABLE_NAME
		WHEN 'ledger_c_transaction' THEN 3
		WHEN 'ledger_d_transaction' THEN 4
		WHEN 'ledger_e_transaction' THEN 5
		WHEN 'ledger_f_transaction' THEN 6
		WHEN 'ledger_g_transaction' THEN 7
		WHEN 'paycheck' THEN (SELECT ledger FROM resolve_bank_account_for_payroll(NEW.date))
	END;
DECLARE new_id numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN NEW.id ELSE NEW.id::numeric / 10 END;
DECLARE old_id numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN OLD.id ELSE OLD.id::numeric / 10 END;
DECLARE act_id bigint = CASE TG_TABLE_NAME WHEN 'paycheck' THEN (SELECT account_id FROM resolve_bank_account_for_payroll(NEW.date) LIMIT 1) ELSE (SELECT resolve_bank_account(ledger_num, NEW.date)) END;
DECLARE ven_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN '' ELSE row_to_json(NEW) ->> 'vendor_id' END;
DECLARE led_tp text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 'P' ELSE 'L' END;
DECLARE emp_id text = CASE TG_TABLE_NAME WHEN 'paycheck' THEN row_to_json(NEW) ->> 'employee_id' ELSE '' END;
DECLARE tot_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN 0.00 ELSE COALESCE((row_to_json(NEW) ->> 'total_amount')::numeric, 0) * -1 END;
DECLARE pay_amt numeric = CASE TG_TABLE_NAME WHEN 'paycheck' THEN COALESCE((row_to_json(NEW) ->> 'check_amount')::numeric, 0) * -1 ELSE 0.00 END;
BEGIN
	IF (TG_OP = 'DELETE') THEN
		DELETE FROM ledger_bank_transactions
		WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = old_id
				AND ledger_bank_transactions.ledger_type = led_tp;
	ELSE
		INSERT INTO ledger_bank_transactions(ledger, id, date, vendor_id, gl_account_id, amount, ledger_type, employee_id, paycheck_amount)
		VALUES (
			ledger_num,
			new_id,
			NEW.date, 
			ven_id,
			act_id,
			tot_amt,
			led_tp,
			emp_id,
			pay_amt
		)
		ON CONFLICT ON CONSTRAINT pk_ledger_bank_transactions 
		DO 
		   UPDATE SET 
				date = NEW.date,
				vendor_id = ven_id,
				gl_account_id = act_id,
				amount = tot_amt,
				employee_id = emp_id,
				paycheck_amount = pay_amt
		   WHERE ledger_bank_transactions.ledger = ledger_num 
				AND ledger_bank_transactions.id = new_id
				AND ledger_bank_transactions.ledger_type = led_tp;
	END IF;
	RETURN NEW;
END;
$BODY$;
");

            // Dropped last, after every function that wrote or read the column has been replaced
            // or removed.
            migrationBuilder.DropColumn(
                name: "reference_number",
                table: "ledger_bank_transactions");
        }
    }
}
