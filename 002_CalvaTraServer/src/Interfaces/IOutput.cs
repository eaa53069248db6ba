/*
 * Base of every queued output; Type tells which kind it is.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface IOutput
    {
        OutputType Type { get; }
    }
}
