/*
 * Turns a user table's numeric BinaryId into a short character id made from its two low bytes.
 */
namespace CalvaTra.CramCmds
{
    #region using directives

    using System.ComponentModel.Composition;

    using CalvaTra.Server.Interfaces;

    #endregion using directives

    [Export]
    internal class Database
    {
        public string GetTableId(IUser user,
                                 string tableName)
        {
            IUserTable table = user.TryGetTable(tableName);
            // High part becomes one char and low byte another. A zero low byte returns a
            // one-character id; otherwise the low-byte char comes first.
            var one = (char)(table.BinaryId >> 8);
            var two = (char)(table.BinaryId & 0xff);
            return two == 0
                       ? one.ToString()
                       : two + one.ToString();
        }
    }
}
