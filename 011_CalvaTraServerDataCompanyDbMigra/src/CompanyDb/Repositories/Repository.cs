/*
 * A generic Entity Framework Core repository for one entity type. Each method asks the context's
 * model whether a column such as IsDeleted, Name, Id, Added or Updated exists, so one class serves
 * entities with and without those columns. Reads start from Get, which drops soft-deleted rows
 * unless told not to. Writes save at once by default; with the save flag off they only change
 * tracking, and the caller must call SaveChangesAsync later. Subclasses such as ReportsRepository
 * and StylesheetsRepository build on the same shared context.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Data.CompanyDb.Repositories
{
    /// <summary>
    /// Reads and writes one entity type of a context. Entities with an IsDeleted column are deleted softly and left out
    /// of <see cref="Get"/> unless asked for; entities with an Id and Added/Updated get them filled when added.
    /// </summary>
    public class Repository<T, TContext> where T : class where TContext : DbContext
    {
        /// <summary>
        /// Public so subclasses and callers can reach the context's own sets and SaveChangesAsync.
        /// Every method works on this one instance, so repositories built on the same context share
        /// tracked entities and unsaved changes.
        /// </summary>
        public TContext context;

        public Repository(TContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Looks in the EF model, not the CLR class, so a mapped shadow column counts and an
        /// unmapped C# property does not. If T is not in the model, the lookup gives null and the
        /// answer is false.
        /// </summary>
        private bool HasProperty(string name) => context.Model.FindEntityType(typeof(T))?.FindProperty(name) != null;

        public virtual IQueryable<T> Get(bool includeDeleted = false)
        {
            IQueryable<T> query = context.Set<T>();
            // Only entities that map IsDeleted are filtered; for the others the includeDeleted
            // flag has no effect.
            if (!includeDeleted && HasProperty("IsDeleted"))
            {
                query = query.Where(e => !EF.Property<bool>(e, "IsDeleted"));
            }
            return query;
        }

        /// <summary>The entities not deleted, by name.</summary>
        public virtual IQueryable<T> GetActiveOrdered(bool attach = true)
        {
            var query = Get();
            if (!attach)
            {
                query = query.AsNoTracking();
            }
            // Entities without a Name column come back in no set order.
            return HasProperty("Name") ? query.OrderBy(e => EF.Property<string>(e, "Name")) : query;
        }

        public virtual IQueryable<T> GetActiveOrdered<TKey>(bool attach, Expression<Func<T, bool>> filter, Expression<Func<T, TKey>> orderBy)
        {
            var query = Get();
            if (!attach)
            {
                query = query.AsNoTracking();
            }
            // Filter and orderBy may each be null. Any that is given is applied after the
            // soft-delete filter and the tracking choice.
            if (filter != null)
            {
                query = query.Where(filter);
            }
            return orderBy != null ? query.OrderBy(orderBy) : query;
        }

        public virtual T GetById(string id, bool attach = true)
        {
            // Uses Get(true), so a soft-deleted row is still found by its id.
            var query = Get(true);
            return (attach ? query : query.AsNoTracking()).FirstOrDefault(e => EF.Property<string>(e, "Id") == id);
        }

        public virtual async Task<T> GetByIdAsync(string id, bool attach = true)
        {
            var query = Get(true);
            return await (attach ? query : query.AsNoTracking()).FirstOrDefaultAsync(e => EF.Property<string>(e, "Id") == id);
        }

        public virtual async Task<T> AddAsync(T model, bool saveNow = true)
        {
            var entry = context.Entry(model);
            // An id is made only when the key is a string and is null or empty. A caller's own id
            // is kept, and keys that are not strings are left alone.
            if (HasProperty("Id") && entry.Property("Id").Metadata.ClrType == typeof(string) && string.IsNullOrEmpty((string)entry.Property("Id").CurrentValue))
            {
                entry.Property("Id").CurrentValue = Guid.NewGuid().ToString();
            }
            // Added and Updated are filled only while they still hold DateTime's default, so rows
            // that arrive with timestamps keep them. Both are set to local time.
            if (HasProperty("Added") && (DateTime)entry.Property("Added").CurrentValue == default)
            {
                entry.Property("Added").CurrentValue = DateTime.Now;
            }
            if (HasProperty("Updated") && (DateTime)entry.Property("Updated").CurrentValue == default)
            {
                entry.Property("Updated").CurrentValue = DateTime.Now;
            }

            await context.Set<T>().AddAsync(model);
            if (saveNow)
            {
                // With saveNow false the entity is only tracked as Added. A later SaveChangesAsync
                // on the same context writes it, so several rows can go in one save.
                await context.SaveChangesAsync();
            }
            return model;
        }

        /// <summary>Copies the values of <paramref name="model"/> onto the row with its key (tracked or read) and saves.</summary>
        public virtual async Task<T> UpdateAsync(T model, bool saveNow = true, bool preserveUpdated = false)
        {
            var key = context.Model.FindEntityType(typeof(T)).FindPrimaryKey();
            // Reads each primary-key value from model's CLR property in key order, so composite
            // keys work. FindAsync returns an already tracked instance without a query, and
            // otherwise loads the row.
            var keyValues = key.Properties.Select(p => p.PropertyInfo.GetValue(model)).ToArray();
            var existing = await context.Set<T>().FindAsync(keyValues);

            if (existing == null)
            {
                // No stored row: the given object is attached with Update and becomes the result.
                context.Set<T>().Update(model);
                existing = model;
            }
            else if (!ReferenceEquals(existing, model))
            {
                // Another instance holds the row. The model's property values are copied onto it,
                // so the tracked entity, not model, is saved and returned.
                context.Entry(existing).CurrentValues.SetValues(model);
            }

            // Runs after the copy so that it overwrites the copied Updated value. With
            // preserveUpdated true, the value copied from model stays.
            if (!preserveUpdated && HasProperty("Updated"))
            {
                context.Entry(existing).Property("Updated").CurrentValue = DateTime.Now;
            }
            if (saveNow)
            {
                await context.SaveChangesAsync();
            }
            return existing;
        }

        public virtual async Task<T> DeleteAsync(T model, bool saveNow = true)
        {
            if (model == null)
            {
                // A null model, for example from an id that found nothing, does nothing and saves
                // nothing.
                return null;
            }
            // Entities that map IsDeleted are only flagged, so the row stays and Get() hides it.
            // Other entities are removed for real when the context saves.
            if (HasProperty("IsDeleted"))
            {
                context.Entry(model).Property("IsDeleted").CurrentValue = true;
            }
            else
            {
                context.Set<T>().Remove(model);
            }
            if (saveNow)
            {
                await context.SaveChangesAsync();
            }
            return model;
        }

        public virtual async Task<T> DeleteAsync(string id, bool saveNow = true)
        {
            // The lookup tracks its result and includes soft-deleted rows. An unknown id gives
            // null, and the call returns null.
            return await DeleteAsync(await GetByIdAsync(id), saveNow);
        }

        public async Task<int> SaveChangesAsync()
        {
            // Returns the number of entries EF wrote, which is 0 when nothing was pending.
            return await context.SaveChangesAsync();
        }
    }
}
