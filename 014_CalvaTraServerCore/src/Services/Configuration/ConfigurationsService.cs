namespace CalvaTra.Server.Core.Services.Configuration
{
    /// <summary>
    /// The base of the configuration services: values of type <typeparamref name="TValue"/> kept in the company
    /// database's configurations table under the keys <typeparamref name="TKey"/> describes.
    /// </summary>
    public abstract class ConfigurationsService<TValue, TKey> where TKey : IConfigKey
    {
        protected readonly CompanyDbFactory dbFactory;

        protected ConfigurationsService(CompanyDbFactory dbFactory)
        {
            this.dbFactory = dbFactory;
        }
    }
}
