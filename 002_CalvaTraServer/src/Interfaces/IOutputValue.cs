namespace CalvaTra.Server.Interfaces
{
    public interface IOutputValue
    {
        TableField Field { get; }
        object Value { get; }
        /// <summary>
        /// Null for a plain value; a record whose Values are null when the foreign record is not loaded.
        /// </summary>
        IOutputRecord ForeignTable { get; }
    }
}
