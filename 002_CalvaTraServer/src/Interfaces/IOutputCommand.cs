/*
 * An output that names a command and carries its optional data.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface IOutputCommand : IOutput
    {
        string Name { get; }
        object Data { get; }
    }
}
