/*
 * An Entity Framework Core context over a PostgreSQL database, built on ASP.NET Core Identity's
 * tables for User. It can be built from options given by dependency injection, or from
 * IConfiguration alone, in which case OnConfiguring connects with the "DefaultConnection"
 * connection string. The model adds a required one-to-many link from users to their claims.
 */
using CalvaTra.Server.Core.Data.AppConfiguration;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Licensing;
using CalvaTra.Server.Core.Data.Models.Links;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Data.Models.Users;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.Data
{
    /// <summary>
    /// The application database: users (Identity), companies, legacy servers, short links, notices,
    /// configuration values and licence keys.
    /// </summary>
    public class ApplicationDbContext : IdentityDbContext<User>
    {
        private readonly IConfiguration configuration;

        /// <summary>
        /// This constructor only keeps the configuration; the connection itself is set up later in
        /// OnConfiguring.
        /// </summary>
        public ApplicationDbContext(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// ActivatorUtilities uses this constructor when both could be satisfied. It leaves
        /// configuration null, so the options passed in must already carry the provider.
        /// </summary>
        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
            : base(options)
        {
        }

        public DbSet<Company> Companies { get; set; }
        public DbSet<LegacyServer> LegacyServers { get; set; }
        public DbSet<ShortLink> ShortLinks { get; set; }
        public DbSet<Notice> Notices { get; set; }
        public DbSet<DbConfigValue> DbConfigValues { get; set; }
        public DbSet<LicenseKey> LicenseKeys { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Skipped when the options were supplied already, so a provider chosen by the caller
            // is not replaced.
            if (!optionsBuilder.IsConfigured)
            {
                optionsBuilder.UseNpgsql(configuration.GetConnectionString("DefaultConnection"));
            }
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Must run first, because the Identity base maps its tables and the mappings below
            // refine the User entity on top of them.
            base.OnModelCreating(builder);

            builder.Entity<User>()
                .HasMany(u => u.Claims)
                .WithOne()
                .HasForeignKey(c => c.UserId)
                .IsRequired();

            // PostgreSQL has no rowversion type, so the data models' row version is not stored here.
            builder.Entity<Company>().Ignore(c => c.RowVersion);
            builder.Entity<LegacyServer>().Ignore(s => s.RowVersion);
            builder.Entity<Notice>().Ignore(n => n.RowVersion);
        }
    }
}
