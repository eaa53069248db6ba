namespace CalvaTra.Server.Interfaces
{
    public interface IAuthUser
    {
        string Id { get; }
        /// <summary>
        /// The dedicated user number of the account, if it has one.
        /// </summary>
        int? User { get; }
    }
}
