/*
 * Input for saving a form template: its id, name, notes, the field definitions of its schema and
 * its valid tables. Both lists start empty, never null, on a new instance.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.Server.Core.GraphQL.Mutations.FormTemplates.Inputs
{
    public class FormTemplateInput
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public List<FieldDefinition> Schema { get; set; } = new List<FieldDefinition>();
        public List<ValidTables> ValidTables { get; set; } = new List<ValidTables>();
    }
}
