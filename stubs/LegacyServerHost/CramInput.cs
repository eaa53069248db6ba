// Stand-in for the native runtime's input bridge (IInputHandler): the client's input reaches the
// user's tables in managed memory, and the answer is computed from it: a screen load or a command
// runs the dispatch of that name, a change sets the field and sends it back as a record, a login
// sets the user's credentials and company. Every input is kept in the user's input log.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;

namespace LegacyServerHost
{
    [Export(typeof(IInputHandler))]
    [Export]
    public class CramInput : IInputHandler
    {
        [Import]
        public IOutputHandler Output { get; set; }

        [Import]
        public Dispatcher Dispatcher { get; set; }

        [Import]
        public IReportServer ReportServer { get; set; }

        private readonly ConcurrentDictionary<IUser, List<string>> inputs = new ConcurrentDictionary<IUser, List<string>>();

        public IReadOnlyList<string> GetInputs(IUser user)
        {
            var log = inputs.GetOrAdd(user, u => new List<string>());
            lock (log)
                return log.ToArray();
        }

        private void Log(IUser user, string input)
        {
            var log = inputs.GetOrAdd(user, u => new List<string>());
            lock (log)
                log.Add(input);
        }

        public void LoadScreen(IUser user, string id)
        {
            Log(user, "loadScreen " + id);
            Dispatcher.Dispatch(user, "si", id);
        }

        public void Load(IUser user, string id)
        {
            Log(user, "load " + id);
        }

        public void Command(IUser user, string command, string[] arguments)
        {
            Log(user, "command " + command + " " + string.Join(",", arguments ?? new string[0]));
            Dispatcher.Dispatch(user, command, arguments ?? new string[0]);
        }

        public void ProcessKey(IUser user, string key)
        {
            Log(user, "processKey " + key);
        }

        public void ProcessLink(IUser user, string link)
        {
            Log(user, "processLink " + link);
        }

        public void Search(IUser user, IUserTable table, string value, int limit, SearchDirection direction, string startId)
        {
            Log(user, "search " + table.Id + " " + value + " " + limit + " " + direction + " " + startId);
        }

        public void Change(IUser user, TableField field, string value)
        {
            Log(user, "change " + field.Table.Id + "." + field.Name + " " + value);
            field.Value = value;
            if (field.Table is UserTable table)
                table.IsChanged = true;
            Output.OutputFields(user, new[] { field });
        }

        public void Result(IUser user, string result)
        {
            Log(user, "result " + result);
        }

        public void Login(IUser user, string userName, int? companyNumber)
        {
            Log(user, "login " + userName + " " + companyNumber);
            var credentials = user.TryGetTable("UserCredential");
            if (credentials != null)
                credentials[0].Value = userName;
            if (companyNumber != null)
                ReportServer.SetCompanyNumber(user, companyNumber.Value);
        }
    }
}
