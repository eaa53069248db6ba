namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// Input from a client, handed to the CRAM program of the user.
    /// </summary>
    public interface IInputHandler
    {
        void LoadScreen(IUser user, string id);
        void Load(IUser user, string id);
        void Command(IUser user, string command, string[] arguments);
        void ProcessKey(IUser user, string key);
        void ProcessLink(IUser user, string link);
        void Search(IUser user, IUserTable table, string value, int limit, SearchDirection direction, string startId);
        void Change(IUser user, TableField field, string value);
        void Result(IUser user, string result);
        void Login(IUser user, string userName, int? companyNumber);
    }
}
