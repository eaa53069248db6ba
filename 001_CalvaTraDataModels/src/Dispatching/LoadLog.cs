/*
 * Records one dated status entry for a load; the back-reference and its id are hidden from
 * GraphQL.
 */
using HotChocolate;
using System;

namespace CalvaTra.DataModels.Dispatching
{
    public class LoadLog : BaseModel
    {
        [GraphQLIgnore]
        public Load Load { get; set; }
        [GraphQLIgnore]
        public string LoadId { get; set; }
        public DateTime Date {get;set;}
        public string Status { get; set; }

    }
}
