/*
 * Fields of type T, a TableField kind, reached by position or by name.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface ITable<T> where T : TableField
    {
        int Count { get; }
        T this[int index] { get; }
        T this[string name] { get; }
        T TryGetField(string name);
    }
}
