namespace CalvaTra.DataModels.FormTemplates.JsonModels
{
    /// <summary>
    /// One field of a FormTemplate's Schema, stored as json.
    /// </summary>
    public class FieldDefinition
    {
        public string Name { get; set; }
    }
}
