/*
 * An Entity Framework Core migration that installs two PostgreSQL SQL functions for customer
 * balances over a text id range. The first recomputes each customer's balance, order deposits and
 * non-invoiced amount from the invoice and deposit tables, and returns the customers whose figures
 * differ from the customer_posted table. The second calls the first and writes the recomputed
 * values back into customer_posted. Down removes both functions, in the reverse of the order Up
 * creates them.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
	[DbContext(typeof(CompanyDbContext))]
	[Migration("20200307190055_Add_Customer_Balance_Functions")]
	public partial class Add_Customer_Balance_Functions : Migration
	{
		/// <summary>
		/// CREATE OR REPLACE lets Up run over functions that already exist with the same signature;
		/// fix_customers_posted_balances is created second, after the function it calls.
		/// </summary>
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Deposit detail rows with discount_earned 'o' count as order deposits; all other rows
			// count as invoice payments, and both include discount_applied. Missing totals become
			// 0.00. For example, invoices 500, payments 200, order deposits 50 and not-applied 30
			// give a balance of 220; with 250 posted, balance_error is -30. The not-applied sum is
			// negated before it is compared with the posted value. Rows start from customer_posted
			// and need a matching customer row, so customers missing from either table are never
			// returned. Under STRICT, a null id bound returns no rows, and BETWEEN compares the
			// ids as text.
			migrationBuilder.Sql(@"
				CREATE OR REPLACE FUNCTION public.customers_out_of_balance(
					start_id text,
					end_id text)
					RETURNS TABLE(id text, name text, balance numeric, posted_balance numeric, balance_error numeric, order_deposits numeric, posted_order_deposits numeric, order_deposits_error numeric, non_invoiced_amount numeric, posted_non_invoiced_amount numeric, non_invoiced_amount_error numeric) 
					LANGUAGE 'sql'

					COST 100
					STABLE STRICT 
					ROWS 1000
    
				AS $BODY$
					WITH payments_applied_totals AS (
						SELECT id, SUM(order_deposits) AS order_deposits, SUM(invoice_payments) AS invoice_payments
						FROM (
							SELECT customer_id AS id,
								CASE WHEN discount_earned = 'o' THEN COALESCE(SUM(payment_applied + discount_applied), 0.00) ELSE 0.00 END AS order_deposits,
								CASE WHEN discount_earned <> 'o' THEN COALESCE(SUM(payment_applied + discount_applied), 0.00) ELSE 0.00 END AS invoice_payments
							FROM deposit_detail
							JOIN deposit ON deposit.id = deposit_detail.id
							WHERE customer_id BETWEEN start_id AND end_id
							GROUP BY customer_id, discount_earned
						) t
						GROUP BY id
					), nia_totals AS (
						SELECT customer_id AS id, 
						SUM(amount_not_applied) AS non_invoiced_amounts
						FROM deposit
						WHERE amount_not_applied <> 0.00 AND customer_id BETWEEN start_id AND end_id
						GROUP BY customer_id
					), sales_totals AS (
						SELECT customer_id AS id,
						SUM(total_invoice) as invoices
						FROM invoice
						WHERE customer_id BETWEEN start_id AND end_id
						GROUP BY customer_id
					), customer_balances AS (
						SELECT
							id, 
							invoices - invoice_payments - order_deposits - non_invoiced_amount AS balance, 
							posted_balance, 
							invoices - invoice_payments - order_deposits - non_invoiced_amount - posted_balance AS balance_error,
							order_deposits,
							posted_order_deposits,
							order_deposits - posted_order_deposits AS order_deposits_error,
							non_invoiced_amount * -1 AS non_invoiced_amount,
							posted_non_invoiced_amount,
							(non_invoiced_amount * -1) - posted_non_invoiced_amount AS non_invoiced_amount_error
						FROM (
							SELECT customer_posted.id, 
							COALESCE(invoices, 0.00) AS invoices,
							COALESCE(invoice_payments, 0.00) AS invoice_payments,
							COALESCE(payments_applied_totals.order_deposits, 0.00) AS order_deposits,
							COALESCE(nia_totals.non_invoiced_amounts, 0.00) AS non_invoiced_amount,

							COALESCE(customer_posted.balance, 0.00) AS posted_balance,
							COALESCE(customer_posted.order_deposits, 0.00) AS posted_order_deposits,
							COALESCE(customer_posted.non_invoice_amount, 0.00) AS posted_non_invoiced_amount

							FROM customer_posted
							LEFT JOIN payments_applied_totals ON payments_applied_totals.id = customer_posted.id
							LEFT JOIN nia_totals ON nia_totals.id = customer_posted.id
							LEFT JOIN sales_totals ON sales_totals.id = customer_posted.id

							WHERE customer_posted.id BETWEEN start_id AND end_id
						) tempTable
					), out_of_balance AS (
						SELECT customer_balances.*, resolve_name(name) AS name
						FROM customer_balances
						JOIN customer ON customer.id = customer_balances.id
						WHERE balance <> posted_balance OR order_deposits <> posted_order_deposits OR non_invoiced_amount <> posted_non_invoiced_amount
					)

					SELECT id, name, balance, posted_balance, balance_error, 
						order_deposits, posted_order_deposits, order_deposits_error,
						non_invoiced_amount, posted_non_invoiced_amount, non_invoiced_amount_error
					FROM out_of_balance
					ORDER BY id
				$BODY$;
            ");

			// Only customers that customers_out_of_balance returns are updated, so rows already in
			// balance stay unchanged. Their posted balance, order deposits and non-invoice amount
			// are overwritten with the recomputed values.
			migrationBuilder.Sql(@"
				CREATE OR REPLACE FUNCTION public.fix_customers_posted_balances(
					start_id text,
					end_id text)
				RETURNS void
				LANGUAGE 'sql'

				AS $BODY$UPDATE customer_posted
				SET balance = corrected.balance,
					order_deposits = corrected.order_deposits,
					non_invoice_amount = corrected.non_invoiced_amount
				FROM (
					SELECT id, balance, order_deposits, non_invoiced_amount
					FROM customers_out_of_balance(start_id, end_id)
				) AS corrected
				WHERE customer_posted.id = corrected.id
				$BODY$;
			");
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// The fixing function, which calls customers_out_of_balance, is dropped first. Each
			// DROP names the (text, text) signature to select the overload.
			migrationBuilder.Sql("DROP FUNCTION public.fix_customers_posted_balances(text, text);");
			migrationBuilder.Sql("DROP FUNCTION public.customers_out_of_balance(text, text);");
		}
	}
}
