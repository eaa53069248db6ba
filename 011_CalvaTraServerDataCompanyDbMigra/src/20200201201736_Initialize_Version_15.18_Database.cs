using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Initialize_Version_1518_Database : Migration
    {
        /// <summary>
        /// Reverts this migration by dropping every table it owns, along with all the rows in them.
        /// Nothing is archived, so running it against a live database loses all company data. The
        /// order matters. PostgreSQL rejects DROP TABLE on a table that another table still
        /// references by foreign key unless CASCADE is given, and DropTable issues no CASCADE. The
        /// base tables rentals, repair_orders, name, tools and customer are therefore dropped after
        /// everything else.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each call emits a plain DROP TABLE without IF EXISTS. A name that matches no
            // existing table stops the rollback with an error, so every name must match the stored
            // snake_case identifier exactly.
            migrationBuilder.DropTable(
                name: "accounts_payable_check");

            // The tables above rentals are listed alphabetically. A table added here that
            // references another table in this group must still be placed before that table, even
            // if that breaks the alphabetical order.
            migrationBuilder.DropTable(
                name: "assembly");

            migrationBuilder.DropTable(
                name: "assembly_detail");

            migrationBuilder.DropTable(
                name: "bank_reconciliation");

            migrationBuilder.DropTable(
                name: "bank_reconciliation_posted");

            migrationBuilder.DropTable(
                name: "bill");

            migrationBuilder.DropTable(
                name: "bill_detail");

            migrationBuilder.DropTable(
                name: "bill_modified");

            migrationBuilder.DropTable(
                name: "bill_posted");

            migrationBuilder.DropTable(
                name: "caller_id_cross_reference");

            migrationBuilder.DropTable(
                name: "credit_card_transaction");

            migrationBuilder.DropTable(
                name: "customer_posted");

            migrationBuilder.DropTable(
                name: "customer_type");

            migrationBuilder.DropTable(
                name: "department");

            migrationBuilder.DropTable(
                name: "deposit");

            migrationBuilder.DropTable(
                name: "deposit_detail");

            migrationBuilder.DropTable(
                name: "employee");

            migrationBuilder.DropTable(
                name: "employee_additional_info");

            migrationBuilder.DropTable(
                name: "employee_detail");

            migrationBuilder.DropTable(
                name: "employee_posted");

            migrationBuilder.DropTable(
                name: "employer_file");

            migrationBuilder.DropTable(
                name: "fixed_asset");

            migrationBuilder.DropTable(
                name: "form1099");

            migrationBuilder.DropTable(
                name: "gl_account");

            migrationBuilder.DropTable(
                name: "gl_account_posted");

            migrationBuilder.DropTable(
                name: "holiday");

            migrationBuilder.DropTable(
                name: "invoice");

            migrationBuilder.DropTable(
                name: "invoice_detail");

            migrationBuilder.DropTable(
                name: "invoice_posted");

            migrationBuilder.DropTable(
                name: "invoices_loaded");

            migrationBuilder.DropTable(
                name: "item");

            migrationBuilder.DropTable(
                name: "item_detail");

            migrationBuilder.DropTable(
                name: "item_posted");

            migrationBuilder.DropTable(
                name: "item_prior_quantity_sold");

            migrationBuilder.DropTable(
                name: "item_prior_quantity_sold_posted");

            migrationBuilder.DropTable(
                name: "job");

            migrationBuilder.DropTable(
                name: "job_class");

            migrationBuilder.DropTable(
                name: "job_cost");

            migrationBuilder.DropTable(
                name: "job_cost_posted");

            migrationBuilder.DropTable(
                name: "job_detail");

            migrationBuilder.DropTable(
                name: "job_posted");

            migrationBuilder.DropTable(
                name: "labor_billing_rate");

            migrationBuilder.DropTable(
                name: "ledger");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_a_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_b_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_c_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_d_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_detail");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_e_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_f_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_g_transaction");

            migrationBuilder.DropTable(
                name: "ledger_g_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_g_transaction_posted");

            migrationBuilder.DropTable(
                name: "ledger_transaction");

            migrationBuilder.DropTable(
                name: "ledger_transaction_closeout_index");

            migrationBuilder.DropTable(
                name: "ledger_transaction_detail");

            migrationBuilder.DropTable(
                name: "ledger_transaction_posted");

            migrationBuilder.DropTable(
                name: "manifest");

            migrationBuilder.DropTable(
                name: "material");

            migrationBuilder.DropTable(
                name: "material_detail");

            migrationBuilder.DropTable(
                name: "message_log");

            // name_posted is dropped here, ahead of name in the final group.
            migrationBuilder.DropTable(
                name: "name_posted");

            migrationBuilder.DropTable(
                name: "paycheck");

            migrationBuilder.DropTable(
                name: "paycheck_detail");

            migrationBuilder.DropTable(
                name: "paycheck_posted");

            migrationBuilder.DropTable(
                name: "payroll_category");

            migrationBuilder.DropTable(
                name: "payroll_category_detail");

            migrationBuilder.DropTable(
                name: "payroll_category_posted");

            migrationBuilder.DropTable(
                name: "phone_log");

            migrationBuilder.DropTable(
                name: "print_index");

            migrationBuilder.DropTable(
                name: "purchase_order");

            migrationBuilder.DropTable(
                name: "purchase_order_detail");

            migrationBuilder.DropTable(
                name: "purchase_order_posted");

            migrationBuilder.DropTable(
                name: "quoted_price");

            migrationBuilder.DropTable(
                name: "quoted_price_posted");

            // rental_details and rental_groups are dropped here, well before rentals near the end,
            // so they are gone before the table they sit beside.
            migrationBuilder.DropTable(
                name: "rental_details");

            migrationBuilder.DropTable(
                name: "rental_groups");

            // repair_order_details and repair_order_states likewise go before repair_orders, which
            // is dropped in the final group.
            migrationBuilder.DropTable(
                name: "repair_order_details");

            migrationBuilder.DropTable(
                name: "repair_order_states");

            migrationBuilder.DropTable(
                name: "reports");

            migrationBuilder.DropTable(
                name: "revision_cross_reference");

            migrationBuilder.DropTable(
                name: "salesperson");

            migrationBuilder.DropTable(
                name: "salesperson_posted");

            migrationBuilder.DropTable(
                name: "serial_number");

            migrationBuilder.DropTable(
                name: "serial_number_posted");

            migrationBuilder.DropTable(
                name: "shipping_charges");

            migrationBuilder.DropTable(
                name: "shipping_charges_detail");

            migrationBuilder.DropTable(
                name: "shipping_zone");

            migrationBuilder.DropTable(
                name: "single_name_code");

            migrationBuilder.DropTable(
                name: "single_name_code_posted");

            migrationBuilder.DropTable(
                name: "sms_configs");

            migrationBuilder.DropTable(
                name: "sms_messages");

            migrationBuilder.DropTable(
                name: "stock_adjustment");

            migrationBuilder.DropTable(
                name: "stock_adjustment_detail");

            migrationBuilder.DropTable(
                name: "system_setup");

            migrationBuilder.DropTable(
                name: "system_setup_posted");

            migrationBuilder.DropTable(
                name: "time_card");

            migrationBuilder.DropTable(
                name: "time_card_detail");

            migrationBuilder.DropTable(
                name: "transaction_notes");

            migrationBuilder.DropTable(
                name: "user_credential");

            migrationBuilder.DropTable(
                name: "vendor");

            migrationBuilder.DropTable(
                name: "vendor_posted");

            migrationBuilder.DropTable(
                name: "work_order");

            migrationBuilder.DropTable(
                name: "work_order_detail");

            migrationBuilder.DropTable(
                name: "work_order_posted");

            migrationBuilder.DropTable(
                name: "zip_code");

            // From here down are the base tables, which are dropped only after every other table.
            // Any new table that points at one of these must be dropped somewhere above this line.
            migrationBuilder.DropTable(
                name: "rentals");

            migrationBuilder.DropTable(
                name: "repair_orders");

            // name comes after rentals and repair_orders and before customer. Moving it later than
            // customer or earlier than the tables above is only possible if no foreign key changes
            // that requirement.
            migrationBuilder.DropTable(
                name: "name");

            migrationBuilder.DropTable(
                name: "tools");

            // customer is the last drop. customer_posted and customer_type were already removed
            // near the top, so nothing shown here still refers to it by name.
            migrationBuilder.DropTable(
                name: "customer");
        }
    }
}
