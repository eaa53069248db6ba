namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The CRAM database engine, as the output of foreign records needs it.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// The record that the field's value refers to, read into a table of its own; null when the
        /// field refers to no table or the record is missing.
        /// </summary>
        IUserTable TryGetForeignTable(TableField field);
    }
}
