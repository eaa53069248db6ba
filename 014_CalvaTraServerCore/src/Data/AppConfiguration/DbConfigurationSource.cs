/*
 * Configuration source that hands the configuration captured at construction to a new
 * DbConfigurationProvider.
 */
using Microsoft.Extensions.Configuration;

namespace CalvaTra.Server.Core.Data.AppConfiguration
{
    public class DbConfigurationSource : IConfigurationSource
    {
        private IConfiguration configuration;

        public DbConfigurationSource(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// The builder argument is ignored; the provider only sees the configuration passed into
        /// this source's constructor.
        /// </summary>
        public IConfigurationProvider Build(IConfigurationBuilder builder)
        {
            return new DbConfigurationProvider(configuration);
        }
    }
}
