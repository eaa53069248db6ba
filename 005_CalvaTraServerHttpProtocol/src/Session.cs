/*
 * Holds the per-login state of the HTTP protocol and the manager that creates, looks up and
 * expires it. SessionManager gives each login a managed IUser and a random hex key, storing the
 * sessions in a SessionCollection guarded by locking on the collection itself. A timer drops
 * sessions not accessed within the timeout. A Session turns named client actions into
 * IInputHandler calls and refuses further input once closed through its cancellation source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Security.Cryptography;
using System.Timers;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace CalvaTra.Server.HttpProtocol
{
    /// <summary>
    /// Binds a session key to a login name and its assigned IUser; the Cancel token lets other code
    /// observe when the session closes.
    /// </summary>
    class Session
    {
        private CancellationTokenSource cancelSource;
        private IInputHandler input;
        private readonly object closingLock = new object();
        private List<Action<Session>> closedCallbacks = new List<Action<Session>>();

        public Session(string key, string userName, bool dedicatedUser, IUser user, IInputHandler input)
        {
            Key = key;
            UserName = userName;
            DedicatedUser = dedicatedUser;
            User = user;
            this.input = input;
            // Both timestamps start at creation. TryGetSession refreshes LastAccessed, which
            // drives expiry; only a successful Input refreshes LastUsed, which feeds LoggedIn.
            LastAccessed = LastUsed = DateTime.UtcNow;
            cancelSource = new CancellationTokenSource();
        }

        public string Key { get; private set; }
        public string UserName { get; private set; }

        public bool DedicatedUser { get; private set; }

        public IUser User { get; private set; }

        public DateTime LastAccessed { get; set; }
        public DateTime LastUsed { get; set; }

        public bool IsConnected { get; set; }

        /// <summary>
        /// Close cancels this token, so anyone holding it sees the end of the session.
        /// </summary>
        public CancellationToken Cancel => cancelSource.Token;

        // Returns false when the session closes or parameters are invalid
        public bool Input(string action, JObject data)
        {
            // Once the session is closed, every action is refused without reaching the input
            // handler.
            if (cancelSource.IsCancellationRequested) return false;

            // Each case deserializes its own data shape, and a failed parse returns false before
            // any input call is made.
            switch (action)
            {
                case "loadScreen":
                    if (!Json.TryDeserialize<LoadData>(data, out var loadScreenData)) return false;
                    input.LoadScreen(User, loadScreenData.Id);
                    break;
                case "load":
                    if (!Json.TryDeserialize<LoadData>(data, out var loadData)) return false;
                    input.Load(User, loadData.Id);
                    break;
                case "command":
                    if (!Json.TryDeserialize<CommandData>(data, out var commandData)) return false;
                    input.Command(User, commandData.Command, commandData.Arguments);
                    break;
                case "processKey":
                    if (!Json.TryDeserialize<KeyData>(data, out var keyData)) return false;
                    input.ProcessKey(User, keyData.Key);
                    break;
				case "processLink":
					if (!Json.TryDeserialize<LinkData>(data, out var linkData)) return false;
					input.ProcessLink(User, linkData.Link);
					break;
                case "search":
                    if (!Json.TryDeserialize<SearchData>(data, out var searchData)) return false;
                    var table = User.TryGetTable(searchData.Table);
                    if (table == null) return false;
                    // Only "up" searches upward; any other or missing direction searches down, and
                    // a null StartID is passed as an empty string.
                    input.Search(User, table, searchData.Value, searchData.Limit, searchData.Direction == "up" ? SearchDirection.Up : SearchDirection.Down, searchData.StartID ?? "");
                    break;
                case "change":
                    if (!Json.TryDeserialize<ChangeData>(data, out var changeData)) return false;
                    var changeTable = User.TryGetTable(changeData.Table);
                    if (changeTable == null) return false;
                    TableField field;
                    // With Item set, the field comes from that row of the table; without it, the
                    // field comes from the table itself.
                    if (changeData.Item != null)
                    {
                        // With 3 items, an Item of 2 passes, while 3 or -1 returns false.
                        var item = (int)changeData.Item;
                        if (item < 0 || changeTable.Items == null || item >= changeTable.Items.Count) return false;
                        field = changeTable.Items[item].TryGetField(changeData.Field);
                        if (field == null) return false;
                    }
                    else
                    {
                        field = changeTable.TryGetField(changeData.Field);
                        if (field == null) return false;
                    }
                    input.Change(User, field, changeData.Value);
                    break;
                case "result":
                    if (!Json.TryDeserialize<ResultData>(data, out var resultData)) return false;
                    // Words map to single-letter codes, e.g. "yes" to "Y" and "cancel" to the
                    // escape character. Any other value passes only if it is at most one character
                    // long.
                    var result = resultData.Value;
                    if (result == "yes") result = "Y";
                    else if (result == "no") result = "N";
                    else if (result == "cancel") result = "\x1b";
                    else if (result == "override") result = "C";
                    else if (result.Length > 1) return false;
                    input.Result(User, result);
                    break;
                case "inputResult":
                    if (!Json.TryDeserialize<ResultData>(data, out var inputResultData)) return false;
                    var inputResult = inputResultData.Value;
                    // Unlike "result", any text is allowed here; a missing value is sent as the
                    // same escape character that "cancel" maps to.
                    if (inputResult == null) inputResult = "\x1b";
                    input.Result(User, inputResult);
                    break;

                default:
                    return false;
            }
            // Only successful actions reach this point; LastAccessed is not touched here.
            LastUsed = DateTime.UtcNow;
            return true;
        }

        internal void Close()
        {
            // Repeated calls do nothing after the first.
            if (!cancelSource.IsCancellationRequested)
                cancelSource.Cancel();
        }
    }

    /// <summary>
    /// Keyed by Session.Key with case ignored, so Contains, the indexer and Remove work directly on
    /// session ids.
    /// </summary>
    class SessionCollection : System.Collections.ObjectModel.KeyedCollection<string, Session>
    {
        public SessionCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        { }

        protected override string GetKeyForItem(Session item)
        {
            return item.Key;
        }
    }

    [Export]
    class SessionManager
    {
        /// <summary>
        /// Sessions whose LastAccessed is more than one minute old are dropped on the next 5-second
        /// tick, so a session lives roughly 60 to 65 seconds after its last lookup.
        /// </summary>
        static readonly TimeSpan SessionTimeout = TimeSpan.FromMinutes(1);

        System.Timers.Timer timer;

        [Import]
        public IUserProvider Users { get; set; }

        [Import]
        public IInputHandler Input { get; set; }

		[Import]
        public IAuthProvider Auth { get; set; }

		SessionCollection sessions = new SessionCollection();
		
        public SessionManager()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
            // timer_Elapsed takes the collection lock.
            timer = new System.Timers.Timer(5000);
            timer.Elapsed += timer_Elapsed;
            timer.Start();
        }

        // Can throw UserNotAvailableException if no users are available
        public Session Login(IAuthUser userAuth, string replaceUser)
        {
            // Uses the auth Id as the login name and the auth User as the dedicated number. The
            // provider's DedicatedUserNumbers are passed as exclusions, and no company is given.
            return Login(userAuth.Id, userAuth.User, Auth.DedicatedUserNumbers, replaceUser, null);
        }

        public Session Login(string userName, int? dedicatedUser, int[] excludeUsers, string replaceUser, int? companyNumber)
        {
            // The whole login, including user selection and registration, runs under the
            // collection lock, so concurrent logins cannot pick the same free user.
            lock (sessions)
            {
                var userNumber = dedicatedUser;
                // An existing session with the same name is replaced and closed, and its user
                // number is reused. For example, with no dedicated number and an old session on
                // user 7, FindUser(7) finds 7 free again and returns it.
                var session = sessions.Where(s => s.UserName == userName).FirstOrDefault();
                if (session != null)
                {
                    userNumber = session.User.Number;
                    session.Close();
                    sessions.Remove(session);
                }

                var user = FindUser(userNumber, excludeUsers, replaceUser);
                if (user == null) throw new UserNotAvailableException();

                // Dedicated comes from the caller's argument, not from the reused number, so a
                // re-login without a dedicated number stays non-dedicated.
                var dedicated = dedicatedUser != null;
                return LoginSession(user, userName, dedicated, companyNumber);
            }
        }

        public Session TryGetSession(string key)
        {
            lock (sessions)
            {
                // Each successful lookup refreshes LastAccessed, which keeps the session from
                // expiring.
                if (!sessions.Contains(key)) return null;

                var session = sessions[key];
                session.LastAccessed = DateTime.UtcNow;
                return session;
            }
        }

        /// <summary>
        /// Non-dedicated sessions are copied into a new list inside the lock, so callers enumerate
        /// a snapshot.
        /// </summary>
        public List<SessionData> LoggedIn
        {
            get
            {
                lock (sessions)
                {
                    return sessions
                        .Where(s => !s.DedicatedUser)
                        .Select(s => new SessionData(s.UserName, s.LastUsed))
                        .ToList();
                }
            }
        }

        public void CloseSession(Session session)
        {
            lock (sessions)
            {
                // Removal and Close happen together under the lock, so no lookup can find a closed
                // session still listed.
                sessions.Remove(session);
                session.Close();
            }
        }

        /// <summary>
        /// Returns the first managed user that no session holds and whose number is not excluded; a
        /// null exclusion list excludes nothing. It reads sessions, so callers hold the lock.
        /// </summary>
        private IUser FindUnusedUser(int[] exclude)
        {
            return Users.Users
                .Where(u => u.IsManaged)
                .Where(u => !sessions.Any(s => s.User == u))
                .Where(u => exclude == null || !exclude.Contains(u.Number))
                .FirstOrDefault();
        }

        private IUser FindUser(int? number, int[] excludeUsers, string replaceUser)
        {
            // A requested number must exist and be managed, or InvalidUserException is thrown. If
            // another session holds it, null is returned, and Login then throws
            // UserNotAvailableException.
            if (number != null)
			{
                var user = Users.TryGetUser((int)number);
                if (user == null || !user.IsManaged) throw new InvalidUserException();

                // If we specify a dedicated user, and that user exists but is currently being used
                if (sessions.Any(s => s.User == user)) return null;

                return user;
            }

            var unusedUser = FindUnusedUser(excludeUsers);
            // With no free user, replaceUser names a non-dedicated session whose user is taken
            // over; that session is removed and closed first.
            if (unusedUser != null || string.IsNullOrEmpty(replaceUser)) return unusedUser;

            var replaceSession = sessions.Where(s => s.UserName == replaceUser).FirstOrDefault();
            if (replaceSession == null || replaceSession.DedicatedUser) return null;
            sessions.Remove(replaceSession);
            replaceSession.Close();
            return replaceSession.User;
        }

        /// <summary>
        /// The session is created and registered before Input.Login is told about the user, name
        /// and company.
        /// </summary>
        private Session LoginSession(IUser user, string userName, bool dedicated, int? companyNumber)
        {
            var session = CreateSession(user, userName, dedicated);
            Input.Login(session.User, userName, companyNumber);
            return session;
        }

        private Session CreateSession(IUser user, string userName, bool dedicated)
        {
            // The input handler is told to load screen "*" for the user before the session object
            // is built and added.
            Input.LoadScreen(user, "*");

            var session = new Session(CreateSessionId(), userName, dedicated, user, Input);
            sessions.Add(session);
            return session;
        }

        private string CreateSessionId()
        {
            // 32 random bytes become a 64-character lowercase hex id; for example, bytes 0x0a and
            // 0xff start it with "0aff". The loop draws again if the id already exists.
            var cryptoRand = new RNGCryptoServiceProvider();

            var data = new byte[32];
            string id;
            do
            {
                cryptoRand.GetBytes(data);
                id = string.Join("", data.Select(b => b.ToString("x2")));
            }
            while (sessions.Contains(id));

            return id;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (sessions)
            {
                ExpireSessions();
            }
        }

        private void ExpireSessions()
		{
            // Example: at 12:00:30 the cutoff is 11:59:30, so a session last accessed at 11:59:20
            // is removed.
            var cutOff = DateTime.UtcNow - SessionTimeout;
			// ToList copies the matches first, since removing items while enumerating the
			// collection would throw.
			foreach (var session in sessions.Where(s => s.LastAccessed < cutOff).ToList())
			{
				sessions.Remove(session);
                session.Close();
			}
        }
    }

    /// <summary>
    /// Thrown by Login when no user can be assigned to the new session.
    /// </summary>
    class UserNotAvailableException : Exception
    {
        public UserNotAvailableException()
            : base("Could not find any available users")
        { }
    }
}
