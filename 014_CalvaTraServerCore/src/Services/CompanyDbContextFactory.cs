/*
 * Lets the EF Core design-time tools create a CompanyDbContext without the web host. It uses a
 * fixed local PostgreSQL connection with the same NetTopologySuite and snake_case settings as
 * runtime contexts. args is ignored, and false goes in the constructor slot that CompanyDbFactory
 * fills with longTimeout.
 */
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;

namespace CalvaTra.Server.Core.Services
{
    public class CompanyDbContextFactory : IDesignTimeDbContextFactory<CompanyDbContext>
    {
        public CompanyDbContext CreateDbContext(string[] args)
        {
            var optionsBuilder = new DbContextOptionsBuilder<CompanyDbContext>();
            optionsBuilder
                .UseNpgsql("Server='127.0.0.1';Port=4013;Database='Sample Company';User Id='postgres';Password='YOUR_PASSWORD';Application Name=CalvaTra.Server.Core.Development;", x => x.UseNetTopologySuite())
                .UseSnakeCaseNamingConvention()
                .EnableSensitiveDataLogging()
                .EnableDetailedErrors();

            return new CompanyDbContext(optionsBuilder.Options, false);
        }
    }
}
