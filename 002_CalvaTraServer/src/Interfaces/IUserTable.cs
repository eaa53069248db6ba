namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A table of a user: header fields, lines (Items) and its state.
    /// </summary>
    public interface IUserTable : ITable<UserField>
    {
        string Id { get; }
        string Name { get; }
        IUser User { get; }
        int BinaryId { get; }
        IItemCollection Items { get; }
        bool IsChanged { get; }
        bool IsLoaded { get; }
    }
}
