namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The layout of one table: its id, name, header fields and line fields.
    /// </summary>
    public class TableMetadata
    {
        public TableMetadata(string id, string name, int binaryId, string[] fields, string[] itemFields = null, int itemCount = 0)
        {
            Id = id;
            Name = name;
            BinaryId = binaryId;
            Fields = fields;
            ItemFields = itemFields ?? new string[0];
            ItemCount = itemCount;
        }

        public string Id { get; }
        public string Name { get; }
        public int BinaryId { get; }
        public string[] Fields { get; }
        public string[] ItemFields { get; }
        public int ItemCount { get; }
    }
}
