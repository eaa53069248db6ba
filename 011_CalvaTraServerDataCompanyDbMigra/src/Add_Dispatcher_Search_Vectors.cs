using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220706120000_Add_Dispatcher_Search_Vectors")]
    public partial class Add_Dispatcher_Search_Vectors : Migration
    {
        /// <summary>
        /// The full-text columns the dispatcher's search matches (item.item_vectors, customer.customer_vectors,
        /// name.name_vectors). A BEFORE trigger rebuilds a row's vector on every write. to_tsvector is called without
        /// a configuration, so it uses the database's default, as the search's to_tsquery does; for the same reason
        /// the columns cannot be generated columns, which take only immutable expressions.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
ALTER TABLE item ADD COLUMN item_vectors tsvector;
ALTER TABLE customer ADD COLUMN customer_vectors tsvector;
ALTER TABLE public.name ADD COLUMN name_vectors tsvector;

CREATE FUNCTION item_vectors_update() RETURNS trigger AS $$
BEGIN
  NEW.item_vectors := to_tsvector(NEW.id || ' ' || COALESCE(NEW.description, ''));
  RETURN NEW;
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION customer_vectors_update() RETURNS trigger AS $$
BEGIN
  NEW.customer_vectors := to_tsvector(NEW.id || ' ' || COALESCE(NEW.name, '') || ' ' || COALESCE(NEW.street_address, ''));
  RETURN NEW;
END
$$ LANGUAGE plpgsql;

CREATE FUNCTION name_vectors_update() RETURNS trigger AS $$
BEGIN
  NEW.name_vectors := to_tsvector(NEW.id || ' ' || COALESCE(NEW.full_name, '') || ' ' || COALESCE(NEW.street_address, ''));
  RETURN NEW;
END
$$ LANGUAGE plpgsql;

CREATE TRIGGER item_vectors_update_trigger BEFORE INSERT OR UPDATE ON item FOR EACH ROW EXECUTE FUNCTION item_vectors_update();
CREATE TRIGGER customer_vectors_update_trigger BEFORE INSERT OR UPDATE ON customer FOR EACH ROW EXECUTE FUNCTION customer_vectors_update();
CREATE TRIGGER name_vectors_update_trigger BEFORE INSERT OR UPDATE ON public.name FOR EACH ROW EXECUTE FUNCTION name_vectors_update();
");
            // Existing rows: the update fires the triggers above, which fill each row's vector.
            migrationBuilder.Sql(@"
UPDATE item SET item_vectors = NULL;
UPDATE customer SET customer_vectors = NULL;
UPDATE public.name SET name_vectors = NULL;
");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(@"
DROP TRIGGER item_vectors_update_trigger ON item;
DROP TRIGGER customer_vectors_update_trigger ON customer;
DROP TRIGGER name_vectors_update_trigger ON public.name;
DROP FUNCTION item_vectors_update();
DROP FUNCTION customer_vectors_update();
DROP FUNCTION name_vectors_update();
ALTER TABLE item DROP COLUMN item_vectors;
ALTER TABLE customer DROP COLUMN customer_vectors;
ALTER TABLE public.name DROP COLUMN name_vectors;
");
        }
    }
}
