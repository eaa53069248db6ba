/*
 * Lists form template tables; GraphQL sees type FormTemplateValidTables, and JSON writes snake
 * case names, so WorkOrders becomes "work_orders".
 */
using HotChocolate;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace CalvaTra.DataModels.FormTemplates
{
    [JsonConverter(typeof(StringEnumConverter), typeof(SnakeCaseNamingStrategy))]
    [GraphQLName("FormTemplateValidTables")]
    public enum ValidTables
    {
        Invoices,
        WorkOrders,
        Bills,
        PurchaseOrders,
    }
}
