/*
 * Declares four named status values as a plain enum.
 */
namespace CalvaTra.Cayan.Implementation
{
    /// <summary>
    /// Members are implicitly numbered 0 to 3, so reordering them changes their numeric values.
    /// </summary>
    public enum TransStatus
    {
        Staging,
        Initiating,
        CapturingSignature,
        Canceling
    }
}
