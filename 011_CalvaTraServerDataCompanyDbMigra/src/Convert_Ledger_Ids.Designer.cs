using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20210429194230_Convert_Ledger_Ids")]
    public partial class Convert_Ledger_Ids : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<decimal>(
                name: "id",
                table: "ledger_bank_transactions",
                type: "numeric",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint");

            migrationBuilder.Sql("UPDATE ledger_bank_transactions SET id = id + 0.1 WHERE ledger_type = 'L'");
            migrationBuilder.Sql("UPDATE ledger_bank_transactions SET id = id / 10 WHERE ledger_type = 'L'");
            migrationBuilder.Sql("UPDATE ledger_bank_transactions SET id = id - 0.01 WHERE ledger_type = 'L'");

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

            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(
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
	SELECT ledger, (CASE WHEN ledger_type = 'L' THEN id * 10 ELSE id END)::bigint AS id, date, '*-' || vendor_id AS vendor_id, amount AS total_amount, gl_account_id AS account_id, amount, '' AS remark
	FROM ledger_bank_transactions
	WHERE amount <> 0 AND gl_account_id BETWEEN start_gl_id AND end_gl_id
		AND date BETWEEN bal_sheet_start_date AND bal_sheet_end_date
$BODY$;
");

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
	WHERE s.id = (SELECT id FROM current_statement)								--Current returned transactions
		OR (
			t.date <= (SELECT date FROM current_statement)						--Prior transaction
			AND ((s.id IS NULL AND t.is_internal = false) OR s.date >= (SELECT date FROM current_statement))	--   and never returned and not internal or returned on future statements
			AND t.gl_account_id = (SELECT gl_account_id FROM current_statement)	--   and for this bank account
			AND (t.amount <> 0 OR t.paycheck_amount <> 0)						--   and has an amount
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

        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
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

            migrationBuilder.Sql("UPDATE ledger_bank_transactions SET id = id * 10 WHERE ledger_type = 'L'");

            migrationBuilder.AlterColumn<long>(
                name: "id",
                table: "ledger_bank_transactions",
                type: "bigint",
                nullable: false,
                oldClrType: typeof(decimal),
                oldType: "numeric");

            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION public.gl_accounts_ledger_details(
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
$BODY$;");
        }
    }
}
