/*
 * Builds and maintains a `ledger_bank_transactions` table that holds one bank-side row per
 * transaction on ledgers 3–7 and per paycheck. `Up` first backfills that table from existing data.
 * For ledgers 3–7 it takes bank accounts from the rows with vendor_id `'*'` and an id ending in 9,
 * then deletes those rows. For paychecks it takes the account from monthly postings. It then
 * installs two account-resolving functions and a trigger function that keeps the table in step on
 * later inserts, updates and deletes. Last, it redefines the ledger-detail reporting functions so
 * they also return the bank rows. `Down` removes the triggers, the trigger function, the two
 * resolvers and the consolidated overloads, and leaves the data and the
 * `gl_accounts_ledger_details` overloads as `Up` left them.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210408152527_Migrate_Closeouts")]
    public partial class Migrate_Closeouts : Migration
    {
        /// <summary>
        /// The two backfill statements run before any trigger is created, so their inserts and
        /// deletes on the ledger tables write nothing extra into `ledger_bank_transactions`. The
        /// first statement reads through whatever `gl_accounts_ledger_details` already exists in
        /// the database, because that function is replaced only later in this method.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Within each ledger, a running count of the `'*'`/…9 rows taken in descending id
            // order forms a period label. Each such row therefore heads a group made of itself and
            // the lower ids down to the next such row. For example, ledger 3 ids 120, 119*, 115,
            // 109*, 105 give periods 3-0, 3-1, 3-1, 3-2, 3-2. `FIRST_VALUE` hands the heading
            // row's account to the whole group, so 115 takes 119's account. Group 3-0 has no
            // heading row, so its bank account is null and it is skipped. The `GROUP BY` folds a
            // transaction's detail lines into one row with the total negated, so a total of 250 is
            // stored as -250. The heading rows are deleted afterwards, detail rows first, because
            // the detail delete finds its ids through the header rows.
            migrationBuilder.Sql(@"
WITH details AS (
	SELECT *, ledger::text || '-' || (SUM(CASE WHEN vendor_id = '*' AND RIGHT(id::text, 1) = '9' THEN 1 ELSE 0 END) OVER (PARTITION BY ledger ORDER BY id DESC))::text as period,
		CASE WHEN vendor_id = '*' AND RIGHT(id::text, 1) = '9' THEN account_id END AS bank_account_id
	FROM gl_accounts_ledger_details(0, (SELECT id FROM gl_account ORDER BY id DESC LIMIT 1), '1900-01-01', '2999-12-31')
	WHERE ledger BETWEEN 3 AND 7
	ORDER BY id DESC
), bank_account_found AS (
	SELECT *,
		FIRST_VALUE(bank_account_id) OVER (PARTITION BY period ORDER BY id DESC) AS bank_account
	FROM details
	ORDER BY id DESC
), adjustment_entries AS (
	SELECT ledger, id, date, vendor_id, bank_account, total_amount * -1 AS amount
	FROM bank_account_found
	WHERE NOT (vendor_id = '*' AND RIGHT(id::text, 1) = '9')
	GROUP BY ledger, id, date, vendor_id, bank_account, total_amount
	ORDER BY date, ledger, id
)
INSERT INTO ledger_bank_transactions(ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, employee_id, paycheck_amount)
	SELECT ledger, id, 'L' AS ledger_type, date, vendor_id, bank_account, amount, '' AS employee_id, 0.00 AS paycheck_amount
	FROM adjustment_entries WHERE bank_account IS NOT NULL ORDER BY id;

DELETE FROM ledger_c_transaction_detail WHERE id IN (SELECT id FROM ledger_c_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_c_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_d_transaction_detail WHERE id IN (SELECT id FROM ledger_d_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_d_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_e_transaction_detail WHERE id IN (SELECT id FROM ledger_e_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_e_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_f_transaction_detail WHERE id IN (SELECT id FROM ledger_f_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_f_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
DELETE FROM ledger_g_transaction_detail WHERE id IN (SELECT id FROM ledger_g_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9');
DELETE FROM ledger_g_transaction WHERE vendor_id = '*' AND RIGHT(id::text, 1) = '9';
");

            // Backfills one `'P'` row per paycheck. The ledger number comes from the
            // `ap_ledger_gl_account_id` of setup row `'#'`. The account comes from that month's
            // `'PAYROLL ADJUSTMENT'` postings on ledger a: a detail line whose amount equals the
            // negated sum of the month's checks, or, when the amounts differ, a line whose account
            // has `statement1type` `'B'`. For example, checks totalling 5000 in a month match a
            // posting line of -5000 that month. With no match, `COALESCE` falls back to the
            // configured payroll cash account. The row's `amount` is 0 and the negated check
            // amount goes into `paycheck_amount`.
            migrationBuilder.Sql(@"
WITH payroll_ledger AS (
	SELECT ap_ledger_gl_account_id AS ledger, payroll_cash_gl_account_id FROM system_setup WHERE id = '#' LIMIT 1
), month_totals AS (
	SELECT DATE_TRUNC('Month', date)::date AS month, SUM(check_amount) AS total_checks 
	FROM paycheck
	GROUP BY DATE_TRUNC('Month', date)::date
), posting AS (
	SELECT t.id, DATE_TRUNC('Month', t.date)::date AS month, d.account_id, d.amount, g.name, g.statement1type
	FROM ledger_a_transaction AS t
	LEFT JOIN ledger_a_transaction_detail AS d ON d.id = t.id
	LEFT JOIN gl_account AS g on g.id = d.account_id
	WHERE vendor_id = 'PAYROLL ADJUSTMENT'
	ORDER BY t.id, d.line_num
), bank_accounts AS (
	SELECT mt.*, p.id, p.account_id, p.name, p.amount
	FROM month_totals AS mt
	LEFT JOIN posting AS p ON p.month = mt.month 
		AND (mt.total_checks * -1 = p.amount 
			 OR (mt.total_checks * -1 <> p.amount AND p.statement1type = 'B'))
)
INSERT INTO ledger_bank_transactions(ledger, id, ledger_type, date, vendor_id, gl_account_id, amount, employee_id, paycheck_amount)
	SELECT l.ledger, p.id, 'P' AS ledger_type, p.date, '' AS vendor_id, 
		COALESCE(account_id, payroll_cash_gl_account_id) AS gl_account_id, 
		0.00 AS amount, p.employee_id, p.check_amount * -1 AS paycheck_amount 
	FROM paycheck AS p
	LEFT JOIN bank_accounts AS a ON a.month = DATE_TRUNC('Month', p.date)
	LEFT JOIN payroll_ledger AS l ON true
");

            // Returns the bank account for a ledger and date. It first looks for the latest `'L'`
            // row already in `ledger_bank_transactions` for that ledger in the same calendar
            // month. If none exists, it uses the setup bank account mapped to the ledger,
            // `bank1`…`bank5` for ledgers 3…7. For example, ledger 4 with no `'L'` row that month
            // yields `bank2gl_account_id`. A ledger outside 3–7 matches no row, so the function
            // returns null.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION resolve_bank_account(
	ledger_num bigint,
	trans_date date)
    RETURNS bigint
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
AS $BODY$
WITH bank_accounts AS (
	SELECT 3 AS ledger, 'ledger_c_transaction' AS tbl, bank1gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 4 AS ledger, 'ledger_d_transaction' AS tbl, bank2gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 5 AS ledger, 'ledger_e_transaction' AS tbl, bank3gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 6 AS ledger, 'ledger_f_transaction' AS tbl, bank4gl_account_id AS account_id FROM system_setup WHERE id = '#' UNION
	SELECT 7 AS ledger, 'ledger_g_transaction' AS tbl, bank5gl_account_id AS account_id FROM system_setup WHERE id = '#'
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
$BODY$;");

            // Returns at most one (ledger, account) row for a paycheck date. Priority 1 rows are
            // `'P'` rows already stored for the same month, newest date first. The priority 2 row
            // is the configured payroll ledger and cash account, used only when the month has no
            // `'P'` row. If the month has no `'P'` row and setup row `'#'` is missing, the result
            // is empty and the trigger gets nulls.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION resolve_bank_account_for_payroll(
	trans_date date)
    RETURNS TABLE(ledger integer, account_id bigint)
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
AS $BODY$
SELECT ledger, account_id
FROM (
	--account info from prior paychecks
	SELECT 1 AS priority, date, ledger, gl_account_id AS account_id
	FROM ledger_bank_transactions 
	WHERE DATE_TRUNC('MONTH', date) = DATE_TRUNC('MONTH', trans_date)
		AND ledger_type = 'P'
	
	UNION ALL
	
	--currently configured account info for payroll
	(SELECT 2 AS priority, trans_date AS date, ap_ledger_gl_account_id::int AS ledger, payroll_cash_gl_account_id AS account_id FROM system_setup WHERE id = '#' LIMIT 1)
) AS dat
ORDER BY priority, date DESC
LIMIT 1
$BODY$;
");

            // Shared by all six triggers. The firing table's name picks the ledger number and
            // whether the row is `'L'` or `'P'`. Fields are read through `row_to_json(NEW)` so
            // that a column the firing table lacks, such as `vendor_id` on paycheck, yields null
            // instead of a record-field error. Amounts are negated and a null amount counts as 0.
            // On DELETE, `NEW` is null, so a paycheck's ledger then comes from the priority 2
            // setup row, and the matching row is found by that ledger, `OLD.id` and type. Inserts
            // and updates upsert: a clash on `pk_ledger_bank_transactions` updates the existing
            // row in place. In an AFTER trigger the returned value is ignored.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION adjust_ledger_bank_balance()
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
				AND ledger_bank_transactions.id = OLD.id
				AND ledger_bank_transactions.ledger_type = led_tp;
	ELSE
		INSERT INTO ledger_bank_transactions(ledger, id, date, vendor_id, gl_account_id, amount, ledger_type, employee_id, paycheck_amount)
		VALUES (
			ledger_num,
			NEW.id,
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
				AND ledger_bank_transactions.id = NEW.id
				AND ledger_bank_transactions.ledger_type = led_tp;
	END IF;
	RETURN NEW;
END;
$BODY$;
");

            // Creates one row-level AFTER trigger, under the same name, on each of the five ledger
            // tables c–g and on paycheck. Each fires after the change is applied, so the trigger
            // function sees the committed row values through `NEW` and `OLD`.
            migrationBuilder.Sql(@"
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_c_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_d_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_e_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_f_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();
  
CREATE TRIGGER update_bank_account_balance
  AFTER INSERT OR UPDATE OR DELETE
  ON ledger_g_transaction
  FOR EACH ROW
  EXECUTE PROCEDURE adjust_ledger_bank_balance();

CREATE TRIGGER update_bank_account_balance
    AFTER INSERT OR UPDATE OR DELETE
    ON paycheck
    FOR EACH ROW
    EXECUTE PROCEDURE adjust_ledger_bank_balance();
");

            // Passes one date range as both the balance-sheet range and the profit-and-loss range
            // to the six-argument overload.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details(
	start_gl_id bigint,
	end_gl_id bigint,
	start_date date,
	end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED
    ROWS 1000

AS $BODY$
SELECT * FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
");

            // Combines the detail lines of ledgers a–g, numbered 1–7, with the rows of
            // `ledger_bank_transactions`, keeping only non-zero amounts inside the account range.
            // For ledger detail lines, an account below the setup sale-start account is filtered
            // by the balance-sheet dates and any other account by the profit-and-loss dates. Bank
            // rows use only the balance-sheet dates, get `'*-'` prefixed to their vendor and reuse
            // their amount as the total. Because `'P'` rows are stored with amount 0, paychecks
            // never appear in this output.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details(
	start_gl_id bigint,
	end_gl_id bigint,
	bal_sheet_start_date date,
	bal_sheet_end_date date,
	pl_start_date date,
	pl_end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH sale_gl AS (
	SELECT sale_start_gl_account_id AS id
	FROM system_setup 
	WHERE id LIKE '#%'
)
	SELECT 1 AS ledger, ledger_a_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_a_transaction_detail
	JOIN ledger_a_transaction ON ledger_a_transaction.id = ledger_a_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 2 AS ledger, ledger_b_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_b_transaction_detail
	JOIN ledger_b_transaction ON ledger_b_transaction.id = ledger_b_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 3 AS ledger, ledger_c_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_c_transaction_detail
	JOIN ledger_c_transaction ON ledger_c_transaction.id = ledger_c_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 4 AS ledger, ledger_d_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_d_transaction_detail
	JOIN ledger_d_transaction ON ledger_d_transaction.id = ledger_d_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 5 AS ledger, ledger_e_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_e_transaction_detail
	JOIN ledger_e_transaction ON ledger_e_transaction.id = ledger_e_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 6 AS ledger, ledger_f_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_f_transaction_detail
	JOIN ledger_f_transaction ON ledger_f_transaction.id = ledger_f_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT 7 AS ledger, ledger_g_transaction.id, date, vendor_id, total_amount, account_id, amount, remark
	FROM ledger_g_transaction_detail
	JOIN ledger_g_transaction ON ledger_g_transaction.id = ledger_g_transaction_detail.id
	WHERE amount <> 0 AND account_id BETWEEN start_gl_id AND end_gl_id
		AND CASE WHEN account_id < (SELECT id FROM sale_gl) THEN date BETWEEN bal_sheet_start_date AND bal_sheet_end_date ELSE date BETWEEN pl_start_date AND pl_end_date END
UNION ALL
	SELECT ledger, id, date, '*-' || vendor_id AS vendor_id, amount AS total_amount, gl_account_id AS account_id, amount, '' AS remark
	FROM ledger_bank_transactions
	WHERE amount <> 0 AND gl_account_id BETWEEN start_gl_id AND end_gl_id
		AND date BETWEEN bal_sheet_start_date AND bal_sheet_end_date
$BODY$;
");

            // Rows whose account exceeds department_multiplier, and whose remainder is at or above
            // the sale start, are returned a second time under account_id % department_multiplier. For example,
            // with multiplier 1000 and sale start 400, account 3450 also appears as 450.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details_w_consolidated(
	start_gl_id bigint,
	end_gl_id bigint,
	bal_sheet_start_date date,
	bal_sheet_end_date date,
	pl_start_date date,
	pl_end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
WITH setup AS (
	SELECT sale_start_gl_account_id, department_multiplier FROM system_setup WHERE id = '#' LIMIT 1
), details AS (
	SELECT ledger, id, date, vendor_id, total_amount, account_id, amount, remark
	FROM gl_accounts_ledger_details(start_gl_id, end_gl_id, bal_sheet_start_date, bal_sheet_end_date, pl_start_date, pl_end_date)
), consolidated AS (
	SELECT ledger, id, date, vendor_id, total_amount, account_id % (SELECT department_multiplier FROM setup) AS account_id, amount, remark
	FROM details
	WHERE account_id > (SELECT department_multiplier FROM setup) 
		AND account_id % (SELECT department_multiplier FROM setup) >= (SELECT sale_start_gl_account_id FROM setup)
)
SELECT * FROM details
UNION ALL 
SELECT * FROM consolidated
$BODY$;
");

            // Passes one date range for both periods to the six-argument consolidated overload.
            // That overload appends the remainder-account copies described above.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION gl_accounts_ledger_details_w_consolidated(
	start_gl_id bigint,
	end_gl_id bigint,
	start_date date,
	end_date date)
    RETURNS TABLE(ledger integer, id bigint, date date, vendor_id text, total_amount numeric, account_id bigint, amount numeric, remark text) 
    LANGUAGE 'sql'
    COST 100
    STABLE PARALLEL RESTRICTED 
    ROWS 1000

AS $BODY$
SELECT * FROM gl_accounts_ledger_details_w_consolidated(start_gl_id, end_gl_id, start_date, end_date, start_date, end_date);
$BODY$;
");
        }

        /// <summary>
        /// Drops objects in the reverse order of their creation in `Up`, so each object is dropped
        /// before anything it depends on.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
		{
            // Both consolidated overloads share one name, so each drop gives the full argument
            // list to select its overload.
            migrationBuilder.Sql(@"DROP FUNCTION public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date);");
            migrationBuilder.Sql(@"DROP FUNCTION public.gl_accounts_ledger_details_w_consolidated(bigint, bigint, date, date, date, date);");
            // The triggers depend on `adjust_ledger_bank_balance`, so they must be dropped before
            // that function is dropped.
            migrationBuilder.Sql(@"
			DROP TRIGGER update_bank_account_balance ON paycheck;
			DROP TRIGGER update_bank_account_balance ON ledger_g_transaction;
			DROP TRIGGER update_bank_account_balance ON ledger_f_transaction;
			DROP TRIGGER update_bank_account_balance ON ledger_e_transaction;
			DROP TRIGGER update_bank_account_balance ON ledger_d_transaction;
			DROP TRIGGER update_bank_account_balance ON ledger_c_transaction;
		");
            // Succeeds only once all six triggers above are gone, because `DROP FUNCTION` without
            // `CASCADE` refuses to drop a function that triggers still use.
            migrationBuilder.Sql("DROP FUNCTION public.adjust_ledger_bank_balance();");
            // Dropped after the trigger function that called it. The signature names the single
            // date argument.
            migrationBuilder.Sql("DROP FUNCTION resolve_bank_account_for_payroll(date)");
            // The `(bigint, date)` signature must match the one created in `Up` for the drop to
            // find the function.
            migrationBuilder.Sql("DROP FUNCTION resolve_bank_account(bigint, date)");
        }
    }
}
