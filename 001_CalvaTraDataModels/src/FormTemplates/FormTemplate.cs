/*
 * Defines a named form: the tables it may be used with and the field definitions making up its
 * schema; both lists start empty.
 */
using CalvaTra.DataModels.FormTemplates.JsonModels;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;

namespace CalvaTra.DataModels.FormTemplates
{
    public class FormTemplate : BaseNamedModel
    {        
        public List<ValidTables> ValidTables { get; set; } = new List<ValidTables>();      
        public List<FieldDefinition> Schema { get; set; } = new List<FieldDefinition>();
    }
}
