namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A field of one line of a table; Table is the table that holds the line.
    /// </summary>
    public abstract class ItemField : TableField
    {
        public abstract IItemTable Item { get; }
    }
}
