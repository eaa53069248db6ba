/*
 * Printed bytes as an output; Concat returns a print output joining this and another.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface IOutputPrintData : IOutput
    {
        byte[] Data { get; }
        IOutputPrintData Concat(IOutputPrintData other);
    }
}
