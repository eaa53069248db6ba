/*
 * Contract for a pending transaction: its owning user, error text, string results looked up by
 * key, and completion and fault state.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Cayan
{
    public interface ITrans
    {
        IUser User { get; set; }

        string Error { get; }

        string GetResultString(string key);
        string GetResultStringChunk(string key);

        bool IsComplete { get; }
        bool IsFaulted { get; }
    }
}
