// Stand-in for the native CRAM runtime's user memory (the User that UserProvider creates for a
// location). Part of stubs/LegacyServerHost; compiled into CalvaTra.Server. The tables are made
// from the database metadata and their values kept in managed memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server
{
    public class User : IUser
    {
        private readonly List<UserTable> tables;

        public User(IServer server, IDatabaseMetadataProvider names, IntPtr location)
        {
            Server = server;
            Location = location;
            Number = ServerInterop.GetUserNumber(location);
            tables = names.Tables.Select(t => new UserTable(this, t)).ToList();
            ServerInterop.Register(this);
        }

        public IServer Server { get; private set; }
        public int Number { get; private set; }
        public IntPtr Location { get; private set; }
        public bool IsManaged { get; set; }
        public IEnumerable<UserTable> Tables { get { return tables; } }

        public IUserTable this[string tableId]
        {
            get
            {
                var table = TryGetTable(tableId);
                if (table == null)
                    throw new KeyNotFoundException("No table " + tableId);
                return table;
            }
        }

        /// <summary>
        /// Finds a table by its id, else by its name.
        /// </summary>
        public IUserTable TryGetTable(string tableId)
        {
            return tables.FirstOrDefault(t => t.Id == tableId) ?? tables.FirstOrDefault(t => t.Name == tableId);
        }
    }

    public class UserTable : IUserTable
    {
        private readonly List<UserTableField> fields;

        public UserTable(IUser user, TableMetadata metadata)
        {
            User = user;
            Id = metadata.Id;
            Name = metadata.Name;
            BinaryId = metadata.BinaryId;
            fields = metadata.Fields.Select(f => new UserTableField(this, f)).ToList();
            Items = new ItemCollection(Enumerable.Range(0, metadata.ItemCount).Select(i => (IItemTable)new ItemTable(this, metadata.ItemFields)).ToList());
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public IUser User { get; private set; }
        public int BinaryId { get; private set; }
        public IItemCollection Items { get; private set; }
        public bool IsChanged { get; set; }
        public bool IsLoaded { get; set; }

        public int Count { get { return fields.Count; } }
        public UserField this[int index] { get { return fields[index]; } }

        public UserField this[string name]
        {
            get
            {
                var field = TryGetField(name);
                if (field == null)
                    throw new KeyNotFoundException("No field " + name + " in table " + Id);
                return field;
            }
        }

        public UserField TryGetField(string name)
        {
            return fields.FirstOrDefault(f => f.Name == name);
        }
    }

    public class UserTableField : UserField
    {
        private readonly IUserTable table;
        private readonly string name;

        public UserTableField(IUserTable table, string name)
        {
            this.table = table;
            this.name = name;
        }

        public override IUserTable Table { get { return table; } }
        public override string Name { get { return name; } }
        public override StatusFlag StatusFlag { get { return StatusFlag.None; } }
        public override object Value { get; set; } = "";
    }

    public class ItemTable : IItemTable
    {
        private readonly List<ItemTableField> fields;

        public ItemTable(IUserTable table, IEnumerable<string> names)
        {
            fields = names.Select(n => new ItemTableField(table, this, n)).ToList();
        }

        public int Count { get { return fields.Count; } }
        public ItemField this[int index] { get { return fields[index]; } }

        public ItemField this[string name]
        {
            get
            {
                var field = TryGetField(name);
                if (field == null)
                    throw new KeyNotFoundException("No field " + name);
                return field;
            }
        }

        public ItemField TryGetField(string name)
        {
            return fields.FirstOrDefault(f => f.Name == name);
        }
    }

    public class ItemTableField : ItemField
    {
        private readonly IUserTable table;
        private readonly IItemTable item;
        private readonly string name;

        public ItemTableField(IUserTable table, IItemTable item, string name)
        {
            this.table = table;
            this.item = item;
            this.name = name;
        }

        public override IUserTable Table { get { return table; } }
        public override IItemTable Item { get { return item; } }
        public override string Name { get { return name; } }
        public override StatusFlag StatusFlag { get { return StatusFlag.None; } }
        public override object Value { get; set; } = "";
    }

    public class ItemCollection : IItemCollection
    {
        private readonly IList<IItemTable> items;

        public ItemCollection(IList<IItemTable> items)
        {
            this.items = items;
        }

        public IItemTable this[int index] { get { return items[index]; } }
        public int Count { get { return items.Count; } }
        public IEnumerator<IItemTable> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
