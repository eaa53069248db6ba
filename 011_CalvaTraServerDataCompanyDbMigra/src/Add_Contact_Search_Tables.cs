/*
 * An Entity Framework Core migration for PostgreSQL that keeps a lowercase, whitespace-collapsed
 * search text for each row of five contact tables: zip_code, customer, vendor, employee and name.
 * Each text is stored in a side table keyed by the same id. Up creates the side tables, then
 * functions that build the text, then trigger functions that write or remove a side row, then
 * triggers on the contact tables, and finally backfills existing rows. Customer, vendor, employee
 * and name texts append the stored zip code text, so zip_code_search_terms has to be filled before
 * them. Down drops everything again in dependency order.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20211005205325_Add_Contact_Search_Tables")]
    public partial class Add_Contact_Search_Tables : Migration
    {
        /// <summary>
        /// The order of the five steps matters. The compile functions take the contact tables' row
        /// types as parameters and read zip_code_search_terms. The trigger functions call the
        /// compile functions, and CREATE TRIGGER needs the trigger function to exist already.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each side table holds one row per source row, with id equal to the source id. The
            // terms column is the only other column.
            migrationBuilder.CreateTable(
                name: "customer_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The constraint name is used by ON CONFLICT ON CONSTRAINT in
                    // customer_search_update, so renaming it here means changing that function
                    // too. The same holds for the other four tables.
                    table.PrimaryKey("pk_customer_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "employee_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_employee_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "name_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_name_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "vendor_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vendor_search_terms", x => x.id);
                });

            migrationBuilder.CreateTable(
                name: "zip_code_search_terms",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    terms = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_zip_code_search_terms", x => x.id);
                });

            // Every COALESCE turns NULL into '' because in PostgreSQL NULL || text yields NULL, so
            // one empty column would otherwise null the whole text. Phone and fax fields appear
            // twice, once as stored and once with parentheses and hyphens removed. For example,
            // "(555) 123-4567" also yields "555 1234567", so digit searches still match. Runs of
            // whitespace, including gaps left by empty columns, collapse to one space before
            // LOWER. The zip lookup is appended outside that step; it is already lowercase from
            // compile_zip_code_search_terms. The lookup reads the zip side table at call time, so
            // editing a zip_code row does not refresh customer, vendor, employee or name texts
            // until those rows are written again. The name parameter is written public.name
            // because plain name would resolve to PostgreSQL's built-in name type.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION compile_zip_code_search_terms(z zip_code) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    z.id || ' ' ||
    COALESCE(z.city, '') || ' ' ||
    COALESCE(z.state, '') || ' ' ||
    COALESCE(z.country, '') || ' ' ||
    COALESCE(z.county, ''), '\s+', ' ', 'g'));
END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION compile_customer_search_terms(c customer) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    c.id || ' ' ||
    COALESCE(c.name, '') || ' ' ||
    COALESCE(c.attention, '') || ' ' ||
    COALESCE(c.street_address, '') || ' ' ||
    COALESCE(c.zip_code_id, '') || ' ' ||
    COALESCE(c.zip_ext, '') || ' ' ||
    COALESCE(c.email, '') || ' ' ||
    COALESCE(c.office_phone, '') || ' ' || regexp_replace(COALESCE(c.office_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.print_code, '') || ' ' ||
    COALESCE(c.message1, '') || ' ' ||
    COALESCE(c.message2, '') || ' ' ||
    COALESCE(c.message3, '') || ' ' ||
    COALESCE(c.alert, '') || ' ' ||
    COALESCE(c.contact_person, '') || ' ' ||
    COALESCE(c.home_phone, '') || ' ' || regexp_replace(COALESCE(c.home_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.fax, '') || ' ' || regexp_replace(COALESCE(c.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(c.secondary_address, '') || ' ' ||
    COALESCE(c.ship_address2, '') || ' ' ||
    COALESCE(c.ship_address3, '') || ' ' ||
    COALESCE(c.ship_address4, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = c.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION compile_vendor_search_terms(v vendor) RETURNS text AS $$
BEGIN
  return LOWER(regexp_replace(
    v.id || ' ' ||
    COALESCE(v.name, '') || ' ' ||
    COALESCE(v.attention, '') || ' ' ||
    COALESCE(v.street_address, '') || ' ' ||
    COALESCE(v.zip_code_id, '') || ' ' ||
    COALESCE(v.zip_ext, '') || ' ' ||
    COALESCE(v.email, '') || ' ' ||
    COALESCE(v.phone, '') || ' ' || regexp_replace(COALESCE(v.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.print_code, '') || ' ' ||
    COALESCE(v.fed_id, '') || ' ' ||
    COALESCE(v.fica_id, '') || ' ' ||
    COALESCE(v.salesperson, '') || ' ' ||
    COALESCE(v.salesperson_phone, '') || ' ' || regexp_replace(COALESCE(v.salesperson_phone, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.fax, '') || ' ' || regexp_replace(COALESCE(v.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.salesperson_fax, '') || ' ' || regexp_replace(COALESCE(v.salesperson_fax, ''), '[\(\)-]', '', 'g') || ' ' ||
    COALESCE(v.remark, '') || ' ' ||
    COALESCE(v.secondary_address, '') || ' ' ||
    COALESCE(v.salutation, '') || ' ' ||
    COALESCE(v.last, '') || ' ' ||
    COALESCE(v.first, '') || ' ' ||
    COALESCE(v.middle, '') || ' ' ||
    COALESCE(v.township, '') || ' ' ||
    COALESCE(v.county, ''), '\s+', ' ', 'g')) || ' ' ||
    COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = v.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION compile_employee_search_terms(e employee) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  e.id || ' ' ||
  COALESCE(e.name, '') || ' ' ||
  COALESCE(e.attention, '') || ' ' ||
  COALESCE(e.street_address, '') || ' ' ||
  COALESCE(e.zip_code_id, '') || ' ' ||
  COALESCE(e.zip_ext, '') || ' ' ||
  COALESCE(e.email, '') || ' ' ||
  COALESCE(e.phone, '') || ' ' || regexp_replace(COALESCE(e.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(e.ss, '') || ' ' ||
  COALESCE(e.drivers_license_id, '') || ' ' ||
  COALESCE(e.workman_comp_id, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = e.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION compile_name_search_terms(n public.name) RETURNS text AS $$
BEGIN
return LOWER(regexp_replace(
  n.id || ' ' ||
  COALESCE(n.full_name, '') || ' ' ||
  COALESCE(n.attention, '') || ' ' ||
  COALESCE(n.street_address, '') || ' ' ||
  COALESCE(n.zip_code_id, '') || ' ' ||
  COALESCE(n.zip_ext, '') || ' ' ||
  COALESCE(n.email, '') || ' ' ||
  COALESCE(n.phone, '') || ' ' || regexp_replace(COALESCE(n.phone, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.print_code, '') || ' ' ||
  COALESCE(n.title, '') || ' ' ||
  COALESCE(n.greeting_name, '') || ' ' ||
  COALESCE(n.comment, '') || ' ' ||
  COALESCE(n.fax, '') || ' ' || regexp_replace(COALESCE(n.fax, ''), '[\(\)-]', '', 'g') || ' ' ||
  COALESCE(n.contact_person, '') || ' ' ||
  COALESCE(n.fed_id, '') || ' ' ||
  COALESCE(n.secondary_address, ''), '\s+', ' ', 'g')) || ' ' ||
  COALESCE((SELECT terms FROM zip_code_search_terms WHERE id = n.zip_code_id LIMIT 1),'');
END
$$ LANGUAGE plpgsql;
");

            // These run as BEFORE row triggers. On DELETE they remove the side row and return OLD,
            // which lets the delete go ahead; returning NULL from a BEFORE trigger would skip the
            // row. On INSERT or UPDATE they upsert through the primary key constraint, so a side
            // row that already exists is overwritten rather than raising a duplicate-key error.
            // Returning NEW leaves the row being written unchanged. The side-row write belongs to
            // the same statement, so if that statement fails, the side-row change is undone with
            // it.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION customer_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM customer_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO customer_search_terms(id, terms) 
      VALUES (NEW.id, compile_customer_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_customer_search_terms
    DO
      UPDATE SET terms = compile_customer_search_terms(NEW)
      WHERE customer_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION vendor_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM vendor_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO vendor_search_terms(id, terms) 
      VALUES (NEW.id, compile_vendor_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_vendor_search_terms
    DO
      UPDATE SET terms = compile_vendor_search_terms(NEW)
      WHERE vendor_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION employee_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM employee_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO employee_search_terms(id, terms) 
      VALUES (NEW.id, compile_employee_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_employee_search_terms
    DO
      UPDATE SET terms = compile_employee_search_terms(NEW)
      WHERE employee_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION name_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM name_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO name_search_terms(id, terms) 
      VALUES (NEW.id, compile_name_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_name_search_terms
    DO
      UPDATE SET terms = compile_name_search_terms(NEW)
      WHERE name_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;

CREATE OR REPLACE FUNCTION zip_code_search_update() RETURNS trigger AS $$
BEGIN
  IF (TG_OP = 'DELETE') THEN
    DELETE FROM zip_code_search_terms WHERE id = OLD.id;
    RETURN OLD;
  ELSE
    INSERT INTO zip_code_search_terms(id, terms) 
      VALUES (NEW.id, compile_zip_code_search_terms(NEW))
    ON CONFLICT ON CONSTRAINT pk_zip_code_search_terms
    DO
      UPDATE SET terms = compile_zip_code_search_terms(NEW)
      WHERE zip_code_search_terms.id = NEW.id;
  END IF;
  RETURN NEW;

END
$$ LANGUAGE plpgsql;
");

            // FOR EACH ROW makes every changed row refresh its own side row. Statements that
            // change many rows therefore call a compile function once per row.
            migrationBuilder.Sql(@"
CREATE TRIGGER customer_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON customer FOR EACH ROW EXECUTE FUNCTION customer_search_update();

CREATE TRIGGER vendor_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON vendor FOR EACH ROW EXECUTE FUNCTION vendor_search_update();

CREATE TRIGGER employee_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON employee FOR EACH ROW EXECUTE FUNCTION employee_search_update();

CREATE TRIGGER name_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON name FOR EACH ROW EXECUTE FUNCTION name_search_update();

CREATE TRIGGER zip_code_search_update_trigger 
  BEFORE INSERT OR UPDATE OR DELETE
  ON zip_code FOR EACH ROW EXECUTE FUNCTION zip_code_search_update();
");
            // The zip codes come first because the other four compile functions look up
            // zip_code_search_terms. If they ran earlier, existing contacts would get no zip text
            // until their next update. The inserts have no ON CONFLICT clause, so they rely on the
            // side tables being empty; here that is true because they were created just above.
            // These statements write the side tables directly, so the new triggers on the contact
            // tables do not fire.
            migrationBuilder.Sql(@"
INSERT INTO zip_code_search_terms(id, terms) SELECT id, compile_zip_code_search_terms(t) FROM zip_code AS t;
INSERT INTO customer_search_terms(id, terms) SELECT id, compile_customer_search_terms(t) FROM customer AS t;
INSERT INTO vendor_search_terms(id, terms) SELECT id, compile_vendor_search_terms(t) FROM vendor AS t;
INSERT INTO employee_search_terms(id, terms) SELECT id, compile_employee_search_terms(t) FROM employee AS t;
INSERT INTO name_search_terms(id, terms) SELECT id, compile_name_search_terms(t) FROM name AS t;
");
        }

        /// <summary>
        /// Down undoes Up in reverse: triggers first, then trigger functions, then compile
        /// functions, then tables.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DROP TRIGGER needs the table name because PostgreSQL scopes trigger names per table.
            // Triggers go first because a function cannot be dropped while a trigger still uses
            // it.
            migrationBuilder.Sql("DROP TRIGGER customer_search_update_trigger ON customer;");
            migrationBuilder.Sql("DROP TRIGGER vendor_search_update_trigger ON vendor;");
            migrationBuilder.Sql("DROP TRIGGER employee_search_update_trigger ON employee;");
            migrationBuilder.Sql("DROP TRIGGER name_search_update_trigger ON name;");
            migrationBuilder.Sql("DROP TRIGGER zip_code_search_update_trigger ON zip_code;");
            // The trigger functions take no arguments, so the empty parentheses identify them.
            migrationBuilder.Sql("DROP FUNCTION customer_search_update();");
            migrationBuilder.Sql("DROP FUNCTION vendor_search_update();");
            migrationBuilder.Sql("DROP FUNCTION employee_search_update();");
            migrationBuilder.Sql("DROP FUNCTION name_search_update();");
            migrationBuilder.Sql("DROP FUNCTION zip_code_search_update();");
            // Compile functions are dropped by name plus argument type, since PostgreSQL
            // identifies a function by that signature.
            migrationBuilder.Sql("DROP FUNCTION compile_zip_code_search_terms(zip_code);");
            migrationBuilder.Sql("DROP FUNCTION compile_customer_search_terms(customer);");
            migrationBuilder.Sql("DROP FUNCTION compile_vendor_search_terms(vendor);");
            migrationBuilder.Sql("DROP FUNCTION compile_employee_search_terms(employee);");
            // public.name matches the signature used when the function was created; plain name
            // would refer to the built-in type and find no matching function.
            migrationBuilder.Sql("DROP FUNCTION compile_name_search_terms(public.name);");
            // The tables are dropped last, after every function whose body reads or writes them is
            // gone.
            migrationBuilder.DropTable("customer_search_terms");
            migrationBuilder.DropTable("employee_search_terms");
            migrationBuilder.DropTable("name_search_terms");
            migrationBuilder.DropTable("vendor_search_terms");
            migrationBuilder.DropTable("zip_code_search_terms");
        }
    }
}
