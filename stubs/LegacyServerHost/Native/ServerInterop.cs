// Stand-in for the native CRAM runtime's side of the bridge (the static ServerInterop that the
// native host provides to the .NET code). Part of stubs/LegacyServerHost; compiled into
// CalvaTra.Server, whose Server and UserProvider call it. Users live in managed memory: a user's
// location is its slot in a block of user slots, and its tables are the managed User tables.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.InteropServices;

namespace CalvaTra.Server
{
    public static class ServerInterop
    {
        private const int SlotSize = 0x100;
        private const int MaxUsers = 256;

        private static readonly Lazy<IntPtr> userBase = new Lazy<IntPtr>(() => Marshal.AllocHGlobal(SlotSize * MaxUsers));
        private static readonly ConcurrentDictionary<IntPtr, User> users = new ConcurrentDictionary<IntPtr, User>();
        private static readonly ConcurrentDictionary<IntPtr, Action<byte[]>> ports = new ConcurrentDictionary<IntPtr, Action<byte[]>>();

        /// <summary>
        /// The number of timeshare (web) users the runtime was started with.
        /// </summary>
        public static int TimeshareUsers { get; set; }

        public static IntPtr UserBasePtr { get { return userBase.Value; } }

        public static IntPtr GetUserLocation(int number)
        {
            if (number < 0 || number >= MaxUsers)
                throw new ArgumentOutOfRangeException(nameof(number));
            return UserBasePtr + number * SlotSize;
        }

        public static int GetUserNumber(IntPtr location)
        {
            var offset = location.ToInt64() - UserBasePtr.ToInt64();
            if (offset < 0 || offset >= (long)SlotSize * MaxUsers || offset % SlotSize != 0)
                throw new ArgumentException("Not a user location", nameof(location));
            return (int)(offset / SlotSize);
        }

        public static IntPtr GetSpace(int length)
        {
            var space = Marshal.AllocHGlobal(length);
            Marshal.Copy(new byte[length], 0, space, length);
            return space;
        }

        /// <summary>
        /// Marks every table of the user at this location as changed.
        /// </summary>
        public static void SetChanged(IntPtr location)
        {
            if (users.TryGetValue(location, out var user))
                foreach (var table in user.Tables)
                    table.IsChanged = true;
        }

        /// <summary>
        /// Evaluates "table.field" (its value) or "table.field=value" (sets it and gives the value)
        /// for the user at this location.
        /// </summary>
        public static string CramEval(IntPtr location, string code)
        {
            if (!users.TryGetValue(location, out var user))
                throw new ArgumentException("No user at this location", nameof(location));

            var assign = code.IndexOf('=');
            var reference = (assign < 0 ? code : code.Substring(0, assign)).Trim();
            var dot = reference.IndexOf('.');
            if (dot < 0)
                throw new FormatException("Expected table.field: " + code);

            var field = user[reference.Substring(0, dot)][reference.Substring(dot + 1)];
            if (assign >= 0)
                field.Value = code.Substring(assign + 1);
            return field;
        }

        public static int GetTimeshareUsers()
        {
            return TimeshareUsers;
        }

        internal static void Register(User user)
        {
            users[user.Location] = user;
        }

        internal static void OpenPort(IntPtr address, Action<byte[]> write)
        {
            ports[address] = write;
        }

        internal static void ClosePort(IntPtr address)
        {
            ports.TryRemove(address, out _);
        }

        /// <summary>
        /// What the CRAM program prints to the port at this address.
        /// </summary>
        public static void Print(IntPtr address, byte[] data)
        {
            if (ports.TryGetValue(address, out var write))
                write(data);
        }
    }
}
