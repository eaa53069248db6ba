// Stand-in for Kendo.Mvc (the server side of Kendo UI for ASP.NET Core, licensed and not served). The project calls
// only services.AddKendo() and imports Kendo.Mvc.UI; no DataSourceRequest, ToDataSourceResult or Html.Kendo()
// helper is called anywhere (the widgets are built in the pages' scripts), so there is nothing for AddKendo to
// register.
using Microsoft.Extensions.DependencyInjection;

namespace Kendo.Mvc.Extensions
{
    public static class KendoServiceCollectionExtensions
    {
        public static IServiceCollection AddKendo(this IServiceCollection services) => services;
    }
}

namespace Kendo.Mvc.UI
{
    // The namespace the compiled views import (`using Kendo.Mvc.UI;`); they use none of its members.
    internal static class NamespaceMarker
    {
    }
}
