namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A display call of the CRAM program, found by the name of its Dispatch attribute.
    /// </summary>
    public interface IDispatch
    {
        void Dispatch(IUser user, params object[] data);
    }
}
