/*
 * Builds and tears down a PostgreSQL schema for CompanyDbContext as a single EF Core migration,
 * which EF Core records in its migrations history under the id given in the Migration attribute.
 * Up creates each table with its primary key inside the same CREATE TABLE, then adds non-unique
 * indexes, and adds foreign keys only after all their tables exist, so the order in which tables
 * are created never has to follow the references. Down drops the tables with plain DROP TABLE
 * calls and places each table that a foreign key points at after the tables holding that key,
 * because PostgreSQL refuses to drop a table that another table's constraint still references.
 * Keys come in three shapes: bigint identity columns generated by default, text ids the caller
 * supplies, and composite (id, line_num) pairs on the line tables. Up and Down share only the list
 * of table names, which must stay in step: a table created in Up but left out of Down survives a
 * rollback.
 */
using System;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    /// <summary>
    /// Migration to initialize the database at the 15.18 version
    /// </summary>
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20200201201736_Initialize_Version_15.18_Database")]
    public partial class Initialize_Version_1518_Database : Migration
    {
        /// <summary>
        /// Creates the tables of the 15.18 schema, the ones Down drops, with the columns they had before the later
        /// migrations added, renamed or dropped theirs (the fragments of this Up that were left, e.g. the (id, line_num)
        /// keys of the detail tables, are part of it).
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The text id is never generated, so every insert must supply it. amount, cost and
            // quantity are non-null numeric with no precision, so PostgreSQL keeps whatever scale
            // is written: 12.3456 is stored as written, unlike the numeric(28,2) columns of
            // assembly. Non-null also means an insert must give them a value, and EF Core writes 0
            // for an unset decimal property. date is nullable, so a missing date stays null. The
            // table0id/record0id and table1id/record1id pairs and printed_check_id0 are plain text
            // with no foreign key, so any value is accepted.
            migrationBuilder.CreateTable(
                name: "accounts_payable_check",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    check_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    table0id = table.Column<string>(type: "text", nullable: true),
                    record0id = table.Column<string>(type: "text", nullable: true),
                    table1id = table.Column<string>(type: "text", nullable: true),
                    record1id = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    cost = table.Column<decimal>(type: "numeric", nullable: false),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    printed_check_id0 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key also creates a unique B-tree index named
                    // pk_accounts_payable_check, so inserting an id that already exists fails with
                    // a unique violation. Text comparison under a deterministic collation is
                    // exact: 'AB1' and 'ab1' are two different keys, and trailing spaces count as
                    // well.
                    table.PrimaryKey("pk_accounts_payable_check", x => x.id);
                });

            // Every cost, hour and price column here is numeric(28,2). PostgreSQL rounds input to
            // two decimals, half away from zero, so 2.345 is stored as 2.35 and 0.004 as 0.00. A
            // value that needs more than 26 digits before the point fails with a numeric field
            // overflow instead of being truncated. All of them are non-null, so an insert must
            // give each one a value; only spare1, which is text, may be null.
            migrationBuilder.CreateTable(
                name: "assembly",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    labor_hours1 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    labor_hours2 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    labor_hours3 = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    labor_cost = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    subcontract_cost = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    material_quantity = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    material_cost = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric(28,2)", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is a caller-chosen text id and a second row with the same id is
                    // rejected. assembly_detail uses a text id column of the same type, but no
                    // foreign key links the two tables.
                    table.PrimaryKey("pk_assembly", x => x.id);
                });

            // Line rows carry a text id and a bigint line_num, and neither is generated, so the
            // caller sets both. No foreign key ties id to assembly: a line can exist for an id
            // that has no assembly row, and it is left in place when that row is deleted. quantity
            // is unbounded numeric, not numeric(28,2) like the assembly columns, so it keeps every
            // decimal written.
            migrationBuilder.CreateTable(
                name: "assembly_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_assembly_detail", x => new { x.id, x.line_num });
                });

            // The balance, debit, credit and transfer columns are nullable numeric, so null and 0
            // are different states, and SUM skips the null ones. first_outstanding_transaction_id
            // and first_transaction_id are non-null bigints, so every row needs a number there,
            // and EF Core writes 0 when the property is unset. The two *_ledger_id columns beside
            // them are nullable text. No foreign key checks any of these ids.
            migrationBuilder.CreateTable(
                name: "bank_reconciliation",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    prior_balance = table.Column<decimal>(type: "numeric", nullable: true),
                    new_balance = table.Column<decimal>(type: "numeric", nullable: true),
                    bank_statement_debits = table.Column<decimal>(type: "numeric", nullable: true),
                    bank_statement_credits = table.Column<decimal>(type: "numeric", nullable: true),
                    first_outstanding_transaction_id = table.Column<long>(type: "bigint", nullable: false),
                    statement_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    calculated_balance = table.Column<decimal>(type: "numeric", nullable: true),
                    first_outstanding_transaction_ledger_id = table.Column<string>(type: "text", nullable: true),
                    transaction_debits = table.Column<decimal>(type: "numeric", nullable: true),
                    transaction_credits = table.Column<decimal>(type: "numeric", nullable: true),
                    transfers = table.Column<decimal>(type: "numeric", nullable: true),
                    first_transaction_id = table.Column<long>(type: "bigint", nullable: false),
                    first_transaction_ledger_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The text primary key is chosen by the caller, and a duplicate fails on
                    // pk_bank_reconciliation.
                    table.PrimaryKey("pk_bank_reconciliation", x => x.id);
                });

            // This small table is keyed by caller-supplied text. amount is nullable, so a row can
            // hold a code with no amount, and reading that row into a non-nullable decimal would
            // need a default.
            migrationBuilder.CreateTable(
                name: "bank_reconciliation_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: true),
                    code = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The unique key on id allows one row per id value.
                    table.PrimaryKey("pk_bank_reconciliation_posted", x => x.id);
                });

            // id is a bigint identity generated by default. An insert that omits id takes the next
            // value from the column's own sequence, and an insert that supplies id keeps the value
            // given. terms and forms are jsonb: PostgreSQL parses the string on insert and rejects
            // text that is not valid JSON, drops insignificant whitespace, and keeps only the last
            // of any duplicate keys. po_id and invoice_id are non-null bigints, while
            // purchase_order_id may be null and is indexed below. ship_to_id gets an index and a
            // foreign key to customer below.
            migrationBuilder.CreateTable(
                name: "bill",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    vendor_invoice_id = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "jsonb", nullable: true),
                    net_due_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    pay_code = table.Column<string>(type: "text", nullable: true),
                    order_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    po_id = table.Column<long>(type: "bigint", nullable: false),
                    receive_number = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    subcontract = table.Column<string>(type: "text", nullable: true),
                    control_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    ship_to_code = table.Column<string>(type: "text", nullable: true),
                    time_material_contract = table.Column<string>(type: "text", nullable: true),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    date_received = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true),
                    purchase_order_id = table.Column<long>(type: "bigint", nullable: true),
                    ship_to_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Explicit ids do not advance the identity sequence. If rows 1 to 500 are
                    // loaded with their own ids and a row is then inserted without an id,
                    // PostgreSQL hands out 1 and the insert fails with a duplicate key on pk_bill.
                    // This repeats until the sequence is set past the highest id present.
                    table.PrimaryKey("pk_bill", x => x.id);
                });

            // The bigint id here is not an identity, so the caller writes it; line_num is set by
            // the caller too. lot_serial_numbers is jsonb and must hold valid JSON or null.
            // gl_account_id and line_po_id are non-null bigints with no foreign key, so 0 or any
            // other number is stored unchecked. The price, amount and quantity columns are
            // separate non-null numerics; nothing computes one from the others.
            migrationBuilder.CreateTable(
                name: "bill_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    per_case_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    lot_serial_numbers = table.Column<string>(type: "jsonb", nullable: true),
                    freight_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    list_price = table.Column<decimal>(type: "numeric", nullable: false),
                    line_po_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line number under the
                    // same id. The id prefix of the key index supports fetching all lines of one
                    // id.
                    table.PrimaryKey("pk_bill_detail", x => new { x.id, x.line_num });
                });

            // The only column is an identity id, so a row holds nothing but its key. An INSERT
            // with DEFAULT VALUES generates the next id, and an explicit id is accepted as given.
            migrationBuilder.CreateTable(
                name: "bill_modified",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn)
                },
                constraints: table =>
                {
                    // The key is the single id column; an explicit id equal to one already present
                    // fails.
                    table.PrimaryKey("pk_bill_modified", x => x.id);
                });

            // This identity id has a sequence of its own, separate from bill's, so its generated
            // ids do not follow bill.id. A posted row only has the same id as a bill row if that
            // id is written explicitly. check_number_for_date and ledger are non-null bigints.
            // spare0 is non-null numeric, so EF Core writes 0 when it is unset.
            migrationBuilder.CreateTable(
                name: "bill_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    check_number_for_date = table.Column<long>(type: "bigint", nullable: false),
                    ledger = table.Column<long>(type: "bigint", nullable: false),
                    spare0 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on id. Any explicit id at or above the sequence's next value will
                    // collide once the sequence reaches it.
                    table.PrimaryKey("pk_bill_posted", x => x.id);
                });

            // Like bill_modified, the table holds only an identity id, so a row is just a
            // generated or supplied bigint key.
            migrationBuilder.CreateTable(
                name: "credit_card_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn)
                },
                constraints: table =>
                {
                    // The unique key is on the single id column.
                    table.PrimaryKey("pk_credit_card_transaction", x => x.id);
                });

            // The text id is supplied by the caller, and the three numerics are non-null, so no
            // row can be inserted without balance, order_deposits and non_invoice_amount; unset
            // decimal properties arrive as 0. No foreign key ties id to customer.
            migrationBuilder.CreateTable(
                name: "customer_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    balance = table.Column<decimal>(type: "numeric", nullable: false),
                    order_deposits = table.Column<decimal>(type: "numeric", nullable: false),
                    non_invoice_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // Only one row is allowed per id: a second insert for an existing id fails, it
                    // does not add to the stored figures.
                    table.PrimaryKey("pk_customer_posted", x => x.id);
                });

            // gl_adder and the *_gl_account_id columns are non-null bigints with no foreign key to
            // gl_account, so any number, 0 included, is stored without a check. default_terms is
            // text here, while bill.terms is jsonb, so comparing the two needs a cast. spare0 is
            // numeric and spare1 is text, so the spare columns differ in type.
            migrationBuilder.CreateTable(
                name: "customer_type",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    privilege_codes = table.Column<string>(type: "text", nullable: true),
                    gl_adder = table.Column<long>(type: "bigint", nullable: false),
                    default_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    spare0 = table.Column<decimal>(type: "numeric", nullable: false),
                    default_terms = table.Column<string>(type: "text", nullable: true),
                    ar_discount_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    hold_back_order_amount = table.Column<string>(type: "text", nullable: true),
                    ar_prepayment_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    special_discount_level = table.Column<string>(type: "text", nullable: true),
                    dealer_customer_id = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The text primary key makes id values unique and case-sensitive.
                    table.PrimaryKey("pk_customer_type", x => x.id);
                });

            // The text id is keyed with oh_code1 to oh_code4 as nullable text and fixed_overhead
            // as non-null numeric. The three job_*_sale_gl_account_id columns are non-null
            // bigints, unchecked against gl_account. The percent and rate columns are unbounded
            // numeric, so both 12.5 and 0.125 are stored as given, and nothing here fixes which
            // scale a percent uses. start_date, target_date and the three schedule_calc_date
            // columns are nullable.
            migrationBuilder.CreateTable(
                name: "department",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    oh_code1 = table.Column<string>(type: "text", nullable: true),
                    oh_code2 = table.Column<string>(type: "text", nullable: true),
                    oh_code3 = table.Column<string>(type: "text", nullable: true),
                    oh_code4 = table.Column<string>(type: "text", nullable: true),
                    fixed_overhead = table.Column<decimal>(type: "numeric", nullable: false),
                    job_labor_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_material_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_sub_contract_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    material_discount_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    man_hours_per_day = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_efficiency_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    target_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    schedule_calc_date0 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    schedule_calc_date1 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    schedule_calc_date2 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The text key is unique, and 'D1' and 'd1' count as separate rows.
                    table.PrimaryKey("pk_department", x => x.id);
                });

            // The id is an identity column. customer_id is plain text with no foreign key, unlike
            // invoice.customer_id, so a deposit row can name a customer id that does not exist.
            // tendered_details is jsonb and must parse as JSON. amount_not_applied is non-null
            // numeric.
            migrationBuilder.CreateTable(
                name: "deposit",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    tendered_details = table.Column<string>(type: "jsonb", nullable: true),
                    amount_not_applied = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id, and explicit ids follow the same sequence
                    // rule as bill.
                    table.PrimaryKey("pk_deposit", x => x.id);
                });

            // The line rows use a bigint id that the caller supplies. invoice_id is a non-null
            // bigint with no foreign key, so a line can point at an invoice id that does not
            // exist, and 0 is accepted. payment_applied and discount_applied are non-null
            // numerics, while discount_earned is text.
            migrationBuilder.CreateTable(
                name: "deposit_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    payment_applied = table.Column<decimal>(type: "numeric", nullable: false),
                    discount_applied = table.Column<decimal>(type: "numeric", nullable: false),
                    discount_earned = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line number once per id.
                    table.PrimaryKey("pk_deposit_detail", x => new { x.id, x.line_num });
                });

            // The table is keyed by text id and holds mostly nullable text and date columns. Every
            // numeric and bigint column here is non-null, so EF Core writes 0 for unset amounts
            // and counts. zip_code_id is indexed below but has no foreign key to zip_code, so an
            // unknown zip id is accepted. The exempt and status columns are text, so the database
            // does not limit their values. next_time_card_to_pay_id is a non-null bigint,
            // unchecked against time_card.
            migrationBuilder.CreateTable(
                name: "employee",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    workman_comp_id = table.Column<string>(type: "text", nullable: true),
                    ss = table.Column<string>(type: "text", nullable: true),
                    marital_status = table.Column<string>(type: "text", nullable: true),
                    pay_frequency = table.Column<string>(type: "text", nullable: true),
                    fed_dependents = table.Column<long>(type: "bigint", nullable: false),
                    state_credit = table.Column<decimal>(type: "numeric", nullable: false),
                    birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    hire_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    termination_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    review_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    last_raise_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    extra_fed_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    fed_wh_exempt = table.Column<string>(type: "text", nullable: true),
                    state_id = table.Column<string>(type: "text", nullable: true),
                    extra_state_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    state_exempt = table.Column<string>(type: "text", nullable: true),
                    other_state_id = table.Column<string>(type: "text", nullable: true),
                    extra_other_state_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    other_state_exempt = table.Column<string>(type: "text", nullable: true),
                    local_wh_id = table.Column<string>(type: "text", nullable: true),
                    extra_local_wh = table.Column<decimal>(type: "numeric", nullable: false),
                    local_wh_exempt = table.Column<string>(type: "text", nullable: true),
                    other_wh1 = table.Column<string>(type: "text", nullable: true),
                    extra_other_wh1 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_exempt1 = table.Column<string>(type: "text", nullable: true),
                    other_wh2 = table.Column<string>(type: "text", nullable: true),
                    extra_other_wh2 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_exempt2 = table.Column<string>(type: "text", nullable: true),
                    ded_earn1 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt1 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct1 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn2 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt2 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct2 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_earn3 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt3 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct3 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_earn4 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt4 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct4 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn5 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt5 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct5 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn6 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt6 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct6 = table.Column<decimal>(type: "numeric", nullable: false),
                    ded_earn7 = table.Column<string>(type: "text", nullable: true),
                    pay_ded_amt7 = table.Column<decimal>(type: "numeric", nullable: false),
                    total_to_deduct7 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduct_once1 = table.Column<string>(type: "text", nullable: true),
                    deduct_once2 = table.Column<string>(type: "text", nullable: true),
                    fica_exempt = table.Column<string>(type: "text", nullable: true),
                    futa_exempt = table.Column<string>(type: "text", nullable: true),
                    sui_exempt = table.Column<string>(type: "text", nullable: true),
                    insurance = table.Column<decimal>(type: "numeric", nullable: false),
                    classification = table.Column<string>(type: "text", nullable: true),
                    other_status = table.Column<string>(type: "text", nullable: true),
                    federal_status = table.Column<string>(type: "text", nullable: true),
                    pension_plan = table.Column<string>(type: "text", nullable: true),
                    other_dependents = table.Column<string>(type: "text", nullable: true),
                    time_clock = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    drivers_license_id = table.Column<string>(type: "text", nullable: true),
                    federal_wage_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    fringe_benefits = table.Column<decimal>(type: "numeric", nullable: false),
                    apprentice_rate = table.Column<string>(type: "text", nullable: true),
                    automatic_vacation = table.Column<string>(type: "text", nullable: true),
                    automatic_over_time = table.Column<string>(type: "text", nullable: true),
                    break_item_id = table.Column<string>(type: "text", nullable: true),
                    custom1 = table.Column<string>(type: "text", nullable: true),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    last_time_card_paid_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    next_time_card_to_pay_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The text id is unique. pk_employee and ix_employee_zip_code_id are the only
                    // indexes this migration gives the table.
                    table.PrimaryKey("pk_employee", x => x.id);
                });

            // The table is keyed by employee_id, not id, which allows one row per employee_id
            // value. No foreign key links it to employee, so a row can exist before or after the
            // matching employee row. pay_rate1 to pay_rate3 and amount_or_percentage1 to
            // amount_or_percentage4 are non-null numerics. All text and date columns are nullable.
            migrationBuilder.CreateTable(
                name: "employee_additional_info",
                columns: table => new
                {
                    employee_id = table.Column<string>(type: "text", nullable: false),
                    spouse_name = table.Column<string>(type: "text", nullable: true),
                    spouse_work_phone = table.Column<string>(type: "text", nullable: true),
                    spouse_insurance_co = table.Column<string>(type: "text", nullable: true),
                    in_emergency_notify = table.Column<string>(type: "text", nullable: true),
                    relationship = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    vehicle_make = table.Column<string>(type: "text", nullable: true),
                    vehicle_license_number = table.Column<string>(type: "text", nullable: true),
                    drug_test_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spouse_ss = table.Column<string>(type: "text", nullable: true),
                    spouse_birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    raise_date1 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    raise_date2 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    raise_date3 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    pay_rate1 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_rate2 = table.Column<decimal>(type: "numeric", nullable: false),
                    pay_rate3 = table.Column<decimal>(type: "numeric", nullable: false),
                    comment1 = table.Column<string>(type: "text", nullable: true),
                    comment2 = table.Column<string>(type: "text", nullable: true),
                    comment3 = table.Column<string>(type: "text", nullable: true),
                    dependent1name = table.Column<string>(type: "text", nullable: true),
                    dependent2name = table.Column<string>(type: "text", nullable: true),
                    dependent3name = table.Column<string>(type: "text", nullable: true),
                    dependent4name = table.Column<string>(type: "text", nullable: true),
                    dependent5name = table.Column<string>(type: "text", nullable: true),
                    dependent6name = table.Column<string>(type: "text", nullable: true),
                    dependent7name = table.Column<string>(type: "text", nullable: true),
                    dependent8name = table.Column<string>(type: "text", nullable: true),
                    comment4 = table.Column<string>(type: "text", nullable: true),
                    enable_direct_deposit = table.Column<string>(type: "text", nullable: true),
                    bank_number1 = table.Column<string>(type: "text", nullable: true),
                    account_number1 = table.Column<string>(type: "text", nullable: true),
                    amount_or_percentage1 = table.Column<decimal>(type: "numeric", nullable: false),
                    dollars_or_percent_or_h1 = table.Column<string>(type: "text", nullable: true),
                    remark1 = table.Column<string>(type: "text", nullable: true),
                    bank_number2 = table.Column<string>(type: "text", nullable: true),
                    account_number2 = table.Column<string>(type: "text", nullable: true),
                    amount_or_percentage2 = table.Column<decimal>(type: "numeric", nullable: false),
                    dollars_or_percent_or_h2 = table.Column<string>(type: "text", nullable: true),
                    remark2 = table.Column<string>(type: "text", nullable: true),
                    bank_number3 = table.Column<string>(type: "text", nullable: true),
                    account_number3 = table.Column<string>(type: "text", nullable: true),
                    amount_or_percentage3 = table.Column<decimal>(type: "numeric", nullable: false),
                    dollars_or_percent_or_h3 = table.Column<string>(type: "text", nullable: true),
                    remark3 = table.Column<string>(type: "text", nullable: true),
                    bank_number4 = table.Column<string>(type: "text", nullable: true),
                    account_number4 = table.Column<string>(type: "text", nullable: true),
                    amount_or_percentage4 = table.Column<decimal>(type: "numeric", nullable: false),
                    dollars_or_percent_or_h4 = table.Column<string>(type: "text", nullable: true),
                    remark4 = table.Column<string>(type: "text", nullable: true),
                    dependent1ss = table.Column<string>(type: "text", nullable: true),
                    dependent2ss = table.Column<string>(type: "text", nullable: true),
                    dependent3ss = table.Column<string>(type: "text", nullable: true),
                    dependent4ss = table.Column<string>(type: "text", nullable: true),
                    dependent5ss = table.Column<string>(type: "text", nullable: true),
                    dependent6ss = table.Column<string>(type: "text", nullable: true),
                    dependent7ss = table.Column<string>(type: "text", nullable: true),
                    dependent8ss = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    dependent1birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent2birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent3birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent4birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent5birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent6birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent7birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    dependent8birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is on employee_id, so a second row for the same employee_id
                    // is rejected. Queries and mappings must use employee_id here, because the
                    // table has no id column.
                    table.PrimaryKey("pk_employee_additional_info", x => x.employee_id);
                });

            // The lines sit under a text id. deduction_earning_id and additional_info_id are
            // nullable text, and amount_of_earning_deduction is non-null numeric. No foreign key
            // checks either text id.
            migrationBuilder.CreateTable(
                name: "employee_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    deduction_earning_id = table.Column<string>(type: "text", nullable: true),
                    amount_of_earning_deduction = table.Column<decimal>(type: "numeric", nullable: false),
                    additional_info_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_employee_detail", x => new { x.id, x.line_num });
                });

            // The text id carries a long run of non-null numerics for wages, taxes, deductions and
            // hours, plus prior_ytd01 to prior_ytd41. An insert must supply each of them or rely
            // on EF Core writing 0. The *_ptr columns are nullable text, not keys, so the database
            // does not check what they hold. The two date columns beside the deduction amounts are
            // nullable.
            migrationBuilder.CreateTable(
                name: "employee_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    regular_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    overtime_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    vacation_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    holiday_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wage1 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wage2 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wage3 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wage4 = table.Column<decimal>(type: "numeric", nullable: false),
                    fed_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    fica_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    state_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    other_state_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    local_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    medicare_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_tax = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction1 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction2 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction3 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction4 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction5 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction6 = table.Column<decimal>(type: "numeric", nullable: false),
                    deduction7 = table.Column<decimal>(type: "numeric", nullable: false),
                    tips = table.Column<decimal>(type: "numeric", nullable: false),
                    insurance = table.Column<decimal>(type: "numeric", nullable: false),
                    temporary_deduction = table.Column<decimal>(type: "numeric", nullable: false),
                    regular_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    overtime_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    vacation_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    holiday_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    other_hours1 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_hours2 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_hours3 = table.Column<decimal>(type: "numeric", nullable: false),
                    other_hours4 = table.Column<decimal>(type: "numeric", nullable: false),
                    fed_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    fica_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    state_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    other_state_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    local_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    medicare_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    other_wh_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    net_pay = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd01 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd02 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd03 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd04 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd05 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd06 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd07 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd08 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd09 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd10 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd11 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd12 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd13 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd14 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd15 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd16 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd17 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd18 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd19 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd20 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd21 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd22 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd23 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd24 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd25 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd26 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd27 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd28 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd29 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd30 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd31 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd32 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd33 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd34 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd35 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd36 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd37 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd38 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd39 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd40 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd41 = table.Column<decimal>(type: "numeric", nullable: false),
                    paycheck_ptr = table.Column<string>(type: "text", nullable: true),
                    time_card_ptr = table.Column<string>(type: "text", nullable: true),
                    vacation_ptr = table.Column<string>(type: "text", nullable: true),
                    sick_ptr = table.Column<string>(type: "text", nullable: true),
                    holiday_ptr = table.Column<string>(type: "text", nullable: true),
                    other_ptr = table.Column<string>(type: "text", nullable: true),
                    automatic_vacation_ptr = table.Column<string>(type: "text", nullable: true),
                    reserved_automatic_ptr1 = table.Column<string>(type: "text", nullable: true),
                    reserved_automatic_ptr2 = table.Column<string>(type: "text", nullable: true),
                    privelege_deduction_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    privelege_deduction_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    one_time_deduction_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    one_time_deduction_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    vacation_hours_due = table.Column<decimal>(type: "numeric", nullable: false),
                    sick_hours_due = table.Column<decimal>(type: "numeric", nullable: false),
                    holiday_hours_due = table.Column<decimal>(type: "numeric", nullable: false),
                    spare0 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key allows one posted row per text id.
                    table.PrimaryKey("pk_employee_posted", x => x.id);
                });

            // Every column except id is nullable text, including the ones named *_rate and
            // *_limit, so numbers are stored as strings. They compare and sort as text, so '9'
            // sorts after '10', and arithmetic needs a cast, which fails on text that is not
            // numeric. Nothing here constrains the values.
            migrationBuilder.CreateTable(
                name: "employer_file",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    regular_hours = table.Column<string>(type: "text", nullable: true),
                    overtime = table.Column<string>(type: "text", nullable: true),
                    vacation = table.Column<string>(type: "text", nullable: true),
                    holiday = table.Column<string>(type: "text", nullable: true),
                    other1 = table.Column<string>(type: "text", nullable: true),
                    other2 = table.Column<string>(type: "text", nullable: true),
                    other3 = table.Column<string>(type: "text", nullable: true),
                    bonus_commissions = table.Column<string>(type: "text", nullable: true),
                    fed = table.Column<string>(type: "text", nullable: true),
                    fica = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    other_state = table.Column<string>(type: "text", nullable: true),
                    local = table.Column<string>(type: "text", nullable: true),
                    medicare = table.Column<string>(type: "text", nullable: true),
                    other4 = table.Column<string>(type: "text", nullable: true),
                    deduction1 = table.Column<string>(type: "text", nullable: true),
                    deduction2 = table.Column<string>(type: "text", nullable: true),
                    deduction3 = table.Column<string>(type: "text", nullable: true),
                    deduction4 = table.Column<string>(type: "text", nullable: true),
                    deduction5 = table.Column<string>(type: "text", nullable: true),
                    deduction6 = table.Column<string>(type: "text", nullable: true),
                    deduction7 = table.Column<string>(type: "text", nullable: true),
                    tips = table.Column<string>(type: "text", nullable: true),
                    insurance = table.Column<string>(type: "text", nullable: true),
                    privilege = table.Column<string>(type: "text", nullable: true),
                    other5 = table.Column<string>(type: "text", nullable: true),
                    new_page_when_printing_dep_labor = table.Column<string>(type: "text", nullable: true),
                    auto_fed_deposit_check = table.Column<string>(type: "text", nullable: true),
                    check_or_stub = table.Column<string>(type: "text", nullable: true),
                    fed_id = table.Column<string>(type: "text", nullable: true),
                    state_unemployment = table.Column<string>(type: "text", nullable: true),
                    fica_rate = table.Column<string>(type: "text", nullable: true),
                    fica_limit = table.Column<string>(type: "text", nullable: true),
                    futa_rate = table.Column<string>(type: "text", nullable: true),
                    futa_limit = table.Column<string>(type: "text", nullable: true),
                    suta_rate = table.Column<string>(type: "text", nullable: true),
                    suta_limit = table.Column<string>(type: "text", nullable: true),
                    medicare_rate = table.Column<string>(type: "text", nullable: true),
                    medicare_limit = table.Column<string>(type: "text", nullable: true),
                    other_employer_tax1 = table.Column<string>(type: "text", nullable: true),
                    other_employer_limit1 = table.Column<string>(type: "text", nullable: true),
                    other_employer_tax2 = table.Column<string>(type: "text", nullable: true),
                    other_employer_limit2 = table.Column<string>(type: "text", nullable: true),
                    employer_fica_id = table.Column<string>(type: "text", nullable: true),
                    employer_medicare_id = table.Column<string>(type: "text", nullable: true),
                    employer_fed_unemployment_id = table.Column<string>(type: "text", nullable: true),
                    employer_state_unemployment_id = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_id1 = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_id2 = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    vacation_credit_payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_bank_name = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_bank_number = table.Column<string>(type: "text", nullable: true),
                    direct_deposit_account_number = table.Column<string>(type: "text", nullable: true),
                    employer_name = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    fed_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    fica_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    state_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    out_of_state_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    local_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    medicare_wh_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    other_wh_fields_not_taxable1 = table.Column<string>(type: "text", nullable: true),
                    employer_fica_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_medicare_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_fed_unemployment_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_state_unemployment_sui_fields_not_taxable = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_fields_not_taxable1 = table.Column<string>(type: "text", nullable: true),
                    employer_other_tax_fields_not_taxable2 = table.Column<string>(type: "text", nullable: true),
                    employer_state_id = table.Column<string>(type: "text", nullable: true),
                    employment_code = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The text key is unique.
                    table.PrimaryKey("pk_employer_file", x => x.id);
                });

            // cost, amount, the three reductions and the three depreciation totals are non-null
            // numerics stored as written; no depreciation figure is derived here. buy_date and
            // sell_date are nullable, so a row can exist with no sell_date. depreciation_code and
            // new_or_used are free text.
            migrationBuilder.CreateTable(
                name: "fixed_asset",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    buy_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    cost = table.Column<decimal>(type: "numeric", nullable: false),
                    depreciation_code = table.Column<string>(type: "text", nullable: true),
                    new_or_used = table.Column<string>(type: "text", nullable: true),
                    reduction1 = table.Column<decimal>(type: "numeric", nullable: false),
                    reduction2 = table.Column<decimal>(type: "numeric", nullable: false),
                    reduction3 = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_years_depreciation = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_depreciation = table.Column<decimal>(type: "numeric", nullable: false),
                    current_depreciation = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is on the text id.
                    table.PrimaryKey("pk_fixed_asset", x => x.id);
                });

            // The id is an identity column. vendor_id and payee_vendor_id are plain text,
            // unchecked against vendor. field1 is a non-null bigint, while field0 and field2 to
            // field4 are nullable text. The amount columns, from miscellaneous to
            // mortgage_principal, are non-null numerics, and zip_code_id gets neither an index nor
            // a key here.
            migrationBuilder.CreateTable(
                name: "form1099",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    field0 = table.Column<string>(type: "text", nullable: true),
                    field1 = table.Column<long>(type: "bigint", nullable: false),
                    entry_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    incomplete_form = table.Column<string>(type: "text", nullable: true),
                    field2 = table.Column<string>(type: "text", nullable: true),
                    field3 = table.Column<string>(type: "text", nullable: true),
                    field4 = table.Column<string>(type: "text", nullable: true),
                    multiple_account_codes = table.Column<string>(type: "text", nullable: true),
                    payee_vendor_id = table.Column<string>(type: "text", nullable: true),
                    miscellaneous = table.Column<decimal>(type: "numeric", nullable: false),
                    rent = table.Column<decimal>(type: "numeric", nullable: false),
                    interest = table.Column<decimal>(type: "numeric", nullable: false),
                    royalty = table.Column<decimal>(type: "numeric", nullable: false),
                    attorneys = table.Column<decimal>(type: "numeric", nullable: false),
                    dividend = table.Column<decimal>(type: "numeric", nullable: false),
                    w2amount = table.Column<decimal>(type: "numeric", nullable: false),
                    mortgage_principal = table.Column<decimal>(type: "numeric", nullable: false),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    mortgage_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mortgage_address1 = table.Column<string>(type: "text", nullable: true),
                    mortgage_address2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_form1099", x => x.id);
                });

            // The id is an identity column. The budget columns carry column defaults:
            // numeric(28,2) DEFAULT 0 and bigint DEFAULT 0. An INSERT that leaves them out stores
            // 0, while an explicit NULL still fails the not-null check. numeric(28,2) rounds to
            // two decimals, so 99.999 is stored as 100.00. The descriptive and tax-line columns
            // are nullable text.
            migrationBuilder.CreateTable(
                name: "gl_account",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "text", nullable: true),
                    statement1type = table.Column<string>(type: "text", nullable: true),
                    enter_remark = table.Column<string>(type: "text", nullable: true),
                    type1099 = table.Column<string>(type: "text", nullable: true),
                    job_cost_type = table.Column<string>(type: "text", nullable: true),
                    alternate_gl = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    statement2type = table.Column<string>(type: "text", nullable: true),
                    statement3type = table.Column<string>(type: "text", nullable: true),
                    use_tax_item_id = table.Column<string>(type: "text", nullable: true),
                    department = table.Column<string>(type: "text", nullable: true),
                    account_type = table.Column<string>(type: "text", nullable: true),
                    schedule_c_tax_line = table.Column<string>(type: "text", nullable: true),
                    schedule_f_tax_line = table.Column<string>(type: "text", nullable: true),
                    tax_line1065 = table.Column<string>(type: "text", nullable: true),
                    tax_line1120 = table.Column<string>(type: "text", nullable: true),
                    available0 = table.Column<string>(type: "text", nullable: true),
                    available1 = table.Column<string>(type: "text", nullable: true),
                    annual_budget_amount = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information1 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information10 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information11 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information12 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information13 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information14 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information15 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information16 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information17 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information18 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information19 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information2 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information20 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information21 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information22 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information23 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information24 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information25 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information26 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information3 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information4 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information5 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information6 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information7 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information8 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_information9 = table.Column<decimal>(type: "numeric(28,2)", nullable: false, defaultValue: 0m),
                    budget_quantity1 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity10 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity11 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity12 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity13 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity14 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity15 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity16 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity17 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity18 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity19 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity2 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity20 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity21 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity22 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity23 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity24 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity25 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity26 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity27 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity3 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity4 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity6 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity7 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity8 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L),
                    budget_quantity9 = table.Column<long>(type: "bigint", nullable: false, defaultValue: 0L)
                },
                constraints: table =>
                {
                    // The key is on the generated id. Tables elsewhere hold *_gl_account_id
                    // bigints with no foreign key to it, so deleting an account row is never
                    // blocked by them.
                    table.PrimaryKey("pk_gl_account", x => x.id);
                });

            // The identity id has its own sequence, separate from gl_account's, so ids generated
            // here do not line up with gl_account ids unless they are written explicitly.
            // prior_month1 to prior_month28, prior_ytd and prior2year are non-null numerics.
            // quantity and field40 to field72 are non-null bigints, so quantity only holds whole
            // numbers: 2.5 cannot be stored there.
            migrationBuilder.CreateTable(
                name: "gl_account_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    post_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_total = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month1 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month2 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month3 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month4 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month5 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month6 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month7 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month8 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month9 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month10 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month11 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month12 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month13 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month14 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month15 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month16 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month17 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month18 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month19 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month20 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month21 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month22 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month23 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month24 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month25 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month26 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month27 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month28 = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd = table.Column<decimal>(type: "numeric", nullable: false),
                    prior2year = table.Column<decimal>(type: "numeric", nullable: false),
                    computer_entry_ptr = table.Column<string>(type: "text", nullable: true),
                    adjustment_entry_ptr = table.Column<string>(type: "text", nullable: true),
                    check_book1ptr = table.Column<string>(type: "text", nullable: true),
                    check_book2ptr = table.Column<string>(type: "text", nullable: true),
                    check_book3ptr = table.Column<string>(type: "text", nullable: true),
                    check_book4ptr = table.Column<string>(type: "text", nullable: true),
                    check_book5ptr = table.Column<string>(type: "text", nullable: true),
                    account_department_ptr = table.Column<string>(type: "text", nullable: true),
                    field40 = table.Column<long>(type: "bigint", nullable: false),
                    field41 = table.Column<long>(type: "bigint", nullable: false),
                    quantity = table.Column<long>(type: "bigint", nullable: false),
                    field43 = table.Column<long>(type: "bigint", nullable: false),
                    field44 = table.Column<long>(type: "bigint", nullable: false),
                    field45 = table.Column<long>(type: "bigint", nullable: false),
                    field46 = table.Column<long>(type: "bigint", nullable: false),
                    field47 = table.Column<long>(type: "bigint", nullable: false),
                    field48 = table.Column<long>(type: "bigint", nullable: false),
                    field49 = table.Column<long>(type: "bigint", nullable: false),
                    field50 = table.Column<long>(type: "bigint", nullable: false),
                    field51 = table.Column<long>(type: "bigint", nullable: false),
                    field52 = table.Column<long>(type: "bigint", nullable: false),
                    field53 = table.Column<long>(type: "bigint", nullable: false),
                    field54 = table.Column<long>(type: "bigint", nullable: false),
                    field55 = table.Column<long>(type: "bigint", nullable: false),
                    field56 = table.Column<long>(type: "bigint", nullable: false),
                    field57 = table.Column<long>(type: "bigint", nullable: false),
                    field58 = table.Column<long>(type: "bigint", nullable: false),
                    field59 = table.Column<long>(type: "bigint", nullable: false),
                    field60 = table.Column<long>(type: "bigint", nullable: false),
                    field61 = table.Column<long>(type: "bigint", nullable: false),
                    field62 = table.Column<long>(type: "bigint", nullable: false),
                    field63 = table.Column<long>(type: "bigint", nullable: false),
                    field64 = table.Column<long>(type: "bigint", nullable: false),
                    field65 = table.Column<long>(type: "bigint", nullable: false),
                    field66 = table.Column<long>(type: "bigint", nullable: false),
                    field67 = table.Column<long>(type: "bigint", nullable: false),
                    field68 = table.Column<long>(type: "bigint", nullable: false),
                    field69 = table.Column<long>(type: "bigint", nullable: false),
                    field70 = table.Column<long>(type: "bigint", nullable: false),
                    field71 = table.Column<long>(type: "bigint", nullable: false),
                    field72 = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_gl_account_posted", x => x.id);
                });

            // The id is an identity column and name is nullable, so a row can be created with only
            // a generated id.
            migrationBuilder.CreateTable(
                name: "holiday",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_holiday", x => x.id);
                });

            // The id is an identity column. customer_id and ship_to_name_id get foreign keys to
            // customer and name below, so a non-null value must match an existing key, while null
            // passes unchecked. job_id is indexed but unchecked, and customer_type_id is plain
            // text. terms is text here, while forms is jsonb and must be valid JSON. The C# side
            // writes @operator because operator is a C# keyword, and the name argument keeps the
            // column called operator.
            migrationBuilder.CreateTable(
                name: "invoice",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    slip_number = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    orig_order_id = table.Column<long>(type: "bigint", nullable: false),
                    order_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    total_invoice = table.Column<decimal>(type: "numeric", nullable: false),
                    total_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    back_order_amount_held = table.Column<decimal>(type: "numeric", nullable: false),
                    due_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date_back_ordered = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    allow_late_charge = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true),
                    invoice_type = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    free_freight = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    @operator = table.Column<string>(name: "operator", type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id. invoice_detail.invoice_id is indexed but has
                    // no key pointing here, so deleting an invoice leaves its detail rows behind.
                    table.PrimaryKey("pk_invoice", x => x.id);
                });

            // The lines sit under a caller-written bigint id and line_num. taxable_and_weight,
            // quote_pricing and job_class_id_and_serial_numbers are jsonb, each holding a JSON
            // document or null. gl_account_id is a non-null bigint. invoice_id is a nullable
            // bigint, separate from id, and is indexed below.
            migrationBuilder.CreateTable(
                name: "invoice_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    sell_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    ordered_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    unit = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    cost = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    taxable_and_weight = table.Column<string>(type: "jsonb", nullable: true),
                    quote_pricing = table.Column<string>(type: "jsonb", nullable: true),
                    job_class_id_and_serial_numbers = table.Column<string>(type: "jsonb", nullable: true),
                    invoice_id = table.Column<long>(type: "bigint", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line number once per id.
                    table.PrimaryKey("pk_invoice_detail", x => new { x.id, x.line_num });
                });

            // The identity id has its own sequence. payment_amt and discount_applied are non-null
            // numerics, discount_earned is text, and the *_ptr columns are nullable text that the
            // database does not interpret.
            migrationBuilder.CreateTable(
                name: "invoice_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_earned = table.Column<string>(type: "text", nullable: true),
                    payment_amt = table.Column<decimal>(type: "numeric", nullable: false),
                    deposit_ptr = table.Column<string>(type: "text", nullable: true),
                    billed_material_ptr = table.Column<string>(type: "text", nullable: true),
                    billed_ap_ptr = table.Column<string>(type: "text", nullable: true),
                    shipping_ptr = table.Column<string>(type: "text", nullable: true),
                    discount_applied = table.Column<decimal>(type: "numeric", nullable: false),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_invoice_posted", x => x.id);
                });

            // The text id sits beside a non-null bigint invoice_id. added and updated are non-null
            // timestamps without a default, so every insert must supply them, and an unset
            // DateTime property is written as DateTime.MinValue. row_version is a nullable bytea
            // flagged rowVersion, which EF Core treats as a concurrency token; this migration adds
            // no default or trigger to fill it.
            migrationBuilder.CreateTable(
                name: "invoices_loaded",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    loaded_by_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_invoices_loaded", x => x.id);
                });

            // sale_gl_account_id and lead_time are non-null bigints, the prices and quantities are
            // non-null numerics, and almost every descriptive column is nullable text. upc is
            // jsonb, so it must be valid JSON: the bare input 012345 is rejected as a number with
            // a leading zero, while "012345" as a JSON string is accepted. maximum, minimum,
            // weight and multiplier are text, so numeric comparisons on them need a cast.
            migrationBuilder.CreateTable(
                name: "item",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    taxable = table.Column<string>(type: "text", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    multiplier = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal>(type: "numeric", nullable: false),
                    list_changed = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    book_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    book_changed = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    maximum = table.Column<string>(type: "text", nullable: true),
                    minimum = table.Column<string>(type: "text", nullable: true),
                    discount_level_a = table.Column<string>(type: "text", nullable: true),
                    discount_level_b = table.Column<string>(type: "text", nullable: true),
                    discount_level_c = table.Column<string>(type: "text", nullable: true),
                    discount_level_d = table.Column<string>(type: "text", nullable: true),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    location = table.Column<string>(type: "text", nullable: true),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    additional_description = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    po_description = table.Column<string>(type: "text", nullable: true),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    msrp = table.Column<decimal>(type: "numeric", nullable: false),
                    freight_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    buy_case_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    restriction_id = table.Column<string>(type: "text", nullable: true),
                    quantity_per_label = table.Column<decimal>(type: "numeric", nullable: false),
                    core_charge_revision = table.Column<string>(type: "text", nullable: true),
                    activity_location = table.Column<string>(type: "text", nullable: true),
                    auto_order_item_id = table.Column<string>(type: "text", nullable: true),
                    commission_code = table.Column<string>(type: "text", nullable: true),
                    comment = table.Column<string>(type: "text", nullable: true),
                    price_change_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    new_price = table.Column<decimal>(type: "numeric", nullable: false),
                    stock_code = table.Column<string>(type: "text", nullable: true),
                    buy_description = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code1 = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code2 = table.Column<string>(type: "text", nullable: true),
                    manufacturer_and_code3 = table.Column<string>(type: "text", nullable: true),
                    upc = table.Column<string>(type: "jsonb", nullable: true),
                    new_item_id = table.Column<string>(type: "text", nullable: true),
                    weight = table.Column<string>(type: "text", nullable: true),
                    track_serial_number = table.Column<string>(type: "text", nullable: true),
                    pre_adjustment_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    special_discount = table.Column<string>(type: "text", nullable: true),
                    lead_time = table.Column<long>(type: "bigint", nullable: false),
                    alternate_unit = table.Column<string>(type: "text", nullable: true),
                    alternate_list = table.Column<decimal>(type: "numeric", nullable: false),
                    custom1 = table.Column<string>(type: "text", nullable: true),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    custom3 = table.Column<string>(type: "text", nullable: true),
                    custom4 = table.Column<string>(type: "text", nullable: true),
                    custom5 = table.Column<string>(type: "text", nullable: true),
                    custom6 = table.Column<string>(type: "text", nullable: true),
                    custom7 = table.Column<string>(type: "text", nullable: true),
                    custom8 = table.Column<string>(type: "text", nullable: true),
                    inventory_adjust_item_id = table.Column<string>(type: "text", nullable: true),
                    inventory_adjust_ratio = table.Column<decimal>(type: "numeric", nullable: false),
                    options = table.Column<string>(type: "text", nullable: true),
                    where_used = table.Column<string>(type: "text", nullable: true),
                    pricing_formulas = table.Column<string>(type: "text", nullable: true),
                    order_multiple = table.Column<string>(type: "text", nullable: true),
                    count_quantity = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    spare10 = table.Column<string>(type: "text", nullable: true),
                    spare11 = table.Column<string>(type: "text", nullable: true),
                    spare12 = table.Column<string>(type: "text", nullable: true),
                    spare13 = table.Column<string>(type: "text", nullable: true),
                    spare14 = table.Column<string>(type: "text", nullable: true),
                    spare15 = table.Column<string>(type: "text", nullable: true),
                    spare16 = table.Column<string>(type: "text", nullable: true),
                    spare17 = table.Column<string>(type: "text", nullable: true),
                    spare18 = table.Column<string>(type: "text", nullable: true),
                    spare19 = table.Column<string>(type: "text", nullable: true),
                    spare20 = table.Column<string>(type: "text", nullable: true),
                    spare21 = table.Column<string>(type: "text", nullable: true),
                    spare22 = table.Column<string>(type: "text", nullable: true),
                    spare23 = table.Column<string>(type: "text", nullable: true),
                    spare24 = table.Column<string>(type: "text", nullable: true),
                    spare25 = table.Column<string>(type: "text", nullable: true),
                    spare26 = table.Column<string>(type: "text", nullable: true),
                    spare27 = table.Column<string>(type: "text", nullable: true),
                    spare28 = table.Column<string>(type: "text", nullable: true),
                    spare29 = table.Column<string>(type: "text", nullable: true),
                    spare30 = table.Column<string>(type: "text", nullable: true),
                    spare31 = table.Column<string>(type: "text", nullable: true),
                    spare32 = table.Column<string>(type: "text", nullable: true),
                    spare33 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_item", x => x.id);
                });

            // The lines sit under a text id. alternate_item_id, the three type columns and spare34
            // are nullable text with no key to item.
            migrationBuilder.CreateTable(
                name: "item_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    alternate_item_id = table.Column<string>(type: "text", nullable: true),
                    type0 = table.Column<string>(type: "text", nullable: true),
                    type1 = table.Column<string>(type: "text", nullable: true),
                    type2 = table.Column<string>(type: "text", nullable: true),
                    spare34 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_item_detail", x => new { x.id, x.line_num });
                });

            // The quantity and amount columns are non-null numerics, and the *_ptr columns are
            // nullable text. The spare columns differ in type: spare0 is a nullable timestamp,
            // spare1 is text, and spare3 to spare8 are non-null bigints, so they cannot be treated
            // alike. addition_date is nullable.
            migrationBuilder.CreateTable(
                name: "item_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    order_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spare0 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_sell_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_bought = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_bought = table.Column<decimal>(type: "numeric", nullable: false),
                    inventory_value = table.Column<decimal>(type: "numeric", nullable: false),
                    inventory_value_posted = table.Column<decimal>(type: "numeric", nullable: false),
                    received_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    on_job_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_bought_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_bough_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_sold_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_sold_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    one_year_ago = table.Column<decimal>(type: "numeric", nullable: false),
                    two_years_ago = table.Column<decimal>(type: "numeric", nullable: false),
                    stock_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    cust_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    vendor_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    sample_mtd = table.Column<decimal>(type: "numeric", nullable: false),
                    sample_ytd = table.Column<decimal>(type: "numeric", nullable: false),
                    sample1yr_ago = table.Column<decimal>(type: "numeric", nullable: false),
                    sample2yr_ago = table.Column<decimal>(type: "numeric", nullable: false),
                    vendor_stock_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    material_order = table.Column<decimal>(type: "numeric", nullable: false),
                    future_cust_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    shipped_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2ptr = table.Column<string>(type: "text", nullable: true),
                    received_purchase_order_ptr = table.Column<string>(type: "text", nullable: true),
                    materials_billed_tm_ptr = table.Column<string>(type: "text", nullable: true),
                    materials_billed_cont_ptr = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_r_ptr = table.Column<string>(type: "text", nullable: true),
                    ar_order_o_ptr = table.Column<string>(type: "text", nullable: true),
                    inventory_transfer_ptr = table.Column<string>(type: "text", nullable: true),
                    open_purchase_order_ptr = table.Column<string>(type: "text", nullable: true),
                    ap_invoice_b_ptr = table.Column<string>(type: "text", nullable: true),
                    time_card_t_ptr = table.Column<string>(type: "text", nullable: true),
                    materials_unbilled_ptr = table.Column<string>(type: "text", nullable: true),
                    estimate_ptr = table.Column<string>(type: "text", nullable: true),
                    adjustment_ptr = table.Column<string>(type: "text", nullable: true),
                    addition_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spare3 = table.Column<long>(type: "bigint", nullable: false),
                    spare4 = table.Column<long>(type: "bigint", nullable: false),
                    spare5 = table.Column<long>(type: "bigint", nullable: false),
                    spare6 = table.Column<long>(type: "bigint", nullable: false),
                    spare7 = table.Column<long>(type: "bigint", nullable: false),
                    spare8 = table.Column<long>(type: "bigint", nullable: false),
                    used_stock_quantity = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key allows one posted row per id value.
                    table.PrimaryKey("pk_item_posted", x => x.id);
                });

            // The text id comes with three nullable text columns. maximum and minimum are text, so
            // they compare as strings: '20' sorts before '5'.
            migrationBuilder.CreateTable(
                name: "item_prior_quantity_sold",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    unused = table.Column<string>(type: "text", nullable: true),
                    maximum = table.Column<string>(type: "text", nullable: true),
                    minimum = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_item_prior_quantity_sold", x => x.id);
                });

            // The text id comes with a nullable date, mtd_quantity, and months1prior to
            // months36prior, all non-null numerics. A new row therefore needs all 37 figures, and
            // EF Core writes 0 for any left unset.
            migrationBuilder.CreateTable(
                name: "item_prior_quantity_sold_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    months1prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months2prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months3prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months4prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months5prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months6prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months7prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months8prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months9prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months10prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months11prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months12prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months13prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months14prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months15prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months16prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months17prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months18prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months19prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months20prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months21prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months22prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months23prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months24prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months25prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months26prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months27prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months28prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months29prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months30prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months31prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months32prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months33prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months34prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months35prior = table.Column<decimal>(type: "numeric", nullable: false),
                    months36prior = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_item_prior_quantity_sold_posted", x => x.id);
                });

            // The money and hour columns are non-null numerics, but commission_dollars,
            // commission_percent and retainer_percent are text, so they are not summed or compared
            // as numbers without a cast. The *_gl_account_id and last_*_ref_billed columns are
            // non-null bigints with no foreign keys. customer_id, salesperson_id, department_id
            // and customer_type_id are text without keys. The billing groups 1 to 4 are separate
            // columns, so a fifth group needs a schema change.
            migrationBuilder.CreateTable(
                name: "job",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    name_cont = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    job_phone = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    award_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    cost_from_scheduling = table.Column<decimal>(type: "numeric", nullable: false),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    fixed_oty = table.Column<string>(type: "text", nullable: true),
                    trim_size = table.Column<string>(type: "text", nullable: true),
                    book_pages = table.Column<string>(type: "text", nullable: true),
                    manuscript_pages = table.Column<string>(type: "text", nullable: true),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    number_of_colors = table.Column<string>(type: "text", nullable: true),
                    number_of_copies = table.Column<string>(type: "text", nullable: true),
                    subcontract_disc = table.Column<string>(type: "text", nullable: true),
                    labor_bill_code = table.Column<string>(type: "text", nullable: true),
                    bill_code_detail_combine_sub_jobclass = table.Column<string>(type: "text", nullable: true),
                    inspection_description = table.Column<string>(type: "text", nullable: true),
                    inspection_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    building = table.Column<string>(type: "text", nullable: true),
                    group_id = table.Column<string>(type: "text", nullable: true),
                    work_class = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    estimated_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    change_orders = table.Column<long>(type: "bigint", nullable: false),
                    amount_change_orders = table.Column<decimal>(type: "numeric", nullable: false),
                    contracted_price = table.Column<decimal>(type: "numeric", nullable: false),
                    commission_dollars = table.Column<string>(type: "text", nullable: true),
                    commission_percent = table.Column<string>(type: "text", nullable: true),
                    retainer_percent = table.Column<string>(type: "text", nullable: true),
                    tax_code = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    date_started = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    department_id = table.Column<string>(type: "text", nullable: true),
                    oh_code1 = table.Column<string>(type: "text", nullable: true),
                    oh_code2 = table.Column<string>(type: "text", nullable: true),
                    oh_code3 = table.Column<string>(type: "text", nullable: true),
                    oh_code4 = table.Column<string>(type: "text", nullable: true),
                    fixed_overhead = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    material_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    sub_contract_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    scale_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    advertiser = table.Column<string>(type: "text", nullable: true),
                    quote_number = table.Column<string>(type: "text", nullable: true),
                    quote_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    call_answered_by = table.Column<string>(type: "text", nullable: true),
                    foreman = table.Column<string>(type: "text", nullable: true),
                    job_description1 = table.Column<string>(type: "text", nullable: true),
                    job_description2 = table.Column<string>(type: "text", nullable: true),
                    job_description3 = table.Column<string>(type: "text", nullable: true),
                    job_description4 = table.Column<string>(type: "text", nullable: true),
                    job_description5 = table.Column<string>(type: "text", nullable: true),
                    labor_billing_rate1 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_billing_rate2 = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_billing_rate3 = table.Column<decimal>(type: "numeric", nullable: false),
                    material_discount_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    customer_po = table.Column<string>(type: "text", nullable: true),
                    customer_terms = table.Column<string>(type: "text", nullable: true),
                    job_dates1 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates2 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates3 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates4 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates5 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates6 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates7 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_dates8 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    last_date_billed = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    last_bill_ref_billed = table.Column<long>(type: "bigint", nullable: false),
                    last_mat_ref_billed = table.Column<long>(type: "bigint", nullable: false),
                    last_time_ref_billed = table.Column<long>(type: "bigint", nullable: false),
                    date_completed1 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount_to_bill1 = table.Column<decimal>(type: "numeric", nullable: false),
                    bill_description1 = table.Column<string>(type: "text", nullable: true),
                    date_completed2 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount_to_bill2 = table.Column<decimal>(type: "numeric", nullable: false),
                    bill_description2 = table.Column<string>(type: "text", nullable: true),
                    date_completed3 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount_to_bill3 = table.Column<decimal>(type: "numeric", nullable: false),
                    bill_description3 = table.Column<string>(type: "text", nullable: true),
                    date_completed4 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    amount_to_bill4 = table.Column<decimal>(type: "numeric", nullable: false),
                    bill_description4 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. bill, invoice, material and work_order hold
                    // job_id text values with no key to it.
                    table.PrimaryKey("pk_job", x => x.id);
                });

            // post_amount, post_quantity, gl_account_id, the spare columns and every primary_ and
            // secondary_ post-field column are non-null bigints. The negate_secondary_* columns
            // are nullable text, one for each secondary post field.
            migrationBuilder.CreateTable(
                name: "job_class",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    post_amount = table.Column<long>(type: "bigint", nullable: false),
                    post_quantity = table.Column<long>(type: "bigint", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    spare0 = table.Column<long>(type: "bigint", nullable: false),
                    spare1 = table.Column<long>(type: "bigint", nullable: false),
                    spare2 = table.Column<long>(type: "bigint", nullable: false),
                    reserved_for_custom_use = table.Column<long>(type: "bigint", nullable: false),
                    spare3 = table.Column<long>(type: "bigint", nullable: false),
                    primary_post_field_labor1 = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_labor2 = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_labor3 = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_labor_cost = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_subcontract_amount = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_material_quantity = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_material_amount = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_direct_quantity = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_direct_amount = table.Column<long>(type: "bigint", nullable: false),
                    primary_postfield_billed = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_labor1 = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_labor2 = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_labor3 = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_labor_cost = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_subcontract_amount = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_material_quantity = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_material_amount = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_direct_quantity = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_direct_amount = table.Column<long>(type: "bigint", nullable: false),
                    secondary_post_field_billed = table.Column<long>(type: "bigint", nullable: false),
                    negate_secondary_post_field_labor1 = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_labor2 = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_labor3 = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_labor_cost = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_subcontract_amount = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_material_quantity = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_material_amount = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_direct_quantity = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_direct_amount = table.Column<string>(type: "text", nullable: true),
                    negate_secondary_post_field_billed = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_job_class", x => x.id);
                });

            // The estimate columns are nullable numerics, so an estimate can be unknown (null)
            // rather than zero. SUM over them ignores nulls and returns null when every value is
            // null.
            migrationBuilder.CreateTable(
                name: "job_cost",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    est_labor_hours1 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_hours2 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_hours3 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    est_sub_contract = table.Column<decimal>(type: "numeric", nullable: true),
                    est_material_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    est_material_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    est_direct_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    est_direct_amount = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_job_cost", x => x.id);
                });

            // Every figure is nullable numeric, including the est_* columns repeated from
            // job_cost. Adding mtd and prior-month values in SQL gives null when either one is
            // null (5 + NULL is NULL) unless COALESCE supplies 0.
            migrationBuilder.CreateTable(
                name: "job_cost_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_hours1 = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_hours1 = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_hours1 = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_hours2 = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_hours2 = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_hours2 = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_hours3 = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_hours3 = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_hours3 = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_labor_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_labor_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_labor_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_subcontract_or_machine = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_subcontract_or_machine = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_subcontract_or_machine = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_material_and_rental_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_material_and_rental_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_material_and_rental_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_material_and_rental_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_material_and_rental_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_material_and_rental_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_special_order_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_special_order_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_special_order_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_special_order_amount = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_special_order_amount = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_special_order_amount = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_amount_billed = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_month_amount_billed = table.Column<decimal>(type: "numeric", nullable: true),
                    jtd_amount_billed = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_hours1 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_hours2 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_hours3 = table.Column<decimal>(type: "numeric", nullable: true),
                    est_labor_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    est_sub_contract = table.Column<decimal>(type: "numeric", nullable: true),
                    est_material_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    est_material_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    est_direct_quantity = table.Column<decimal>(type: "numeric", nullable: true),
                    est_direct_amount = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_job_cost_posted", x => x.id);
                });

            // The lines sit under a text id. days_need_to_schedule, quantity_or_hours, labor_cost
            // and labor_amount are non-null numerics, and in_date and out_date are nullable.
            // job_class_id and item_id are text without keys.
            migrationBuilder.CreateTable(
                name: "job_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    days_need_to_schedule = table.Column<decimal>(type: "numeric", nullable: false),
                    quantity_or_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    run = table.Column<string>(type: "text", nullable: true),
                    in_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    out_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_job_detail", x => new { x.id, x.line_num });
                });

            // The text id comes with a nullable date, unknown1 to unknown9 as non-null numerics,
            // and a set of nullable text *_ptr columns the database does not check.
            migrationBuilder.CreateTable(
                name: "job_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    unknown1 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown2 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown3 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown4 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown5 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown6 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown7 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown8 = table.Column<decimal>(type: "numeric", nullable: false),
                    unknown9 = table.Column<decimal>(type: "numeric", nullable: false),
                    time_card_ptr = table.Column<string>(type: "text", nullable: true),
                    material_sheet_ptr = table.Column<string>(type: "text", nullable: true),
                    estimate_ptr1 = table.Column<string>(type: "text", nullable: true),
                    ap_ptr = table.Column<string>(type: "text", nullable: true),
                    ar_ptr = table.Column<string>(type: "text", nullable: true),
                    po_ptr = table.Column<string>(type: "text", nullable: true),
                    open_material_sheet_ptr = table.Column<string>(type: "text", nullable: true),
                    estimate_ptr2 = table.Column<string>(type: "text", nullable: true),
                    finish_job_ptr = table.Column<string>(type: "text", nullable: true),
                    telephone_log_ptr = table.Column<string>(type: "text", nullable: true),
                    custom1ptr = table.Column<string>(type: "text", nullable: true),
                    custom2ptr = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_job_posted", x => x.id);
                });

            // The text id comes with three non-null rate columns, each of unbounded numeric, so
            // rate1 to rate3 keep any scale written.
            migrationBuilder.CreateTable(
                name: "labor_billing_rate",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rate1 = table.Column<decimal>(type: "numeric", nullable: false),
                    rate2 = table.Column<decimal>(type: "numeric", nullable: false),
                    rate3 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_labor_billing_rate", x => x.id);
                });

            // The id is an identity column. deposit_id and paycheck_id are non-null bigints
            // without foreign keys, so a row that has neither still needs a number there, such as
            // 0. check_number and formatted_check_number are both text. start_date and end_date
            // are nullable.
            migrationBuilder.CreateTable(
                name: "ledger",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    version_number = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    transaction_type = table.Column<string>(type: "text", nullable: true),
                    check_number = table.Column<string>(type: "text", nullable: true),
                    printing_ready = table.Column<string>(type: "text", nullable: true),
                    accrual_or_cash = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    deposit_id = table.Column<long>(type: "bigint", nullable: false),
                    formatted_check_number = table.Column<string>(type: "text", nullable: true),
                    paycheck_id = table.Column<long>(type: "bigint", nullable: false),
                    field12 = table.Column<string>(type: "text", nullable: true),
                    field13 = table.Column<string>(type: "text", nullable: true),
                    field14 = table.Column<string>(type: "text", nullable: true),
                    field15 = table.Column<string>(type: "text", nullable: true),
                    field16 = table.Column<string>(type: "text", nullable: true),
                    field17 = table.Column<string>(type: "text", nullable: true),
                    field18 = table.Column<string>(type: "text", nullable: true),
                    original_bank_account_id_for_check = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id. ledger_detail uses its own bigint id with
                    // line_num and has no key to this table.
                    table.PrimaryKey("pk_ledger", x => x.id);
                });

            // The identity id comes with ap_bill_ptrs, date, discount_and_month_returned,
            // vendor_id and a non-null total_amount. ledger_b_transaction to ledger_g_transaction
            // and ledger_transaction use the same column set, but each has its own sequence, so id
            // 1 can exist in all of them at once.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_a_transaction", x => x.id);
                });

            // The detail rows use a caller-written bigint id and line_num, a non-null account_id
            // and amount, and a nullable remark. account_id has no foreign key.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_ledger_a_transaction_detail", x => new { x.id, x.line_num });
                });

            // The identity id comes with a nullable date_check_returned and a non-null
            // outstanding_id. Ids generated here run independently of ledger_a_transaction's.
            migrationBuilder.CreateTable(
                name: "ledger_a_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_a_transaction_posted", x => x.id);
                });

            // This table has the same shape as ledger_a_transaction but a separate sequence, so
            // rows copied between the two keep their ids only when the ids are written explicitly.
            migrationBuilder.CreateTable(
                name: "ledger_b_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_b_transaction", x => x.id);
                });

            // This table has the same shape as ledger_a_transaction_detail: the caller sets the
            // bigint id and line_num, and account_id is unchecked.
            migrationBuilder.CreateTable(
                name: "ledger_b_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) is used here as well.
                    table.PrimaryKey("pk_ledger_b_transaction_detail", x => new { x.id, x.line_num });
                });

            // This table has the same shape as ledger_a_transaction_posted, with an identity
            // sequence of its own.
            migrationBuilder.CreateTable(
                name: "ledger_b_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_b_transaction_posted", x => x.id);
                });

            // This is the third table with the ledger transaction column set; its generated ids
            // are independent of the a and b tables.
            migrationBuilder.CreateTable(
                name: "ledger_c_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_c_transaction", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern, and the caller writes both
            // values.
            migrationBuilder.CreateTable(
                name: "ledger_c_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_c_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables, with its own
            // identity sequence.
            migrationBuilder.CreateTable(
                name: "ledger_c_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_c_transaction_posted", x => x.id);
                });

            // This is another table with the ledger transaction column set and its own identity
            // sequence; total_amount is non-null.
            migrationBuilder.CreateTable(
                name: "ledger_d_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_d_transaction", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern, and account_id and amount
            // are non-null.
            migrationBuilder.CreateTable(
                name: "ledger_d_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_d_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables, with
            // outstanding_id non-null.
            migrationBuilder.CreateTable(
                name: "ledger_d_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_d_transaction_posted", x => x.id);
                });

            // The lines use a caller-written bigint id and line_num. debit_amount and
            // credit_amount are both non-null, so any debit/credit total over an id is
            // SUM(debit_amount) - SUM(credit_amount): lines (100, 0) and (0, 100) give 0. bill_id
            // is a non-null bigint; vendor_id, job_id, department_id and payroll_category_id are
            // text without keys. entered_amount, hours and rate are separate non-null numerics
            // that nothing links together.
            migrationBuilder.CreateTable(
                name: "ledger_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    debit_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    credit_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    taxable = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    return_code = table.Column<string>(type: "text", nullable: true),
                    department_id = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    bill_id = table.Column<long>(type: "bigint", nullable: false),
                    serial_number_id = table.Column<string>(type: "text", nullable: true),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    ach_info = table.Column<string>(type: "text", nullable: true),
                    entered_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    hours = table.Column<decimal>(type: "numeric", nullable: false),
                    rate = table.Column<decimal>(type: "numeric", nullable: false),
                    tags = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_ledger_detail", x => new { x.id, x.line_num });
                });

            // This is another table with the ledger transaction column set; its identity ids are
            // separate from those of the other ledger tables.
            migrationBuilder.CreateTable(
                name: "ledger_e_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_e_transaction", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern, with both values set by the
            // caller.
            migrationBuilder.CreateTable(
                name: "ledger_e_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_e_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables, with its own
            // sequence.
            migrationBuilder.CreateTable(
                name: "ledger_e_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_e_transaction_posted", x => x.id);
                });

            // This is another table with the ledger transaction column set and its own identity
            // sequence.
            migrationBuilder.CreateTable(
                name: "ledger_f_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_f_transaction", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern, with no key to the header
            // table.
            migrationBuilder.CreateTable(
                name: "ledger_f_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_f_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables.
            migrationBuilder.CreateTable(
                name: "ledger_f_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_f_transaction_posted", x => x.id);
                });

            // This is the last lettered table with the ledger transaction column set, again with
            // its own identity sequence.
            migrationBuilder.CreateTable(
                name: "ledger_g_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_g_transaction", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern.
            migrationBuilder.CreateTable(
                name: "ledger_g_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_g_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables.
            migrationBuilder.CreateTable(
                name: "ledger_g_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_g_transaction_posted", x => x.id);
                });

            // This table has the same column set as the lettered ledger transaction tables, but
            // without a letter, and its own identity sequence.
            migrationBuilder.CreateTable(
                name: "ledger_transaction",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    ap_bill_ptrs = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_and_month_returned = table.Column<string>(type: "text", nullable: true),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_transaction", x => x.id);
                });

            // The identity id comes with a non-null bigint record_id. No foreign key checks
            // record_id, so it can hold any number, 0 included.
            migrationBuilder.CreateTable(
                name: "ledger_transaction_closeout_index",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    record_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_transaction_closeout_index", x => x.id);
                });

            // The detail rows follow the same (id, line_num) pattern, with the ids written by the
            // caller.
            migrationBuilder.CreateTable(
                name: "ledger_transaction_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    account_id = table.Column<long>(type: "bigint", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) applies here too.
                    table.PrimaryKey("pk_ledger_transaction_detail", x => new { x.id, x.line_num });
                });

            // The posted table is shaped like the other *_posted ledger tables, with its own
            // sequence.
            migrationBuilder.CreateTable(
                name: "ledger_transaction_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date_check_returned = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    outstanding_id = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_ledger_transaction_posted", x => x.id);
                });

            // The id is an identity column. time is text while date is a timestamp, so combining
            // them needs code or a cast of time. invoice_id_or_type_code is a non-null bigint. The
            // weight and charge columns are non-null numerics, and the address, tracking and label
            // columns are nullable text stored on the row itself, so they do not follow later
            // changes to any customer or name row.
            migrationBuilder.CreateTable(
                name: "manifest",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    time = table.Column<string>(type: "text", nullable: true),
                    actual_weight = table.Column<decimal>(type: "numeric", nullable: false),
                    tracking_number = table.Column<string>(type: "text", nullable: true),
                    invoice_id_or_type_code = table.Column<long>(type: "bigint", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    ship_method = table.Column<string>(type: "text", nullable: true),
                    code = table.Column<string>(type: "text", nullable: true),
                    department = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zone = table.Column<string>(type: "text", nullable: true),
                    package_number = table.Column<string>(type: "text", nullable: true),
                    oversize = table.Column<string>(type: "text", nullable: true),
                    doc_delivery_confirmation_request = table.Column<string>(type: "text", nullable: true),
                    rc_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    ship_charges = table.Column<decimal>(type: "numeric", nullable: false),
                    declared_value = table.Column<decimal>(type: "numeric", nullable: false),
                    cod_charges = table.Column<decimal>(type: "numeric", nullable: false),
                    cod_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    city = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    zip_extension = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    picker_number = table.Column<string>(type: "text", nullable: true),
                    packer_number = table.Column<string>(type: "text", nullable: true),
                    document_type = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    address_type = table.Column<string>(type: "text", nullable: true),
                    invoice_ship_via = table.Column<string>(type: "text", nullable: true),
                    original_shipping = table.Column<string>(type: "text", nullable: true),
                    checker = table.Column<string>(type: "text", nullable: true),
                    shipper = table.Column<string>(type: "text", nullable: true),
                    rush_or_urgent = table.Column<string>(type: "text", nullable: true),
                    label_url = table.Column<string>(type: "text", nullable: true),
                    dimensions = table.Column<string>(type: "text", nullable: true),
                    label_id = table.Column<string>(type: "text", nullable: true),
                    phone_number = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_manifest", x => x.id);
                });

            // The id is an identity column. job_id and default_job_class_id are text without keys,
            // and ar_invoice is a non-null bigint. total_cost_amount and total_sell_amount are
            // non-null numerics that nothing here derives from material_detail.
            migrationBuilder.CreateTable(
                name: "material",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    slip = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    total_cost_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    job_subcode = table.Column<string>(type: "text", nullable: true),
                    default_job_class_id = table.Column<string>(type: "text", nullable: true),
                    bill_or_contract = table.Column<string>(type: "text", nullable: true),
                    ar_invoice = table.Column<long>(type: "bigint", nullable: false),
                    total_sell_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_material", x => x.id);
                });

            // The lines use a caller-written bigint id. quantity, price, amount, sell and amount1
            // are non-null numerics with no computed relation between them: storing quantity 3 and
            // price 2 does not set amount to 6. tax and serial_numbers are text.
            migrationBuilder.CreateTable(
                name: "material_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    sell = table.Column<decimal>(type: "numeric", nullable: false),
                    amount1 = table.Column<decimal>(type: "numeric", nullable: false),
                    unit = table.Column<string>(type: "text", nullable: true),
                    tax = table.Column<string>(type: "text", nullable: true),
                    serial_numbers = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_material_detail", x => new { x.id, x.line_num });
                });

            // The id is an identity column. call_time, appointment_start_time, work_start_time and
            // work_end_time are text, while appointment_start_date, created, billed and closed are
            // timestamps. billing_rate is nullable numeric. record_id, caller_table_id and
            // sales_person_id are text without keys.
            migrationBuilder.CreateTable(
                name: "message_log",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "text", nullable: true),
                    record_id = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    call_time = table.Column<string>(type: "text", nullable: true),
                    po_number = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    screen_on_which_problem_ocurred = table.Column<string>(type: "text", nullable: true),
                    appointment_start_time = table.Column<string>(type: "text", nullable: true),
                    appointment_estimated_length = table.Column<string>(type: "text", nullable: true),
                    appointment_start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    created = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    billing_rate = table.Column<decimal>(type: "numeric", nullable: true),
                    message1 = table.Column<string>(type: "text", nullable: true),
                    message2 = table.Column<string>(type: "text", nullable: true),
                    message3 = table.Column<string>(type: "text", nullable: true),
                    reason_for_call = table.Column<string>(type: "text", nullable: true),
                    reason_for_call_cont1 = table.Column<string>(type: "text", nullable: true),
                    reason_for_call_cont2 = table.Column<string>(type: "text", nullable: true),
                    reason_for_call_cont3 = table.Column<string>(type: "text", nullable: true),
                    caller_table_id = table.Column<string>(type: "text", nullable: true),
                    sales_person_id = table.Column<string>(type: "text", nullable: true),
                    message_from = table.Column<string>(type: "text", nullable: true),
                    message_for = table.Column<string>(type: "text", nullable: true),
                    job_number = table.Column<string>(type: "text", nullable: true),
                    finished = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    subject = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    billed = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    work_start_time = table.Column<string>(type: "text", nullable: true),
                    work_end_time = table.Column<string>(type: "text", nullable: true),
                    bill_desc = table.Column<string>(type: "text", nullable: true),
                    call_resolution = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    closed = table.Column<DateTime>(type: "timestamp without time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_message_log", x => x.id);
                });

            // The text id comes with a nullable date and nullable text *_ptr columns.
            // spare_name_id-style links such as spouse_name_id are text, unchecked against name.
            migrationBuilder.CreateTable(
                name: "name_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    spouse_name_id = table.Column<string>(type: "text", nullable: true),
                    note_file_ptr = table.Column<string>(type: "text", nullable: true),
                    wedding_file_ptr = table.Column<string>(type: "text", nullable: true),
                    children_ptr = table.Column<string>(type: "text", nullable: true),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    payment_ptr = table.Column<string>(type: "text", nullable: true),
                    reciever_ptr = table.Column<string>(type: "text", nullable: true),
                    file_ptr1099 = table.Column<string>(type: "text", nullable: true),
                    telephone_log_ptr = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_name_posted", x => x.id);
                });

            // The id is an identity column. employee_id is text, unchecked against employee, and
            // check_amount is non-null numeric.
            migrationBuilder.CreateTable(
                name: "paycheck",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    period_ending_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    type1 = table.Column<string>(type: "text", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    check_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_paycheck", x => x.id);
                });

            // The lines use a caller-written bigint id. hours_units_wage, rate and amount are
            // separate non-null numerics, so amount holds whatever is written, not rate times
            // hours.
            migrationBuilder.CreateTable(
                name: "paycheck_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    payroll_category_id = table.Column<string>(type: "text", nullable: true),
                    hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    rate = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_paycheck_detail", x => new { x.id, x.line_num });
                });

            // The table holds an identity id and a nullable text id_ptrs column.
            migrationBuilder.CreateTable(
                name: "paycheck_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    id_ptrs = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_paycheck_posted", x => x.id);
                });

            // gl_account_id is a non-null bigint without a key. calculation_routine_number and
            // estimated_cost_per_unit are text, and the four post_location* columns are nullable
            // text. The tax credit, burden and dependent amounts are non-null numerics.
            migrationBuilder.CreateTable(
                name: "payroll_category",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    check_stub_description = table.Column<string>(type: "text", nullable: true),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    post_location_for_hours_unit_wage = table.Column<string>(type: "text", nullable: true),
                    post_location_for_amount = table.Column<string>(type: "text", nullable: true),
                    post_location_for_deduct_hours_unit_wage = table.Column<string>(type: "text", nullable: true),
                    post_locationfor_date_and_amount = table.Column<string>(type: "text", nullable: true),
                    labor_type = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    calculation_routine_number = table.Column<string>(type: "text", nullable: true),
                    estimated_cost_per_unit = table.Column<string>(type: "text", nullable: true),
                    state_tax_credit = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_burden_per_hour = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_burden_percent_of_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    dependent_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_payroll_category", x => x.id);
                });

            // The lines sit under a text id, with non-null rate_percent, over_amount and
            // tax_amount. Nothing here orders the brackets beyond line_num.
            migrationBuilder.CreateTable(
                name: "payroll_category_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    rate_percent = table.Column<decimal>(type: "numeric", nullable: false),
                    over_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    tax_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_payroll_category_detail", x => new { x.id, x.line_num });
                });

            // The text id comes with a nullable date and fifteen non-null numerics: mtd, three
            // prior months and ytd, each for amount, hours_units_wage and payments.
            // payment_check_ptrs is nullable text.
            migrationBuilder.CreateTable(
                name: "payroll_category_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    prior1month_amt = table.Column<decimal>(type: "numeric", nullable: false),
                    prior2month_amt = table.Column<decimal>(type: "numeric", nullable: false),
                    prior3month_amt = table.Column<decimal>(type: "numeric", nullable: false),
                    ytd_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    prior1month_hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    prior2month_hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    prior3month_hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    ytd_hours_units_wage = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_payments = table.Column<decimal>(type: "numeric", nullable: false),
                    prior1month_payments = table.Column<decimal>(type: "numeric", nullable: false),
                    prior2month_payments = table.Column<decimal>(type: "numeric", nullable: false),
                    prior3month_payments = table.Column<decimal>(type: "numeric", nullable: false),
                    ytd_payments = table.Column<decimal>(type: "numeric", nullable: false),
                    payment_check_ptrs = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_payroll_category_posted", x => x.id);
                });

            // call_time, line_number, sql_rec_id, call_length and extension are non-null bigints,
            // while message_log stores its call_time as text. call_date is a nullable timestamp.
            // table_id and record_id are text without keys, and operator uses the same @operator
            // mapping as invoice.
            migrationBuilder.CreateTable(
                name: "phone_log",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_time = table.Column<long>(type: "bigint", nullable: false),
                    line_number = table.Column<long>(type: "bigint", nullable: false),
                    sql_rec_id = table.Column<long>(type: "bigint", nullable: false),
                    call_length = table.Column<long>(type: "bigint", nullable: false),
                    transaction_type = table.Column<string>(type: "text", nullable: true),
                    call_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    @operator = table.Column<string>(name: "operator", type: "text", nullable: true),
                    table_id = table.Column<string>(type: "text", nullable: true),
                    record_id = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    incidence_link = table.Column<string>(type: "text", nullable: true),
                    caller_name = table.Column<string>(type: "text", nullable: true),
                    extension = table.Column<long>(type: "bigint", nullable: false),
                    caller_id = table.Column<string>(type: "text", nullable: true),
                    channel = table.Column<string>(type: "text", nullable: true),
                    entered_by = table.Column<string>(type: "text", nullable: true),
                    updated_by = table.Column<string>(type: "text", nullable: true),
                    original_id = table.Column<string>(type: "text", nullable: true),
                    first_call_segment = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_phone_log", x => x.id);
                });

            // The table holds a text id and a single nullable text column.
            migrationBuilder.CreateTable(
                name: "print_index",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    spare0 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_print_index", x => x.id);
                });

            // The id is an identity column. times_backordered, ar_invoice_id and lock_flag are
            // non-null bigints; total_amount, discount_amount and total_weight are non-null
            // numerics. terms is text here, while bill.terms is jsonb, and forms is jsonb. The
            // vendor name, street, phone and city/state/zip are stored as text on the row, so they
            // do not change when any vendor row changes.
            migrationBuilder.CreateTable(
                name: "purchase_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    vendor_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    vendor_invoice_number = table.Column<string>(type: "text", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    net_due_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    auto_pay = table.Column<string>(type: "text", nullable: true),
                    order_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    po_number = table.Column<string>(type: "text", nullable: true),
                    times_backordered = table.Column<long>(type: "bigint", nullable: false),
                    total_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    subcontract = table.Column<string>(type: "text", nullable: true),
                    control_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    ship_to_code = table.Column<string>(type: "text", nullable: true),
                    time_material_contract = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_id = table.Column<long>(type: "bigint", nullable: false),
                    lock_flag = table.Column<long>(type: "bigint", nullable: false),
                    address_code = table.Column<string>(type: "text", nullable: true),
                    salesperson = table.Column<string>(type: "text", nullable: true),
                    order_ship_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    price_po = table.Column<string>(type: "text", nullable: true),
                    total_weight = table.Column<decimal>(type: "numeric", nullable: false),
                    order_type = table.Column<string>(type: "text", nullable: true),
                    vendor_name = table.Column<string>(type: "text", nullable: true),
                    vendor_attention = table.Column<string>(type: "text", nullable: true),
                    vendor_street = table.Column<string>(type: "text", nullable: true),
                    vendor_city_state_zip = table.Column<string>(type: "text", nullable: true),
                    vendor_phone = table.Column<string>(type: "text", nullable: true),
                    purchaser_account_number = table.Column<string>(type: "text", nullable: true),
                    requestor = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    fob_point = table.Column<string>(type: "text", nullable: true),
                    taxable = table.Column<string>(type: "text", nullable: true),
                    special_instructions1 = table.Column<string>(type: "text", nullable: true),
                    special_instructions2 = table.Column<string>(type: "text", nullable: true),
                    special_instructions3 = table.Column<string>(type: "text", nullable: true),
                    special_instructions4 = table.Column<string>(type: "text", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_purchase_order", x => x.id);
                });

            // The lines use a caller-written bigint id. quantity, quantity_received and the price,
            // amount and weight columns are non-null numerics, and quantity_of_labels is a
            // non-null bigint. serial_numbers is text here, while bill_detail.lot_serial_numbers
            // is jsonb. line_ship_date is nullable.
            migrationBuilder.CreateTable(
                name: "purchase_order_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    quantity_per_case = table.Column<decimal>(type: "numeric", nullable: false),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    job_class_id = table.Column<string>(type: "text", nullable: true),
                    serial_numbers = table.Column<string>(type: "text", nullable: true),
                    freight_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    receive_flag = table.Column<string>(type: "text", nullable: true),
                    quantity_received = table.Column<decimal>(type: "numeric", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    quantity_of_labels = table.Column<long>(type: "bigint", nullable: false),
                    message = table.Column<string>(type: "text", nullable: true),
                    vendor_item_id = table.Column<string>(type: "text", nullable: true),
                    unit = table.Column<string>(type: "text", nullable: true),
                    line_ship_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    weight_each = table.Column<decimal>(type: "numeric", nullable: false),
                    location_detail = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_purchase_order_detail", x => new { x.id, x.line_num });
                });

            // The id is an identity column. total_invoiced is non-null numeric, and the *_ptr
            // columns are nullable text.
            migrationBuilder.CreateTable(
                name: "purchase_order_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    shipping_ticket_ptr = table.Column<string>(type: "text", nullable: true),
                    ap_invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    total_invoiced = table.Column<decimal>(type: "numeric", nullable: false),
                    customer_order_ptr = table.Column<string>(type: "text", nullable: true),
                    customer_invoice_ptr = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_purchase_order_posted", x => x.id);
                });

            // start_date and end_date are nullable, so a row can leave either end of its range
            // open. quoted_quantity and custom1 are non-null numerics; custom2 to custom4,
            // discount, discount_level and taxable are text.
            migrationBuilder.CreateTable(
                name: "quoted_price",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    quoted_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    custom1 = table.Column<decimal>(type: "numeric", nullable: false),
                    discount = table.Column<string>(type: "text", nullable: true),
                    discount_level = table.Column<string>(type: "text", nullable: true),
                    taxable = table.Column<string>(type: "text", nullable: true),
                    discount_outside_date_range = table.Column<string>(type: "text", nullable: true),
                    custom2 = table.Column<string>(type: "text", nullable: true),
                    custom3 = table.Column<string>(type: "text", nullable: true),
                    custom4 = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
                    customer_preferred_unit = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_quoted_price", x => x.id);
                });

            // The sales, cost and quantity figures and spare0 to spare2 are non-null numerics, and
            // invoice_ptr and order_ptr are nullable text.
            migrationBuilder.CreateTable(
                name: "quoted_price_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_quantity_sold = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_rm_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_yd_order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_rm_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_yd_sales = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_m_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ym_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    spare0 = table.Column<decimal>(type: "numeric", nullable: false),
                    spare1 = table.Column<decimal>(type: "numeric", nullable: false),
                    spare2 = table.Column<decimal>(type: "numeric", nullable: false),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    order_ptr = table.Column<string>(type: "text", nullable: true),
                    total_sold = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_quoted_price_posted", x => x.id);
                });

            // rental_id is nullable text with an index and a Restrict foreign key to rentals
            // below, and price is non-null numeric. added and updated are non-null without a
            // default, and row_version is a bytea that EF Core treats as a concurrency token.
            migrationBuilder.CreateTable(
                name: "rental_details",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    item_group = table.Column<string>(type: "text", nullable: true),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    rental_id = table.Column<string>(type: "text", nullable: true),
                    price = table.Column<decimal>(type: "numeric", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_rental_details", x => x.id);
                });

            // The text id comes with a nullable name and the added/updated/row_version set.
            // rental_details.item_group is text with no key to this table.
            migrationBuilder.CreateTable(
                name: "rental_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_rental_groups", x => x.id);
                });

            // The text id alone is the key, so line is an ordinary bigint column and two rows with
            // the same repair_order_id and line are allowed. repair_order_id gets an index and a
            // foreign key to repair_orders below. order_quantity and ship_quantity are non-null
            // numerics.
            migrationBuilder.CreateTable(
                name: "repair_order_details",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    repair_order_id = table.Column<string>(type: "text", nullable: true),
                    line = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    order_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    ship_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_repair_order_details", x => x.id);
                });

            // state_id and state are nullable text, alongside the added/updated/row_version set,
            // name and notes. repair_orders.status_id is text with no key to this table.
            migrationBuilder.CreateTable(
                name: "repair_order_states",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    state_id = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_repair_order_states", x => x.id);
                });

            // This join table has two non-null text columns and no other data. Both columns get
            // cascading foreign keys below.
            migrationBuilder.CreateTable(
                name: "report_category_links",
                columns: table => new
                {
                    report_id = table.Column<string>(type: "text", nullable: false),
                    category_id = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The key on (category_id, report_id) links a report to a category at most
                    // once. The key index leads with category_id, so it serves lookups by
                    // category; lookups by report_id use ix_report_category_links_report_id,
                    // created below.
                    table.PrimaryKey("pk_report_category_links", x => new { x.category_id, x.report_id });
                });

            // is_deleted is a non-null boolean with DEFAULT false, so an INSERT that omits it
            // stores false, while an explicit null fails. policy, name and notes are nullable
            // text, and added and updated must be supplied.
            migrationBuilder.CreateTable(
                name: "report_categories",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    // Add_Report_Authorization seeds is_deleted
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    policy = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. The cascading key from report_category_links
                    // points here.
                    table.PrimaryKey("pk_report_categories", x => x.id);
                });

            // definition is nullable bytea holding raw bytes; default_parameters and cram_id are
            // text. Deleting a row cascades to its report_category_links rows.
            migrationBuilder.CreateTable(
                name: "reports",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    definition = table.Column<byte[]>(type: "bytea", nullable: true),
                    cram_id = table.Column<string>(type: "text", nullable: true),
                    default_parameters = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_reports", x => x.id);
                });

            // caller_id_cross_reference and dashboards have no entity; they hold the columns the legacy server
            // and later migrations (User_Groups) rely on.
            migrationBuilder.CreateTable(
                name: "caller_id_cross_reference",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    table_id = table.Column<string>(type: "text", nullable: true),
                    record_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. table_id and record_id are text without keys, so
                    // any pair is accepted.
                    table.PrimaryKey("pk_caller_id_cross_reference", x => x.id);
                });


            // The text id comes with a nullable name and added/updated without a default, plus a
            // row_version bytea. No foreign key in this migration refers to this table.
            migrationBuilder.CreateTable(
                name: "dashboards",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_dashboards", x => x.id);
                });


            // value is jsonb and must be valid JSON or null. username is nullable text, and only
            // id is unique, so two rows may share a username.
            migrationBuilder.CreateTable(
                name: "configurations",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    value = table.Column<string>(type: "jsonb", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    username = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_configurations", x => x.id);
                });

            // The text id comes with twenty nullable text columns, activity_grid_a to
            // activity_grid_t.
            migrationBuilder.CreateTable(
                name: "revision_cross_reference",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    activity_grid_a = table.Column<string>(type: "text", nullable: true),
                    activity_grid_b = table.Column<string>(type: "text", nullable: true),
                    activity_grid_c = table.Column<string>(type: "text", nullable: true),
                    activity_grid_d = table.Column<string>(type: "text", nullable: true),
                    activity_grid_e = table.Column<string>(type: "text", nullable: true),
                    activity_grid_f = table.Column<string>(type: "text", nullable: true),
                    activity_grid_g = table.Column<string>(type: "text", nullable: true),
                    activity_grid_h = table.Column<string>(type: "text", nullable: true),
                    activity_grid_i = table.Column<string>(type: "text", nullable: true),
                    activity_grid_j = table.Column<string>(type: "text", nullable: true),
                    activity_grid_k = table.Column<string>(type: "text", nullable: true),
                    activity_grid_l = table.Column<string>(type: "text", nullable: true),
                    activity_grid_m = table.Column<string>(type: "text", nullable: true),
                    activity_grid_n = table.Column<string>(type: "text", nullable: true),
                    activity_grid_o = table.Column<string>(type: "text", nullable: true),
                    activity_grid_p = table.Column<string>(type: "text", nullable: true),
                    activity_grid_q = table.Column<string>(type: "text", nullable: true),
                    activity_grid_r = table.Column<string>(type: "text", nullable: true),
                    activity_grid_s = table.Column<string>(type: "text", nullable: true),
                    activity_grid_t = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_revision_cross_reference", x => x.id);
                });

            // current_job and primary_job are non-null bigints. commission_code_a to
            // commission_code_z are nullable text, and phone, extension, user_number and custom
            // are text as well.
            migrationBuilder.CreateTable(
                name: "salesperson",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    default_commission_code = table.Column<string>(type: "text", nullable: true),
                    current_job = table.Column<long>(type: "bigint", nullable: false),
                    primary_job = table.Column<long>(type: "bigint", nullable: false),
                    commission_code_a = table.Column<string>(type: "text", nullable: true),
                    commission_code_b = table.Column<string>(type: "text", nullable: true),
                    commission_code_c = table.Column<string>(type: "text", nullable: true),
                    commission_code_d = table.Column<string>(type: "text", nullable: true),
                    commission_code_e = table.Column<string>(type: "text", nullable: true),
                    commission_code_f = table.Column<string>(type: "text", nullable: true),
                    commission_code_g = table.Column<string>(type: "text", nullable: true),
                    commission_code_h = table.Column<string>(type: "text", nullable: true),
                    commission_code_i = table.Column<string>(type: "text", nullable: true),
                    commission_code_j = table.Column<string>(type: "text", nullable: true),
                    commission_code_k = table.Column<string>(type: "text", nullable: true),
                    commission_code_l = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    extension = table.Column<string>(type: "text", nullable: true),
                    user_number = table.Column<string>(type: "text", nullable: true),
                    custom = table.Column<string>(type: "text", nullable: true),
                    commission_code_m = table.Column<string>(type: "text", nullable: true),
                    commission_code_n = table.Column<string>(type: "text", nullable: true),
                    commission_code_o = table.Column<string>(type: "text", nullable: true),
                    commission_code_p = table.Column<string>(type: "text", nullable: true),
                    commission_code_q = table.Column<string>(type: "text", nullable: true),
                    commission_code_r = table.Column<string>(type: "text", nullable: true),
                    commission_code_s = table.Column<string>(type: "text", nullable: true),
                    commission_code_t = table.Column<string>(type: "text", nullable: true),
                    commission_code_u = table.Column<string>(type: "text", nullable: true),
                    commission_code_v = table.Column<string>(type: "text", nullable: true),
                    commission_code_w = table.Column<string>(type: "text", nullable: true),
                    commission_code_x = table.Column<string>(type: "text", nullable: true),
                    commission_code_y = table.Column<string>(type: "text", nullable: true),
                    commission_code_z = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_salesperson", x => x.id);
                });

            // The sales, cost and field7 to field9 columns are nullable numerics, so null and 0
            // differ. The *_ptrs columns are nullable text.
            migrationBuilder.CreateTable(
                name: "salesperson_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_sales = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_mon_sales = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_ytd_sales = table.Column<decimal>(type: "numeric", nullable: true),
                    mtd_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_mon_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    prior_ytd_cost = table.Column<decimal>(type: "numeric", nullable: true),
                    field7 = table.Column<decimal>(type: "numeric", nullable: true),
                    field8 = table.Column<decimal>(type: "numeric", nullable: true),
                    field9 = table.Column<decimal>(type: "numeric", nullable: true),
                    invoice_ptrs = table.Column<string>(type: "text", nullable: true),
                    order_ptrs = table.Column<string>(type: "text", nullable: true),
                    close_phone_log_ptrs = table.Column<string>(type: "text", nullable: true),
                    open_phone_log_ptrs = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_salesperson_posted", x => x.id);
                });

            // cost_amount and sell_price are the only non-null columns besides id. location,
            // field2 to field4 and field7 to field59 are nullable text.
            migrationBuilder.CreateTable(
                name: "serial_number",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    location = table.Column<string>(type: "text", nullable: true),
                    field2 = table.Column<string>(type: "text", nullable: true),
                    field3 = table.Column<string>(type: "text", nullable: true),
                    field4 = table.Column<string>(type: "text", nullable: true),
                    cost_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    field7 = table.Column<string>(type: "text", nullable: true),
                    field8 = table.Column<string>(type: "text", nullable: true),
                    field9 = table.Column<string>(type: "text", nullable: true),
                    field10 = table.Column<string>(type: "text", nullable: true),
                    field11 = table.Column<string>(type: "text", nullable: true),
                    field12 = table.Column<string>(type: "text", nullable: true),
                    field13 = table.Column<string>(type: "text", nullable: true),
                    field14 = table.Column<string>(type: "text", nullable: true),
                    field15 = table.Column<string>(type: "text", nullable: true),
                    field16 = table.Column<string>(type: "text", nullable: true),
                    field17 = table.Column<string>(type: "text", nullable: true),
                    field18 = table.Column<string>(type: "text", nullable: true),
                    field19 = table.Column<string>(type: "text", nullable: true),
                    field20 = table.Column<string>(type: "text", nullable: true),
                    field21 = table.Column<string>(type: "text", nullable: true),
                    field22 = table.Column<string>(type: "text", nullable: true),
                    field23 = table.Column<string>(type: "text", nullable: true),
                    field24 = table.Column<string>(type: "text", nullable: true),
                    field25 = table.Column<string>(type: "text", nullable: true),
                    field26 = table.Column<string>(type: "text", nullable: true),
                    field27 = table.Column<string>(type: "text", nullable: true),
                    field28 = table.Column<string>(type: "text", nullable: true),
                    field29 = table.Column<string>(type: "text", nullable: true),
                    field30 = table.Column<string>(type: "text", nullable: true),
                    field31 = table.Column<string>(type: "text", nullable: true),
                    field32 = table.Column<string>(type: "text", nullable: true),
                    field33 = table.Column<string>(type: "text", nullable: true),
                    field34 = table.Column<string>(type: "text", nullable: true),
                    field35 = table.Column<string>(type: "text", nullable: true),
                    field36 = table.Column<string>(type: "text", nullable: true),
                    field37 = table.Column<string>(type: "text", nullable: true),
                    field38 = table.Column<string>(type: "text", nullable: true),
                    field39 = table.Column<string>(type: "text", nullable: true),
                    field40 = table.Column<string>(type: "text", nullable: true),
                    field41 = table.Column<string>(type: "text", nullable: true),
                    field42 = table.Column<string>(type: "text", nullable: true),
                    field43 = table.Column<string>(type: "text", nullable: true),
                    field44 = table.Column<string>(type: "text", nullable: true),
                    field45 = table.Column<string>(type: "text", nullable: true),
                    field46 = table.Column<string>(type: "text", nullable: true),
                    field47 = table.Column<string>(type: "text", nullable: true),
                    field48 = table.Column<string>(type: "text", nullable: true),
                    field49 = table.Column<string>(type: "text", nullable: true),
                    field50 = table.Column<string>(type: "text", nullable: true),
                    field51 = table.Column<string>(type: "text", nullable: true),
                    field52 = table.Column<string>(type: "text", nullable: true),
                    field53 = table.Column<string>(type: "text", nullable: true),
                    field54 = table.Column<string>(type: "text", nullable: true),
                    field55 = table.Column<string>(type: "text", nullable: true),
                    field56 = table.Column<string>(type: "text", nullable: true),
                    field57 = table.Column<string>(type: "text", nullable: true),
                    field58 = table.Column<string>(type: "text", nullable: true),
                    field59 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_serial_number", x => x.id);
                });

            // The quantities and amounts are non-null numerics and gl_account_id is a non-null
            // bigint. sale_date and date are nullable, and the *_ptr columns are text.
            migrationBuilder.CreateTable(
                name: "serial_number_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    quantity_on_hand = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    rebate_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    bill_ptr = table.Column<string>(type: "text", nullable: true),
                    material_ptr = table.Column<string>(type: "text", nullable: true),
                    service_invoice_ptr = table.Column<string>(type: "text", nullable: true),
                    order_ptr = table.Column<string>(type: "text", nullable: true),
                    po_ptr = table.Column<string>(type: "text", nullable: true),
                    buy_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    ap_pay_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    ar_pay_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    service_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    setup_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_buy = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_sell = table.Column<decimal>(type: "numeric", nullable: false),
                    customer_order = table.Column<decimal>(type: "numeric", nullable: false),
                    vendor_order = table.Column<decimal>(type: "numeric", nullable: false),
                    sale_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    freight_adjustment = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    custom23 = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_serial_number_posted", x => x.id);
                });

            // letter_rate is non-null numeric, while calculation_routine, track_number and
            // description are nullable text.
            migrationBuilder.CreateTable(
                name: "shipping_charges",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    track_number = table.Column<string>(type: "text", nullable: true),
                    calculation_routine = table.Column<string>(type: "text", nullable: true),
                    letter_rate = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_shipping_charges", x => x.id);
                });

            // The lines sit under a text id with non-null weight and charge numerics and a
            // nullable text field7.
            migrationBuilder.CreateTable(
                name: "shipping_charges_detail",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    weight = table.Column<decimal>(type: "numeric", nullable: false),
                    charge = table.Column<decimal>(type: "numeric", nullable: false),
                    field7 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_shipping_charges_detail", x => new { x.id, x.line_num });
                });

            // The table is keyed by start_zip, not id. end_zip is nullable, and nothing checks
            // that start_zip and end_zip form a range or that ranges do not overlap. Zip values
            // are text, so they compare as strings: '9' sorts after '10000', and '02134' keeps its
            // leading zero. maximum_weight and report are non-null bigints.
            migrationBuilder.CreateTable(
                name: "shipping_zone",
                columns: table => new
                {
                    start_zip = table.Column<string>(type: "text", nullable: false),
                    end_zip = table.Column<string>(type: "text", nullable: true),
                    zone = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    maximum_weight = table.Column<long>(type: "bigint", nullable: false),
                    report = table.Column<long>(type: "bigint", nullable: false)
                },
                constraints: table =>
                {
                    // With the primary key on start_zip, two rows cannot begin at the same zip
                    // text, though 'A1' and 'a1' count as different.
                    table.PrimaryKey("pk_shipping_zone", x => x.start_zip);
                });

            // The table holds a text id, a nullable name and spare0.
            migrationBuilder.CreateTable(
                name: "single_name_code",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_single_name_code", x => x.id);
                });

            // The table holds a text id and a nullable text id_ptrs column.
            migrationBuilder.CreateTable(
                name: "single_name_code_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    id_ptrs = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_single_name_code_posted", x => x.id);
                });

            // account_id, auth_token and phone_number are non-null text, so a row cannot be saved
            // without values for them. status_callback, name and notes are nullable, and added and
            // updated must be supplied.
            migrationBuilder.CreateTable(
                name: "sms_configs",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    account_id = table.Column<string>(type: "text", nullable: false),
                    auth_token = table.Column<string>(type: "text", nullable: false),
                    phone_number = table.Column<string>(type: "text", nullable: false),
                    status_callback = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_sms_configs", x => x.id);
                });

            // Every message column is nullable text, so a row can be stored with partial data.
            // account_id is text with no key to sms_configs. added and updated are non-null and
            // have no default.
            migrationBuilder.CreateTable(
                name: "sms_messages",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    account_id = table.Column<string>(type: "text", nullable: true),
                    body = table.Column<string>(type: "text", nullable: true),
                    from_number = table.Column<string>(type: "text", nullable: true),
                    from_city = table.Column<string>(type: "text", nullable: true),
                    from_country = table.Column<string>(type: "text", nullable: true),
                    from_state = table.Column<string>(type: "text", nullable: true),
                    from_zip = table.Column<string>(type: "text", nullable: true),
                    from_name = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    sms_id = table.Column<string>(type: "text", nullable: true),
                    table_name = table.Column<string>(type: "text", nullable: true),
                    to_number = table.Column<string>(type: "text", nullable: true),
                    to_city = table.Column<string>(type: "text", nullable: true),
                    to_country = table.Column<string>(type: "text", nullable: true),
                    to_state = table.Column<string>(type: "text", nullable: true),
                    to_zip = table.Column<string>(type: "text", nullable: true),
                    transaction_id = table.Column<string>(type: "text", nullable: true),
                    to_name = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_sms_messages", x => x.id);
                });

            // The id is an identity column. total_count is non-null numeric, and item_load_option
            // and remark are text.
            migrationBuilder.CreateTable(
                name: "stock_adjustment",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    item_load_option = table.Column<string>(type: "text", nullable: true),
                    total_count = table.Column<decimal>(type: "numeric", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_stock_adjustment", x => x.id);
                });

            // prior_quantity, counted_quantity and variance are separate non-null numerics, and
            // nothing computes variance. A line with prior 10 and counted 7 stores whatever
            // variance is written, not necessarily -3.
            migrationBuilder.CreateTable(
                name: "stock_adjustment_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    prior_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    counted_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    variance = table.Column<decimal>(type: "numeric", nullable: false),
                    field9 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_stock_adjustment_detail", x => new { x.id, x.line_num });
                });

            // Most *_gl_account_id, count and number columns are non-null bigints without foreign
            // keys, while the markup, rate and limit columns are nullable numerics, so null and 0
            // differ there. period_end_date00 to period_end_date31 are nullable timestamps. The
            // numbered field columns have mixed types: bigint, text, timestamp and nullable
            // numeric.
            migrationBuilder.CreateTable(
                name: "system_setup",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    name_cont = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    system_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    year_end_month = table.Column<long>(type: "bigint", nullable: false),
                    argl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    apgl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    payroll_cash_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    inventory_reversal = table.Column<long>(type: "bigint", nullable: false),
                    retained_earnings_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    sale_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    bank1name = table.Column<string>(type: "text", nullable: true),
                    bank1gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    special_alt_b_screens = table.Column<string>(type: "text", nullable: true),
                    bank2name = table.Column<string>(type: "text", nullable: true),
                    bank2gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    order_printer = table.Column<string>(type: "text", nullable: true),
                    bank3name = table.Column<string>(type: "text", nullable: true),
                    bank3gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    company_number = table.Column<string>(type: "text", nullable: true),
                    bank4name = table.Column<string>(type: "text", nullable: true),
                    bank4gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    label_printer = table.Column<string>(type: "text", nullable: true),
                    bank5name = table.Column<string>(type: "text", nullable: true),
                    bank5gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    floor_planning_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    department_multiplier = table.Column<long>(type: "bigint", nullable: false),
                    customer_type = table.Column<string>(type: "text", nullable: true),
                    inventory_markup = table.Column<decimal>(type: "numeric", nullable: true),
                    tax = table.Column<string>(type: "text", nullable: true),
                    fc_days_free = table.Column<long>(type: "bigint", nullable: false),
                    fc_remark = table.Column<string>(type: "text", nullable: true),
                    fc_rate = table.Column<decimal>(type: "numeric", nullable: true),
                    fc_minimum_charge = table.Column<decimal>(type: "numeric", nullable: true),
                    fc_days = table.Column<long>(type: "bigint", nullable: false),
                    fcgl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    compound_int = table.Column<string>(type: "text", nullable: true),
                    last_fc_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    maximum_proposal_id = table.Column<long>(type: "bigint", nullable: false),
                    customer_statement_report_number = table.Column<long>(type: "bigint", nullable: false),
                    lower_statement_limit = table.Column<decimal>(type: "numeric", nullable: true),
                    upper_statement_limit = table.Column<decimal>(type: "numeric", nullable: true),
                    ap_ledger_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    ap_discount_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    suspense_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    suppress_stock_errors = table.Column<string>(type: "text", nullable: true),
                    price_update_id = table.Column<string>(type: "text", nullable: true),
                    apgl_adder = table.Column<long>(type: "bigint", nullable: false),
                    ot_base = table.Column<decimal>(type: "numeric", nullable: true),
                    ot_factor = table.Column<decimal>(type: "numeric", nullable: true),
                    ot_per_days = table.Column<long>(type: "bigint", nullable: false),
                    ot_per_end_day = table.Column<long>(type: "bigint", nullable: false),
                    ap_closeout = table.Column<string>(type: "text", nullable: true),
                    auto_back_orders = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_message = table.Column<string>(type: "text", nullable: true),
                    print_customer_message_number = table.Column<long>(type: "bigint", nullable: false),
                    ar_discount_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    purchase_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    omit_company_heading_ar_invoice = table.Column<string>(type: "text", nullable: true),
                    ap_check_printer = table.Column<string>(type: "text", nullable: true),
                    gl_check_printer = table.Column<string>(type: "text", nullable: true),
                    ar_invoice_printer = table.Column<string>(type: "text", nullable: true),
                    ein = table.Column<string>(type: "text", nullable: true),
                    subcontract_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    subcontract_adder = table.Column<long>(type: "bigint", nullable: false),
                    ar_invoice_report_number = table.Column<long>(type: "bigint", nullable: false),
                    job_labor_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_material_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_sub_contract_sale_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    job_ap_material_markup = table.Column<decimal>(type: "numeric", nullable: true),
                    job_ap_subcontract_markup = table.Column<decimal>(type: "numeric", nullable: true),
                    price_update_multiplier = table.Column<decimal>(type: "numeric", nullable: true),
                    billing_job_class_id = table.Column<string>(type: "text", nullable: true),
                    price_p_os = table.Column<string>(type: "text", nullable: true),
                    deposit_ticket_bank_account_id = table.Column<string>(type: "text", nullable: true),
                    create_quote_price_file = table.Column<string>(type: "text", nullable: true),
                    gl_statement_footnote = table.Column<string>(type: "text", nullable: true),
                    auto_post_deposits = table.Column<string>(type: "text", nullable: true),
                    ap_book_increase = table.Column<decimal>(type: "numeric", nullable: true),
                    pos_invoice_report_number = table.Column<long>(type: "bigint", nullable: false),
                    commission_sale_start_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    commission_sale_end_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    paycheck_sequence_number = table.Column<long>(type: "bigint", nullable: false),
                    special_deposit_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    multi_location_id = table.Column<string>(type: "text", nullable: true),
                    department_start_number = table.Column<long>(type: "bigint", nullable: false),
                    current_period_number = table.Column<long>(type: "bigint", nullable: false),
                    periods_per_year = table.Column<long>(type: "bigint", nullable: false),
                    year_beginning_field_number = table.Column<long>(type: "bigint", nullable: false),
                    period_end_date00 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date01 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date02 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date03 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date04 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date05 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date06 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date07 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date08 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date09 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date10 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date11 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date12 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date13 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date14 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date15 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date16 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date17 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date18 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date19 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date20 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date21 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date22 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date23 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date24 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date25 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date26 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date27 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date28 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date29 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date30 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    period_end_date31 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    backup_device = table.Column<string>(type: "text", nullable: true),
                    customer_prepayment_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    auto_backup_user_number = table.Column<long>(type: "bigint", nullable: false),
                    vendor_prepayment_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    number_of_ar_invoices = table.Column<long>(type: "bigint", nullable: false),
                    vendor_shipping_ticket_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    field137 = table.Column<long>(type: "bigint", nullable: false),
                    field138 = table.Column<long>(type: "bigint", nullable: false),
                    show_stock_icons_on_work_order = table.Column<string>(type: "text", nullable: true),
                    base_modem_number = table.Column<string>(type: "text", nullable: true),
                    vendor_person_id_format = table.Column<string>(type: "text", nullable: true),
                    vendor_company_id_format = table.Column<string>(type: "text", nullable: true),
                    customer_person_id_format = table.Column<string>(type: "text", nullable: true),
                    customer_company_id_format = table.Column<string>(type: "text", nullable: true),
                    name_person_id_format = table.Column<string>(type: "text", nullable: true),
                    name_company_id_format = table.Column<string>(type: "text", nullable: true),
                    employee_id_format = table.Column<string>(type: "text", nullable: true),
                    envelope_printer = table.Column<string>(type: "text", nullable: true),
                    support_phone = table.Column<string>(type: "text", nullable: true),
                    support_phone2 = table.Column<string>(type: "text", nullable: true),
                    support_phone3 = table.Column<string>(type: "text", nullable: true),
                    omit_po_heading = table.Column<string>(type: "text", nullable: true),
                    transactions_available = table.Column<long>(type: "bigint", nullable: false),
                    allocated_transactions = table.Column<long>(type: "bigint", nullable: false),
                    transactions = table.Column<long>(type: "bigint", nullable: false),
                    end_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    gl_lock_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    tax_on_order = table.Column<string>(type: "text", nullable: true),
                    custom = table.Column<string>(type: "text", nullable: true),
                    credit_card_transit_gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    allow_negative_discounts = table.Column<string>(type: "text", nullable: true),
                    auto_add_items_to_invoice = table.Column<string>(type: "text", nullable: true),
                    printer = table.Column<string>(type: "text", nullable: true),
                    fax_port = table.Column<string>(type: "text", nullable: true),
                    logo_file_name = table.Column<string>(type: "text", nullable: true),
                    logo_macro_number = table.Column<string>(type: "text", nullable: true),
                    fax_printer_name = table.Column<string>(type: "text", nullable: true),
                    signature_file_name = table.Column<string>(type: "text", nullable: true),
                    check_format = table.Column<string>(type: "text", nullable: true),
                    show_work_order_list_on_invoice = table.Column<string>(type: "text", nullable: true),
                    show_work_order_list_on_work_order = table.Column<string>(type: "text", nullable: true),
                    list_price_include_freight = table.Column<string>(type: "text", nullable: true),
                    combine_or_split_check_print_jobs = table.Column<string>(type: "text", nullable: true),
                    gift_card_item_id = table.Column<string>(type: "text", nullable: true),
                    field175 = table.Column<string>(type: "text", nullable: true),
                    business_hours = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    website = table.Column<string>(type: "text", nullable: true),
                    field179 = table.Column<string>(type: "text", nullable: true),
                    ap_lock_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    ar_lock_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    stock_adjust_lock_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field183 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field184 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field185 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field186 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field187 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field188 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field189 = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    field190 = table.Column<long>(type: "bigint", nullable: false),
                    field191 = table.Column<long>(type: "bigint", nullable: false),
                    field192 = table.Column<long>(type: "bigint", nullable: false),
                    field193 = table.Column<long>(type: "bigint", nullable: false),
                    field194 = table.Column<long>(type: "bigint", nullable: false),
                    field195 = table.Column<long>(type: "bigint", nullable: false),
                    field196 = table.Column<long>(type: "bigint", nullable: false),
                    field197 = table.Column<long>(type: "bigint", nullable: false),
                    field198 = table.Column<long>(type: "bigint", nullable: false),
                    field199 = table.Column<long>(type: "bigint", nullable: false),
                    field200 = table.Column<decimal>(type: "numeric", nullable: true),
                    field201 = table.Column<decimal>(type: "numeric", nullable: true),
                    field202 = table.Column<decimal>(type: "numeric", nullable: true),
                    field203 = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_system_setup", x => x.id);
                });

            // The text id comes with a nullable date and a nullable balance.
            migrationBuilder.CreateTable(
                name: "system_setup_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    balance = table.Column<decimal>(type: "numeric", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_system_setup_posted", x => x.id);
                });

            // The id is an identity column and employee_id is text without a key. total_hours,
            // benefit_hours, overtime_total_hours and overtime_factor are non-null numerics stored
            // as written; none is derived from time_card_detail.
            migrationBuilder.CreateTable(
                name: "time_card",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    employee_id = table.Column<string>(type: "text", nullable: true),
                    total_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    benefit_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    overtime_total_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    overtime_factor = table.Column<decimal>(type: "numeric", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_time_card", x => x.id);
                });

            // The lines use a caller-written bigint id. hours, rate, burden, overtime_hours,
            // labor_amount and the two machine columns are non-null numerics. time_in and time_out
            // are text, not timestamps, so comparing them needs parsing.
            migrationBuilder.CreateTable(
                name: "time_card_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    hours = table.Column<decimal>(type: "numeric", nullable: false),
                    rate = table.Column<decimal>(type: "numeric", nullable: false),
                    burden = table.Column<decimal>(type: "numeric", nullable: false),
                    overtime_hours = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    labor_category = table.Column<string>(type: "text", nullable: true),
                    labor_type = table.Column<string>(type: "text", nullable: true),
                    work_class = table.Column<string>(type: "text", nullable: true),
                    fixed_auto_ot = table.Column<string>(type: "text", nullable: true),
                    time_in = table.Column<string>(type: "text", nullable: true),
                    time_out = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    machine_rate = table.Column<decimal>(type: "numeric", nullable: false),
                    machine_amount = table.Column<decimal>(type: "numeric", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) rejects a repeated line under one id.
                    table.PrimaryKey("pk_time_card_detail", x => new { x.id, x.line_num });
                });

            // group is a reserved word in SQL. EF Core quotes it in the DDL it emits, so the
            // column is created as group and has to be quoted in handwritten SQL. table_name and
            // transaction_id are text with no key, and added and updated must be supplied.
            migrationBuilder.CreateTable(
                name: "transaction_notes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    group = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true),
                    notes_formatted = table.Column<string>(type: "text", nullable: true),
                    table_name = table.Column<string>(type: "text", nullable: true),
                    transaction_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_transaction_notes", x => x.id);
                });

            // Nearly every column is nullable text, including the access, report_screen and
            // override_password_level columns. switch_to_company and auto_log_off_minutes are
            // non-null bigints.
            migrationBuilder.CreateTable(
                name: "user_credential",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    screen_access = table.Column<string>(type: "text", nullable: true),
                    screen_save = table.Column<string>(type: "text", nullable: true),
                    screen_delete = table.Column<string>(type: "text", nullable: true),
                    extended_screen_access = table.Column<string>(type: "text", nullable: true),
                    extended_screen_write = table.Column<string>(type: "text", nullable: true),
                    extended_screen_delete = table.Column<string>(type: "text", nullable: true),
                    printers = table.Column<string>(type: "text", nullable: true),
                    report_screen1 = table.Column<string>(type: "text", nullable: true),
                    report_screen2 = table.Column<string>(type: "text", nullable: true),
                    report_screen3 = table.Column<string>(type: "text", nullable: true),
                    report_screen4 = table.Column<string>(type: "text", nullable: true),
                    report_screen5 = table.Column<string>(type: "text", nullable: true),
                    report_screen6 = table.Column<string>(type: "text", nullable: true),
                    report_screen7 = table.Column<string>(type: "text", nullable: true),
                    report_screen8 = table.Column<string>(type: "text", nullable: true),
                    report_screen9 = table.Column<string>(type: "text", nullable: true),
                    allowed_company_numbers = table.Column<string>(type: "text", nullable: true),
                    screen_display_default = table.Column<string>(type: "text", nullable: true),
                    access_level0 = table.Column<string>(type: "text", nullable: true),
                    access_level1 = table.Column<string>(type: "text", nullable: true),
                    access_level2 = table.Column<string>(type: "text", nullable: true),
                    access_level3 = table.Column<string>(type: "text", nullable: true),
                    data_file_name = table.Column<string>(type: "text", nullable: true),
                    switch_to_company = table.Column<long>(type: "bigint", nullable: false),
                    salesman_code = table.Column<string>(type: "text", nullable: true),
                    disable_c_override = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    check_ledger_access = table.Column<string>(type: "text", nullable: true),
                    restrict_bills = table.Column<string>(type: "text", nullable: true),
                    auto_log_off_minutes = table.Column<long>(type: "bigint", nullable: false),
                    default_screenskin = table.Column<string>(type: "text", nullable: true),
                    password = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    override_password_level0 = table.Column<string>(type: "text", nullable: true),
                    override_password_level1 = table.Column<string>(type: "text", nullable: true),
                    override_password_level2 = table.Column<string>(type: "text", nullable: true),
                    override_password_level3 = table.Column<string>(type: "text", nullable: true),
                    override_password_level4 = table.Column<string>(type: "text", nullable: true),
                    override_password_level5 = table.Column<string>(type: "text", nullable: true),
                    override_password_level6 = table.Column<string>(type: "text", nullable: true),
                    override_password_level7 = table.Column<string>(type: "text", nullable: true),
                    override_password_level8 = table.Column<string>(type: "text", nullable: true),
                    override_password_level9 = table.Column<string>(type: "text", nullable: true),
                    override_password_level_a = table.Column<string>(type: "text", nullable: true),
                    override_password_level_b = table.Column<string>(type: "text", nullable: true),
                    override_password_level_c = table.Column<string>(type: "text", nullable: true),
                    override_password_level_d = table.Column<string>(type: "text", nullable: true),
                    override_password_level_e = table.Column<string>(type: "text", nullable: true),
                    override_password_level_f = table.Column<string>(type: "text", nullable: true),
                    override_password_level_g = table.Column<string>(type: "text", nullable: true),
                    override_password_level_h = table.Column<string>(type: "text", nullable: true),
                    override_password_level_i = table.Column<string>(type: "text", nullable: true),
                    override_password_level_j = table.Column<string>(type: "text", nullable: true),
                    override_password_level_k = table.Column<string>(type: "text", nullable: true),
                    override_password_level_l = table.Column<string>(type: "text", nullable: true),
                    override_password_level_m = table.Column<string>(type: "text", nullable: true),
                    override_password_level_n = table.Column<string>(type: "text", nullable: true),
                    override_password_level_o = table.Column<string>(type: "text", nullable: true),
                    override_password_level_p = table.Column<string>(type: "text", nullable: true),
                    override_password_level_q = table.Column<string>(type: "text", nullable: true),
                    override_password_level_r = table.Column<string>(type: "text", nullable: true),
                    override_password_level_s = table.Column<string>(type: "text", nullable: true),
                    override_password_level_t = table.Column<string>(type: "text", nullable: true),
                    override_password_level_u = table.Column<string>(type: "text", nullable: true),
                    override_password_level_v = table.Column<string>(type: "text", nullable: true),
                    override_password_level_w = table.Column<string>(type: "text", nullable: true),
                    override_password_level_x = table.Column<string>(type: "text", nullable: true),
                    override_password_level_y = table.Column<string>(type: "text", nullable: true),
                    override_password_level_z = table.Column<string>(type: "text", nullable: true),
                    user_number = table.Column<string>(type: "text", nullable: true),
                    web_access = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_user_credential", x => x.id);
                });

            // Unlike most tables here, every column is non-null, text included, so an insert must
            // give each one a value: a text column accepts any string but not null. terms is
            // non-null jsonb, so an absent value must still be valid JSON. The JSON literal null
            // is accepted because it is a jsonb value, not SQL NULL. zip_code_id is indexed below
            // without a key.
            migrationBuilder.CreateTable(
                name: "vendor",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: false),
                    attention = table.Column<string>(type: "text", nullable: false),
                    street_address = table.Column<string>(type: "text", nullable: false),
                    zip_code_id = table.Column<string>(type: "text", nullable: false),
                    zip_ext = table.Column<string>(type: "text", nullable: false),
                    email = table.Column<string>(type: "text", nullable: false),
                    phone = table.Column<string>(type: "text", nullable: false),
                    print_code = table.Column<string>(type: "text", nullable: false),
                    credit_limit = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_accounts = table.Column<string>(type: "text", nullable: false),
                    fed_id = table.Column<string>(type: "text", nullable: false),
                    fica_id = table.Column<string>(type: "text", nullable: false),
                    salesperson = table.Column<string>(type: "text", nullable: false),
                    salesperson_phone = table.Column<string>(type: "text", nullable: false),
                    purchaser_account = table.Column<string>(type: "text", nullable: false),
                    orig_net_days = table.Column<long>(type: "bigint", nullable: false),
                    discount_days = table.Column<string>(type: "text", nullable: false),
                    discount_percent = table.Column<string>(type: "text", nullable: false),
                    po_special_instructions1 = table.Column<string>(type: "text", nullable: false),
                    po_special_instructions2 = table.Column<string>(type: "text", nullable: false),
                    po_addresses = table.Column<string>(type: "text", nullable: false),
                    auto_pay = table.Column<string>(type: "text", nullable: false),
                    subcontract = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "jsonb", nullable: false),
                    taxable = table.Column<string>(type: "text", nullable: false),
                    new_net_days = table.Column<string>(type: "text", nullable: false),
                    delete_po = table.Column<string>(type: "text", nullable: false),
                    incorporated = table.Column<string>(type: "text", nullable: false),
                    fax = table.Column<string>(type: "text", nullable: false),
                    price_po = table.Column<string>(type: "text", nullable: false),
                    salesperson_fax = table.Column<string>(type: "text", nullable: false),
                    remark = table.Column<string>(type: "text", nullable: false),
                    remit_to_name_id = table.Column<string>(type: "text", nullable: false),
                    fob = table.Column<string>(type: "text", nullable: false),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: false),
                    old_id = table.Column<string>(type: "text", nullable: false),
                    order_from_vendor_id = table.Column<string>(type: "text", nullable: false),
                    list_for_prepayment = table.Column<string>(type: "text", nullable: false),
                    spare1 = table.Column<string>(type: "text", nullable: false),
                    spare2 = table.Column<string>(type: "text", nullable: false),
                    spare3 = table.Column<string>(type: "text", nullable: false),
                    spare4 = table.Column<string>(type: "text", nullable: false),
                    spare5 = table.Column<string>(type: "text", nullable: false),
                    spare6 = table.Column<string>(type: "text", nullable: false),
                    spare7 = table.Column<string>(type: "text", nullable: false),
                    secondary_address = table.Column<string>(type: "text", nullable: false),
                    spare9 = table.Column<string>(type: "text", nullable: false),
                    spare10 = table.Column<string>(type: "text", nullable: false),
                    spare11 = table.Column<string>(type: "text", nullable: false),
                    quick_books_name_key = table.Column<string>(type: "text", nullable: false),
                    salutation = table.Column<string>(type: "text", nullable: false),
                    last = table.Column<string>(type: "text", nullable: false),
                    first = table.Column<string>(type: "text", nullable: false),
                    middle = table.Column<string>(type: "text", nullable: false),
                    township = table.Column<string>(type: "text", nullable: false),
                    county = table.Column<string>(type: "text", nullable: false),
                    spare12 = table.Column<string>(type: "text", nullable: false),
                    spare13 = table.Column<string>(type: "text", nullable: false),
                    spare14 = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_vendor", x => x.id);
                });

            // All amount and field16 to field21 columns are non-null numerics, and the *_ptrs and
            // special_use_ptr columns are nullable text.
            migrationBuilder.CreateTable(
                name: "vendor_posted",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    mtd_bought = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month_bought = table.Column<decimal>(type: "numeric", nullable: false),
                    ytd_bought = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_paid = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month_paid = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_paid = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_discounts_taken = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month_discounts_taken = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_discounts_taken = table.Column<decimal>(type: "numeric", nullable: false),
                    mt_don_purchaseorder = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_monthon_purchasedorder = table.Column<decimal>(type: "numeric", nullable: false),
                    yt_don_purchaseorder = table.Column<decimal>(type: "numeric", nullable: false),
                    mtd_shipping_tickets_not_invoiced = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_month_shipping_tickets_not_invoiced = table.Column<decimal>(type: "numeric", nullable: false),
                    prior_ytd_shipping_tickets_not_invoiced = table.Column<decimal>(type: "numeric", nullable: false),
                    field16 = table.Column<decimal>(type: "numeric", nullable: false),
                    field17 = table.Column<decimal>(type: "numeric", nullable: false),
                    field18 = table.Column<decimal>(type: "numeric", nullable: false),
                    field19 = table.Column<decimal>(type: "numeric", nullable: false),
                    field20 = table.Column<decimal>(type: "numeric", nullable: false),
                    field21 = table.Column<decimal>(type: "numeric", nullable: false),
                    current_amount_owed = table.Column<decimal>(type: "numeric", nullable: false),
                    beginningof_year_balance = table.Column<decimal>(type: "numeric", nullable: false),
                    po_ptrs = table.Column<string>(type: "text", nullable: true),
                    shipping_ticket_ptrs = table.Column<string>(type: "text", nullable: true),
                    open_invoice_ptrs = table.Column<string>(type: "text", nullable: true),
                    paid_invoice_ptrs = table.Column<string>(type: "text", nullable: true),
                    computer_entries_ptrs = table.Column<string>(type: "text", nullable: true),
                    adjustment_entry_ptrs = table.Column<string>(type: "text", nullable: true),
                    check_book1ptrs = table.Column<string>(type: "text", nullable: true),
                    check_book2ptrs = table.Column<string>(type: "text", nullable: true),
                    check_book3ptrs = table.Column<string>(type: "text", nullable: true),
                    check_book4ptrs = table.Column<string>(type: "text", nullable: true),
                    check_book5ptrs = table.Column<string>(type: "text", nullable: true),
                    special_use_ptr0 = table.Column<string>(type: "text", nullable: true),
                    telephone_log_ptr = table.Column<string>(type: "text", nullable: true),
                    special_use_ptr1 = table.Column<string>(type: "text", nullable: true),
                    special_use_ptr2 = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_vendor_posted", x => x.id);
                });

            // The columns are the same as invoice's, with forms last. The identity id has its own
            // sequence, so a work order and an invoice created separately get unrelated ids.
            // customer_id and ship_to_name_id get foreign keys to customer and name below, and
            // customer_type_id gets an index but no key.
            migrationBuilder.CreateTable(
                name: "work_order",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    slip_number = table.Column<string>(type: "text", nullable: true),
                    salesperson_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    ship_via = table.Column<string>(type: "text", nullable: true),
                    customer_po_number = table.Column<string>(type: "text", nullable: true),
                    orig_order_id = table.Column<long>(type: "bigint", nullable: false),
                    order_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    terms = table.Column<string>(type: "text", nullable: true),
                    total_invoice = table.Column<decimal>(type: "numeric", nullable: false),
                    total_cost = table.Column<decimal>(type: "numeric", nullable: false),
                    back_order_amount_held = table.Column<decimal>(type: "numeric", nullable: false),
                    due_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_amount = table.Column<decimal>(type: "numeric", nullable: false),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    remark = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    date_back_ordered = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    job_id = table.Column<string>(type: "text", nullable: true),
                    allow_late_charge = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    invoice_type = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    free_freight = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    @operator = table.Column<string>(name: "operator", type: "text", nullable: true),
                    forms = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_work_order", x => x.id);
                });

            // The table mirrors invoice_detail: a caller-written (id, line_num) key, three jsonb
            // columns, and a nullable work_order_id that is indexed below without a key.
            migrationBuilder.CreateTable(
                name: "work_order_detail",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false),
                    line_num = table.Column<long>(type: "bigint", nullable: false),
                    item_id = table.Column<string>(type: "text", nullable: true),
                    sell_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    ordered_quantity = table.Column<decimal>(type: "numeric", nullable: false),
                    unit = table.Column<string>(type: "text", nullable: true),
                    list_price = table.Column<decimal>(type: "numeric", nullable: false),
                    sell_price = table.Column<decimal>(type: "numeric", nullable: false),
                    amount = table.Column<decimal>(type: "numeric", nullable: false),
                    cost = table.Column<decimal>(type: "numeric", nullable: false),
                    gl_account_id = table.Column<long>(type: "bigint", nullable: false),
                    taxable_and_weight = table.Column<string>(type: "jsonb", nullable: true),
                    quote_pricing = table.Column<string>(type: "jsonb", nullable: true),
                    job_class_id_and_serial_numbers = table.Column<string>(type: "jsonb", nullable: true),
                    work_order_id = table.Column<long>(type: "bigint", nullable: true)
                },
                constraints: table =>
                {
                    // The composite key (id, line_num) allows each line once per id.
                    table.PrimaryKey("pk_work_order_detail", x => new { x.id, x.line_num });
                });

            // The table mirrors invoice_posted, with an identity id on its own sequence.
            migrationBuilder.CreateTable(
                name: "work_order_posted",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    discount_earned = table.Column<string>(type: "text", nullable: true),
                    payment_amt = table.Column<decimal>(type: "numeric", nullable: false),
                    deposit_ptr = table.Column<string>(type: "text", nullable: true),
                    billed_material_ptr = table.Column<string>(type: "text", nullable: true),
                    billed_ap_ptr = table.Column<string>(type: "text", nullable: true),
                    shipping_ptr = table.Column<string>(type: "text", nullable: true),
                    discount_applied = table.Column<decimal>(type: "numeric", nullable: false),
                    invoice_ptr = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the generated id.
                    table.PrimaryKey("pk_work_order_posted", x => x.id);
                });

            // city, state, country, county, group_end, spare7 and tax_status are nullable text.
            // Several tables hold zip_code_id text with no key to this table, so a zip row can be
            // deleted while other rows still name it.
            migrationBuilder.CreateTable(
                name: "zip_code",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    city = table.Column<string>(type: "text", nullable: true),
                    state = table.Column<string>(type: "text", nullable: true),
                    country = table.Column<string>(type: "text", nullable: true),
                    geographical_area = table.Column<string>(type: "text", nullable: true),
                    group_end = table.Column<string>(type: "text", nullable: true),
                    county = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id.
                    table.PrimaryKey("pk_zip_code", x => x.id);
                });

            // delivery_date, deliver_by and pickup_date are non-null timestamps, so a rental needs
            // all three at insert. number is a non-null bigint, not an identity, so the caller
            // assigns it and nothing makes it unique. customer_id and shipping_customer_id get
            // foreign keys to customer and name below.
            migrationBuilder.CreateTable(
                name: "rentals",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    delivery_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    deliver_by = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    number = table.Column<long>(type: "bigint", nullable: false),
                    pickup_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    shipping_customer_id = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. rental_details.rental_id refers to it through a
                    // Restrict key.
                    table.PrimaryKey("pk_rentals", x => x.id);
                });

            // number is a non-null bigint set by the caller, with no unique constraint. status_id
            // is text and unchecked. customer_id and tool_id get foreign keys to customer and
            // tools below.
            migrationBuilder.CreateTable(
                name: "repair_orders",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    number = table.Column<long>(type: "bigint", nullable: false),
                    status_id = table.Column<string>(type: "text", nullable: true),
                    tool_id = table.Column<string>(type: "text", nullable: true),
                    complaint = table.Column<string>(type: "text", nullable: true),
                    instructions = table.Column<string>(type: "text", nullable: true),
                    repair_notes = table.Column<string>(type: "text", nullable: true),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. repair_order_details.repair_order_id refers to
                    // it.
                    table.PrimaryKey("pk_repair_orders", x => x.id);
                });

            // gps_latitude and gps_longitude are non-null unbounded numerics, not a geometry type,
            // so an unknown location must still be stored as a number. father_name_id,
            // mother_name_id and the bill_to*customer_id columns are text with no keys. The date
            // columns are nullable.
            migrationBuilder.CreateTable(
                name: "name",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    full_name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    title = table.Column<string>(type: "text", nullable: true),
                    greeting_name = table.Column<string>(type: "text", nullable: true),
                    first_inquiry_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    review_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    last_inquiry_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    comment = table.Column<string>(type: "text", nullable: true),
                    multi_code_y = table.Column<string>(type: "text", nullable: true),
                    multi_code_z = table.Column<string>(type: "text", nullable: true),
                    bill_to0customer_id = table.Column<string>(type: "text", nullable: true),
                    bill_to1customer_id = table.Column<string>(type: "text", nullable: true),
                    birth_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    death_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    father_name_id = table.Column<string>(type: "text", nullable: true),
                    mother_name_id = table.Column<string>(type: "text", nullable: true),
                    sex = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    old_id = table.Column<string>(type: "text", nullable: true),
                    spare0 = table.Column<string>(type: "text", nullable: true),
                    spare1 = table.Column<string>(type: "text", nullable: true),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    fed_id = table.Column<string>(type: "text", nullable: true),
                    subscription_code = table.Column<string>(type: "text", nullable: true),
                    start_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    expire_date = table.Column<DateTime>(type: "timestamp without time zone", nullable: true),
                    bill_code = table.Column<string>(type: "text", nullable: true),
                    message_imprint_number = table.Column<string>(type: "text", nullable: true),
                    ship_residential_commercial = table.Column<string>(type: "text", nullable: true),
                    gps_latitude = table.Column<decimal>(type: "numeric", nullable: false),
                    gps_longitude = table.Column<decimal>(type: "numeric", nullable: false),
                    spare2 = table.Column<string>(type: "text", nullable: true),
                    spare3 = table.Column<string>(type: "text", nullable: true),
                    spare4 = table.Column<string>(type: "text", nullable: true),
                    spare5 = table.Column<string>(type: "text", nullable: true),
                    spare6 = table.Column<string>(type: "text", nullable: true),
                    spare7 = table.Column<string>(type: "text", nullable: true),
                    spare8 = table.Column<string>(type: "text", nullable: true),
                    spare9 = table.Column<string>(type: "text", nullable: true),
                    secondary_address = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. invoice, work_order and rentals refer to it
                    // through foreign keys added below.
                    table.PrimaryKey("pk_name", x => x.id);
                });

            // purchased is a non-null timestamp, so a row needs a purchase value even when it is
            // unknown. customer_id gets a foreign key to customer below, and added and updated
            // must be supplied.
            migrationBuilder.CreateTable(
                name: "tools",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    customer_id = table.Column<string>(type: "text", nullable: true),
                    customer_tool_id = table.Column<string>(type: "text", nullable: true),
                    manufacturer = table.Column<string>(type: "text", nullable: true),
                    model = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    serial_number = table.Column<string>(type: "text", nullable: true),
                    date_code = table.Column<string>(type: "text", nullable: true),
                    purchased = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    added = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false),
                    row_version = table.Column<byte[]>(type: "bytea", rowVersion: true, nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    notes = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The key is on the text id. repair_orders.tool_id refers to it.
                    table.PrimaryKey("pk_tools", x => x.id);
                });

            // updated is non-null with DEFAULT now(). An INSERT that omits it stores the time its
            // transaction began, converted to a timestamp without time zone using the session's
            // TimeZone setting, so all rows inserted in one transaction get the same value. An
            // UPDATE leaves the column unchanged unless the statement sets it. The other columns
            // are nullable text.
            migrationBuilder.CreateTable(
                name: "customer",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    attention = table.Column<string>(type: "text", nullable: true),
                    street_address = table.Column<string>(type: "text", nullable: true),
                    zip_code_id = table.Column<string>(type: "text", nullable: true),
                    zip_ext = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    office_phone = table.Column<string>(type: "text", nullable: true),
                    home_phone = table.Column<string>(type: "text", nullable: true),
                    fax = table.Column<string>(type: "text", nullable: true),
                    print_code = table.Column<string>(type: "text", nullable: true),
                    message1 = table.Column<string>(type: "text", nullable: true),
                    message2 = table.Column<string>(type: "text", nullable: true),
                    message3 = table.Column<string>(type: "text", nullable: true),
                    alert = table.Column<string>(type: "text", nullable: true),
                    contact_person = table.Column<string>(type: "text", nullable: true),
                    secondary_address = table.Column<string>(type: "text", nullable: true),
                    ship_address2 = table.Column<string>(type: "text", nullable: true),
                    ship_address3 = table.Column<string>(type: "text", nullable: true),
                    ship_address4 = table.Column<string>(type: "text", nullable: true),
                    mail_invoice = table.Column<string>(type: "text", nullable: true),
                    tax_status = table.Column<string>(type: "text", nullable: true),
                    field51 = table.Column<string>(type: "text", nullable: true),
                    field52 = table.Column<string>(type: "text", nullable: true),
                    customer_type_id = table.Column<string>(type: "text", nullable: true),
                    ship_to_name_id = table.Column<string>(type: "text", nullable: true),
                    updated = table.Column<DateTime>(type: "timestamp without time zone", nullable: false, defaultValueSql: "now()")
                },
                constraints: table =>
                {
                    // The key is on the text id. bill, invoice, work_order, rentals, repair_orders
                    // and tools refer to it through foreign keys added below.
                    table.PrimaryKey("pk_customer", x => x.id);
                });

            // This is a non-unique B-tree index on bill.purchase_order_id. No foreign key backs
            // the column, so the index only speeds lookups. B-tree indexes in PostgreSQL also
            // store nulls.
            migrationBuilder.CreateIndex(
                name: "ix_bill_purchase_order_id",
                table: "bill",
                column: "purchase_order_id");

            // This index is on the column that fk_bill_customer_ship_to_id checks. PostgreSQL
            // indexes the referenced key but not the referencing column, so this index lets a
            // customer delete find referencing bill rows without a full scan.
            migrationBuilder.CreateIndex(
                name: "ix_bill_ship_to_id",
                table: "bill",
                column: "ship_to_id");

            // This index serves lookups of employees by zip_code_id. It enforces nothing, and no
            // foreign key ties the column to zip_code.
            migrationBuilder.CreateIndex(
                name: "ix_employee_zip_code_id",
                table: "employee",
                column: "zip_code_id");

            // job_id has no foreign key, so this index exists only to speed queries that filter or
            // join invoice on job_id.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_job_id",
                table: "invoice",
                column: "job_id");

            // The composite key index leads with id and cannot serve a filter on invoice_id alone,
            // so this separate index covers that nullable column.
            migrationBuilder.CreateIndex(
                name: "ix_invoice_detail_invoice_id",
                table: "invoice_detail",
                column: "invoice_id");

            // This index serves the Restrict check when a rentals row is deleted and lookups of a
            // rental's detail rows by rental_id.
            migrationBuilder.CreateIndex(
                name: "ix_rental_details_rental_id",
                table: "rental_details",
                column: "rental_id");

            // This index speeds the key check on repair_orders deletes and the loading of details
            // by repair_order_id.
            migrationBuilder.CreateIndex(
                name: "ix_repair_order_details_repair_order_id",
                table: "repair_order_details",
                column: "repair_order_id");

            // report_id is the second column of the (category_id, report_id) key and cannot use
            // that index on its own, so this index covers lookups by report_id and the cascade
            // when a reports row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_report_category_links_report_id",
                table: "report_category_links",
                column: "report_id");

            // This index serves lookups of vendors by zip_code_id; no key backs it.
            migrationBuilder.CreateIndex(
                name: "ix_vendor_zip_code_id",
                table: "vendor",
                column: "zip_code_id");

            // customer_type_id gets an index for lookups, with no foreign key behind it.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_customer_type_id",
                table: "work_order",
                column: "customer_type_id");

            // Lookups of lines by work_order_id use this index, since the composite key leads with
            // id.
            migrationBuilder.CreateIndex(
                name: "ix_work_order_detail_work_order_id",
                table: "work_order_detail",
                column: "work_order_id");

            // This index backs the check and lookups for fk_rentals_customer_customer_id.
            migrationBuilder.CreateIndex(
                name: "ix_rentals_customer_id",
                table: "rentals",
                column: "customer_id");

            // This index backs fk_rentals_name_shipping_customer_id, which points at name.
            migrationBuilder.CreateIndex(
                name: "ix_rentals_shipping_customer_id",
                table: "rentals",
                column: "shipping_customer_id");

            // This index backs the customer key on repair_orders.
            migrationBuilder.CreateIndex(
                name: "ix_repair_orders_customer_id",
                table: "repair_orders",
                column: "customer_id");

            // This index backs the tools key on repair_orders, so a tools delete can find
            // referencing repair orders quickly.
            migrationBuilder.CreateIndex(
                name: "ix_repair_orders_tool_id",
                table: "repair_orders",
                column: "tool_id");

            // This index backs the customer key on tools.
            migrationBuilder.CreateIndex(
                name: "ix_tools_customer_id",
                table: "tools",
                column: "customer_id");

            // This index serves lookups of customers by zip_code_id. No foreign key ties the
            // column to zip_code.
            migrationBuilder.CreateIndex(
                name: "ix_customer_zip_code_id",
                table: "customer",
                column: "zip_code_id");

            // Keys point only at the base tables that Down drops last (rentals, repair_orders, name, tools,
            // customer), so that Down can drop the others in its order; the other links of the model stay
            // without a key in the database.
            migrationBuilder.AddForeignKey(
                name: "fk_bill_customer_ship_to_id",
                table: "bill",
                column: "ship_to_id",
                principalTable: "customer",
                principalColumn: "id");

            // This key checks invoice.customer_id against customer.id. No onDelete is given, so
            // the action is NO ACTION: deleting a customer that an invoice still names fails when
            // the statement ends. A null customer_id is not checked.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_customer_customer_id",
                table: "invoice",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

            // This key checks invoice.ship_to_name_id against name.id with NO ACTION, so a name
            // row used by an invoice cannot be deleted until that invoice changes or goes.
            migrationBuilder.AddForeignKey(
                name: "fk_invoice_name_ship_to_name_id",
                table: "invoice",
                column: "ship_to_name_id",
                principalTable: "name",
                principalColumn: "id");

            // This key checks rental_details.rental_id against rentals.id with RESTRICT, so
            // deleting a rental that still has detail rows fails at once rather than at the end of
            // the statement, as NO ACTION would. The details have to be removed or moved before
            // their rental.
            migrationBuilder.AddForeignKey(
                name: "fk_rental_details_rentals_rental_id",
                table: "rental_details",
                column: "rental_id",
                principalTable: "rentals",
                principalColumn: "id",
                onDelete: ReferentialAction.Restrict);

            // This key checks repair_order_details.repair_order_id against repair_orders.id with
            // NO ACTION; the details must go before their repair order can be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_repair_order_details_repair_orders_repair_order_id",
                table: "repair_order_details",
                column: "repair_order_id",
                principalTable: "repair_orders",
                principalColumn: "id");

            // With CASCADE, deleting a report_categories row deletes its link rows in the same
            // statement and leaves the reports themselves untouched.
            migrationBuilder.AddForeignKey(
                name: "fk_report_category_links_report_categories_category_id",
                table: "report_category_links",
                column: "category_id",
                principalTable: "report_categories",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With CASCADE from reports, deleting a report removes its links. Together with the
            // previous key, a link row disappears when either side is deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_report_category_links_reports_report_id",
                table: "report_category_links",
                column: "report_id",
                principalTable: "reports",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // This key checks work_order.customer_id against customer.id with NO ACTION; null
            // passes.
            migrationBuilder.AddForeignKey(
                name: "fk_work_order_customer_customer_id",
                table: "work_order",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

            // This key checks work_order.ship_to_name_id against name.id, with the same NO ACTION
            // rule as invoice.
            migrationBuilder.AddForeignKey(
                name: "fk_work_order_name_ship_to_name_id",
                table: "work_order",
                column: "ship_to_name_id",
                principalTable: "name",
                principalColumn: "id");

            // This key checks rentals.customer_id against customer.id; a customer with rentals
            // cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_rentals_customer_customer_id",
                table: "rentals",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

            // The column is checked against name.id, so its value has to be a key of name, and
            // deleting that name row fails while a rental points at it.
            migrationBuilder.AddForeignKey(
                name: "fk_rentals_name_shipping_customer_id",
                table: "rentals",
                column: "shipping_customer_id",
                principalTable: "name",
                principalColumn: "id");

            // This key checks repair_orders.customer_id against customer.id with NO ACTION.
            migrationBuilder.AddForeignKey(
                name: "fk_repair_orders_customer_customer_id",
                table: "repair_orders",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

            // This key checks repair_orders.tool_id against tools.id, so deleting a tool that a
            // repair order still uses fails.
            migrationBuilder.AddForeignKey(
                name: "fk_repair_orders_tools_tool_id",
                table: "repair_orders",
                column: "tool_id",
                principalTable: "tools",
                principalColumn: "id");

            // This key checks tools.customer_id against customer.id. It is one reason Down drops
            // tools before customer.
            migrationBuilder.AddForeignKey(
                name: "fk_tools_customer_customer_id",
                table: "tools",
                column: "customer_id",
                principalTable: "customer",
                principalColumn: "id");

        }

        /// <summary>
        /// Reverses Up by dropping the tables one at a time. DROP TABLE also removes the table's
        /// indexes, its primary key, its own outgoing foreign keys and the sequence of any identity
        /// column. PostgreSQL rejects dropping a table that another table's foreign key still
        /// references, so each referenced table comes after its dependents. The calls carry no IF
        /// EXISTS, so a missing table stops the rollback with an error; since PostgreSQL DDL is
        /// transactional and EF Core runs a migration in a transaction, such a failure undoes the
        /// drops already done. All rows are discarded.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No foreign key references this table, so it can go first; its data is lost with it.
            migrationBuilder.DropTable(
                name: "accounts_payable_check");

            // assembly and assembly_detail have no keys between them, so their relative order does
            // not matter.
            migrationBuilder.DropTable(
                name: "assembly");

            migrationBuilder.DropTable(
                name: "assembly_detail");

            migrationBuilder.DropTable(
                name: "bank_reconciliation");

            migrationBuilder.DropTable(
                name: "bank_reconciliation_posted");

            // Dropping bill also drops ix_bill_purchase_order_id, ix_bill_ship_to_id,
            // fk_bill_customer_ship_to_id and the identity sequence of id, which clears bill's
            // reference to customer before customer is dropped.
            migrationBuilder.DropTable(
                name: "bill");

            // bill_detail has no key to bill, so its position relative to bill is free.
            migrationBuilder.DropTable(
                name: "bill_detail");

            migrationBuilder.DropTable(
                name: "bill_modified");

            migrationBuilder.DropTable(
                name: "bill_posted");

            // caller_id_cross_reference has no keys in either direction, so its place among the
            // drops is free.
            migrationBuilder.DropTable(
                name: "caller_id_cross_reference");

            migrationBuilder.DropTable(
                name: "credit_card_transaction");

            migrationBuilder.DropTable(
                name: "customer_posted");

            // customer_type is not referenced by any key; work_order.customer_type_id only has an
            // index, which is dropped with work_order.
            migrationBuilder.DropTable(
                name: "customer_type");

            migrationBuilder.DropTable(
                name: "department");

            migrationBuilder.DropTable(
                name: "deposit");

            migrationBuilder.DropTable(
                name: "deposit_detail");

            // Dropping employee also drops ix_employee_zip_code_id; zip_code has no key pointing
            // to it, so the order against zip_code does not matter.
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

            // Dropping gl_account also drops its identity sequence and the column defaults on the
            // budget columns. No key references it.
            migrationBuilder.DropTable(
                name: "gl_account");

            migrationBuilder.DropTable(
                name: "gl_account_posted");

            migrationBuilder.DropTable(
                name: "holiday");

            // Dropping invoice removes fk_invoice_customer_customer_id and
            // fk_invoice_name_ship_to_name_id along with ix_invoice_job_id, so this drop must come
            // before name and customer.
            migrationBuilder.DropTable(
                name: "invoice");

            // Dropping invoice_detail removes ix_invoice_detail_invoice_id with it.
            migrationBuilder.DropTable(
                name: "invoice_detail");

            migrationBuilder.DropTable(
                name: "invoice_posted");

            // invoices_loaded has no keys, so dropping it depends on nothing else.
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

            // The ledger tables are unrelated by keys, so their drops can run in any order; each
            // drop removes its own identity sequence where one exists.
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

            // ledger_detail uses a composite key and no sequence, so dropping it removes only the
            // table and its key index.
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

            // Dropping rental_details removes fk_rental_details_rentals_rental_id and its index,
            // which frees rentals to be dropped later.
            migrationBuilder.DropTable(
                name: "rental_details");

            // rental_groups is referenced by no key, so it can go at any point.
            migrationBuilder.DropTable(
                name: "rental_groups");

            // Dropping repair_order_details removes its key to repair_orders, which must happen
            // before repair_orders is dropped.
            migrationBuilder.DropTable(
                name: "repair_order_details");

            migrationBuilder.DropTable(
                name: "repair_order_states");

            // The link table is dropped first of the three report tables, because both of its
            // cascading keys point at report_categories and reports.
            migrationBuilder.DropTable(
                name: "report_category_links");

            // Safe only after report_category_links, whose category key references this table.
            migrationBuilder.DropTable(
                name: "report_categories");

            // Safe only after report_category_links, whose report key references this table.
            migrationBuilder.DropTable(
                name: "reports");

            // configurations has no keys, so its place is free.
            migrationBuilder.DropTable(
                name: "configurations");

            // dashboards has no keys in this migration, so its place is free.
            migrationBuilder.DropTable(
                name: "dashboards");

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

            // Dropping shipping_zone removes its primary key on start_zip with it.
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

            // Dropping vendor also removes ix_vendor_zip_code_id; no key references vendor.
            migrationBuilder.DropTable(
                name: "vendor");

            migrationBuilder.DropTable(
                name: "vendor_posted");

            // Dropping work_order removes its keys to customer and name and
            // ix_work_order_customer_type_id, so it must come before name and customer.
            migrationBuilder.DropTable(
                name: "work_order");

            // Dropping work_order_detail removes ix_work_order_detail_work_order_id.
            migrationBuilder.DropTable(
                name: "work_order_detail");

            migrationBuilder.DropTable(
                name: "work_order_posted");

            // zip_code is referenced only by text values, not by keys, so it can go before
            // customer, employee and vendor are gone.
            migrationBuilder.DropTable(
                name: "zip_code");

            // Dropping rentals removes its keys to customer and name. Its own dependents in
            // rental_details are already gone.
            migrationBuilder.DropTable(
                name: "rentals");

            // repair_orders is dropped after repair_order_details, which referenced it, and before
            // tools and customer, which it references.
            migrationBuilder.DropTable(
                name: "repair_orders");

            // name can only go once invoice, work_order and rentals, which all reference it, have
            // been dropped.
            migrationBuilder.DropTable(
                name: "name");

            // tools must follow repair_orders, which referenced it, and precede customer, which it
            // references.
            migrationBuilder.DropTable(
                name: "tools");

            // customer is dropped last because bill, invoice, work_order, rentals, repair_orders
            // and tools all referenced it, and all of them are gone by now.
            migrationBuilder.DropTable(
                name: "customer");
        }
    }
}
