/*
 * Manages report categories for the reports area. It converts between list items and Category
 * entities through the mapper, persists them through the categories repository, and picks a
 * default category for a report. Add and update save their changes and then map the saved entity
 * back onto the list item they received, so the caller sees stored values such as the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels.Reports;
using CalvaTra.Server.Core.Areas.Reports.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Data.CompanyDb.Repositories.Reports;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.Reports.Services
{
    public class CategoriesService
    {
        private CategoryListItemMapper mapper;
        private CategoriesRepository categories;

        public CategoriesService(CategoriesRepository categories, CategoryListItemMapper mapper)
        {
            this.mapper = mapper;
            this.categories = categories;
        }


        public async Task<CategoryListItem> AddAsync(CategoryListItem listItem)
        {
            Category category = mapper.Map(listItem);
            // The entity returned by the repository replaces the mapped one, so the later
            // back-mapping reads the stored copy.
            category = await categories.AddAsync(category, true);
            await categories.SaveChangesAsync();

            mapper.Map(category, listItem);
            return listItem;
        }


        public async Task<IEnumerable<CategoryListItem>> GetActiveCategoriesAsync(bool isCustom)
        {
            // The projection runs inside the query, so only the four listed columns are read. The
            // repository's active ordering is kept, and rows are filtered to custom or built-in
            // categories by the flag.
            var records = await categories
                .GetActiveOrdered()
                .Where(c => c.IsCustom == isCustom)
                .Select(c => new CategoryListItem
                    {
                        Id = c.Id,
                        Name = c.Name,
                        Notes = c.Notes,
                        IsCustom = c.IsCustom
                    }).ToListAsync();
            return records;
        }
        public async Task DeleteAsync(string id)
        {
            await categories.DeleteAsync(id);
        }

        public async Task<Category> GetByIdAsync(string id, bool attach = true)
        {

            Category category = await categories.GetByIdAsync(id);

            return category;
        }

        /// <summary>
        /// Loads the tracked entity, copies the list item's fields onto it, saves, and maps the
        /// stored result back onto the item.
        /// </summary>
        public async Task<CategoryListItem> UpdateAsync(CategoryListItem listItem)
        {
            Category category = await GetByIdAsync(listItem.Id);
            mapper.Map(listItem, category);
            await categories.SaveChangesAsync();
            mapper.Map(category, listItem);
            return listItem;
        }

        public async Task<Category> GetDefaultCategory(Report report)
        {
            // The first dash-separated segment of a CRAM id is the category id, so "3-12" gives
            // "3". Reports without a CRAM id fall back to keyword matching on the report id.
            string defaultCategoryId = report.CramId != null ?
                report.CramId.Split('-').First() : findFromId(report.Id);
            Category defaultCategory = await categories.GetByIdAsync(defaultCategoryId);
            return defaultCategory;
        }

        /// <summary>
        /// Keywords are checked case-insensitively in a fixed order and the first match wins.
        /// "InventoryByVendor" contains "inventory" and gives "1" before "vendor" is tested.
        /// "CustomerJobs" gives "3", not "5". An id with no keyword gives "9".
        /// </summary>
        private string findFromId(string id) 
        {
            string lower = id.ToLower();
            if (lower.Contains("item") || lower.Contains("inventory"))
            {
                return "1";
            }
            if (lower.Contains("vendor") || lower.Contains("purchase"))
            {
                return "2";
            }
            if (lower.Contains("sales") || lower.Contains("invoice") || 
                lower.Contains("work") || lower.Contains("customer"))
            {
                return "3";
            }
            if (id.ToLower().Contains("ledger"))
            {
                return "4";
            }
            if (lower.Contains("job"))
                return "5";
            return "9";
        }
    }
}
