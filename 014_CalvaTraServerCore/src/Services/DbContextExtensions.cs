/*
 * Builds a raw SQL search over an entity's table from free text. A row matches when its id appears
 * in a companion table, named with a _search_terms suffix, whose terms column fits the query. The
 * words never appear in the SQL: each one becomes a numbered {n} placeholder, and its value goes
 * into Parameters.
 */
using CalvaTra.Server.Core.Services.DTOs;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Linq;

namespace CalvaTra.Server.Core.Services
{
    public static class DbContextExtensions
    {
        public static SearchHelperResults GenerateSearchSql<T>(this CompanyDbContext context, string search)
        {
            // First throws if T is not an entity in the model; the table name comes from the
            // entity's relational annotation.
            var entity = context.Model.GetEntityTypes().First(t => t.ClrType == typeof(T)).GetAnnotation("Relational:TableName").Value;
            var tableName = entity.ToString();

            //Lower all values since we only search the search_terms table which is lower
            search = search.ToLower();

            //Get our keyword terms by OR (broadest)
            var sqlOrTermsQry = new System.Collections.Generic.List<string>();
            var orTerms = search.Split(" or ");
            var orGroups = new System.Collections.Generic.List<string>();

            foreach (var orKeyword in orTerms)
            {
                var terms = orKeyword.Split(" ");

                var keywords = new System.Collections.Generic.List<string>();
                foreach (var key in terms)
                {
                    // The index counts parameters across all groups, so "red car or -blue" gives
                    // (terms LIKE {0} AND terms LIKE {1}) OR (terms NOT LIKE {2}) with the values
                    // %red%, %car% and %blue%.
                    var index = sqlOrTermsQry.Count;
                    if (key.StartsWith("-"))
                        keywords.Add("terms NOT LIKE {" + index + "}");
                    else
                        keywords.Add("terms LIKE {" + index + "}");

                    sqlOrTermsQry.Add("%" + key.Trim('-') + "%");
                }

                orGroups.Add(string.Join(" AND ", keywords));
            }

            var sqlOrQry = "(" + string.Join(") OR (", orGroups) + ")";

            var sql = "SELECT * FROM " + tableName + " WHERE id IN (SELECT id FROM " + tableName + "_search_terms WHERE " + sqlOrQry + ") ORDER BY id";

            return new SearchHelperResults
            {
                Sql = sql,
                Parameters = sqlOrTermsQry.Select(t => (object)t).ToArray()
            };
        }
    }
    
}
