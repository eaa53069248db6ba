namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A header field of a user table.
    /// </summary>
    public abstract class UserField : TableField
    {
    }
}
