/*
 * Adds the database-backed configuration source to a configuration builder.
 */
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.Data.AppConfiguration
{
    public static class EntityFrameworkExtensions
    {
        /// <summary>
        /// builder.Build() captures only the sources added so far, so the settings that
        /// ApplicationDbContext needs must be registered before this call.
        /// </summary>
        public static IConfigurationBuilder AddDbConfiguration(
            this IConfigurationBuilder builder)
        {
            return builder.Add(new DbConfigurationSource(builder.Build()));
        }
    }
}
