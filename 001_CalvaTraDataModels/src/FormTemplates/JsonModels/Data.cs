/*
 * Holds one name and value pair of form data, named FormData in GraphQL.
 */
using HotChocolate;
using Newtonsoft.Json;

namespace CalvaTra.DataModels.FormTemplates.JsonModels
{
    [GraphQLName("FormData")]
    public class Data
    {
        public string Name { get; set; } = "";
        public string Value { get; set; }
    }
}
