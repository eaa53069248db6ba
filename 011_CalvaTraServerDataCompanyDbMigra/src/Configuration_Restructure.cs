/*
 * An Entity Framework Core migration that rekeys the configurations table so that rows are
 * identified by module, namespace, id and key instead of by id alone, and drops the per-username
 * column. It also installs a PostgreSQL function, item_discount_levels, that turns a
 * comma-separated discount string into quantity price breaks, and it assigns a parent policy id to
 * report categories. Up applies these steps in order. Down drops the function and restores the
 * single-column id key, but it leaves report_categories as Up set it.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    [DbContext(typeof(CompanyDbContext))]
    [Migration("20220504202657_Configuration_Restructure")]
    public partial class Configuration_Restructure : Migration
    {
        /// <summary>
        /// The old key is dropped first because the new composite key needs columns that are added
        /// only afterwards. The new columns default to an empty string so that existing rows can
        /// meet NOT NULL. Dropping username discards its values.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropPrimaryKey(
                name: "pk_configurations",
                table: "configurations");

            migrationBuilder.DropColumn(
                name: "username",
                table: "configurations");

            migrationBuilder.AddColumn<string>(
                name: "module",
                table: "configurations",
                type: "text",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "namespace",
                table: "configurations",
                type: "text",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "key",
                table: "configurations",
                type: "text",
                nullable: false,
                defaultValue: "");

            // At this point every existing row has an empty module, namespace and key, so ids must
            // still be unique for the key to be created. The placeholder update runs after the key
            // is created.
            migrationBuilder.AddPrimaryKey(
                name: "pk_configurations",
                table: "configurations",
                columns: new[] { "module", "namespace", "id", "key" });

            /**
             * Update all existing configurations to have placeholder values in module and namespace
             */
            migrationBuilder.Sql("UPDATE configurations set module='legacy_configuration', namespace='manual_migration_required'");

            // Each comma-separated level may start with "qty*", which sets min_qty and otherwise
            // gives 0. Anything from the first "/" onward is ignored. With cost 50 and list 100,
            // "10*20" gives min_qty 10, price 80 and discount 20. "E25" gives 62.5 (a 25% markup
            // on cost), "E20M" gives 62.5 (a 20% margin), "5L" gives 95, and "30$" gives 30. A
            // format that matches no pattern falls back to the list price. Because the function is
            // STRICT, a null argument returns no rows, and the results are ordered by min_qty.
            migrationBuilder.Sql(@"
CREATE OR REPLACE FUNCTION item_discount_levels(cost numeric, list numeric, discount_string text)
    RETURNS TABLE (disc_level text, min_qty numeric, price numeric, discount numeric)
    LANGUAGE 'sql'
    COST 100
    IMMUTABLE STRICT PARALLEL SAFE 
	ROWS 100
AS $BODY$
WITH levels AS (
	SELECT cost, list, unnest(string_to_array(discount_string, ',')) AS disc_level
), prices AS (
	SELECT disc_level, min_qty, 
		CASE WHEN discount ~ E'^[0-9\.]+[\$]$' THEN 	--Ends in $, that is the price
			REPLACE(discount, '$', '')::numeric
		ELSE 
			CASE WHEN discount ~ E'^[0-9\.]+$' THEN		--Only numeric, discount off of list
				(100 - discount::numeric) / 100 * list
			ELSE 
				CASE WHEN discount ~ E'^E[0-9\.]+$' THEN --Only numeric preceded by E, markup over cost
					(1 + (SUBSTRING(discount, 2)::numeric / 100)) * cost
				ELSE
					CASE WHEN discount ~ E'^E[0-9\.]+M$' THEN --Only numeric preceded by E followed by M, margin over cost
						cost / ((100 - SUBSTRING(REPLACE(discount,'M',''), 2)::numeric) / 100)
					ELSE
						CASE WHEN discount ~ E'^[0-9\.]+L$' THEN --Only numeric ending in L, fixed discount off of list
							list - REPLACE(discount,'L', '')::numeric
						ELSE
							CASE WHEN discount ~ E'^E[0-9\.]+F' THEN -- Only numeric preceded by E followed by F, fixed amount above cost
								cost + SUBSTRING(REPLACE(discount,'F',''), 2)::numeric
							ELSE list	--Unhandled discount type
							END
						END
					END
				END
			END 
		END AS price
	FROM levels,
	LATERAL (SELECT CASE WHEN disc_level LIKE '%*%' THEN split_part(disc_level, '*', 1)::numeric ELSE 0 END AS min_qty,
					CASE WHEN disc_level LIKE '%*%' THEN split_part(disc_level, '*', 2) ELSE disc_level END AS discount_tmp) d,
	LATERAL (SELECT CASE WHEN discount_tmp LIKE '%/%' THEN (string_to_array(discount_tmp, '/'))[1] ELSE discount_tmp END AS discount) df
)
SELECT disc_level, min_qty, price, list - price AS discount
FROM prices
ORDER BY min_qty;
$BODY$;
");

            // Maps fixed report category ids to policy names. Rows with any other id keep their
            // current parent_policy_id.
            migrationBuilder.Sql(@"
UPDATE report_categories SET parent_policy_id = 'Inventory' WHERE id = '1';
UPDATE report_categories SET parent_policy_id = 'Purchases' WHERE id = '2';
UPDATE report_categories SET parent_policy_id = 'Sales' WHERE id = '3';
UPDATE report_categories SET parent_policy_id = 'Financial' WHERE id = '4';
UPDATE report_categories SET parent_policy_id = 'Jobs' WHERE id = '5';
UPDATE report_categories SET parent_policy_id = 'Utilities' WHERE id = '6';
UPDATE report_categories SET parent_policy_id = 'Functions' WHERE id = '8';
");
        }

        /// <summary>
        /// Reverses Up in the opposite order. Values in module, namespace and key are lost, and
        /// username comes back empty and nullable. Restoring the id-only key fails if the same id
        /// exists under more than one module, namespace or key.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops the function by its full argument signature, which PostgreSQL needs to
            // identify it, and IF EXISTS lets the rollback run even if the function is absent.
            migrationBuilder.Sql("DROP FUNCTION IF EXISTS public.item_discount_levels(numeric, numeric, text);");

            migrationBuilder.DropPrimaryKey(
                name: "pk_configurations",
                table: "configurations");

            migrationBuilder.DropColumn(
                name: "module",
                table: "configurations");

            migrationBuilder.DropColumn(
                name: "namespace",
                table: "configurations");

            migrationBuilder.DropColumn(
                name: "key",
                table: "configurations");

            migrationBuilder.AddColumn<string>(
                name: "username",
                table: "configurations",
                type: "text",
                nullable: true);

            migrationBuilder.AddPrimaryKey(
                name: "pk_configurations",
                table: "configurations",
                column: "id");
        }
    }
}
