using System.Collections.Generic;

namespace CalvaTra.DataModels.FormTemplates.JsonModels
{
    /// <summary>
    /// One filled-in form of a transaction (the json "forms" column): its name and its values.
    /// </summary>
    public class DataGroup
    {
        public string Name { get; set; } = "";
        public List<Data> Data { get; set; } = new List<Data>();
    }
}
