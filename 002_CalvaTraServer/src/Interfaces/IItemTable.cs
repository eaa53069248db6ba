namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// One line of a table.
    /// </summary>
    public interface IItemTable : ITable<ItemField>
    {
    }
}
