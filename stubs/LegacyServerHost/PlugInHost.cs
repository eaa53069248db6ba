// Stand-in for the native host of the plug-in server: the composition and start of the real
// plug-ins (CalvaTra.*.dll) with MEF, with the native runtime's side as in-memory parts. Only the
// host program's authorization check leads here (it always refuses); tests start it directly.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;

namespace LegacyServerHost
{
    public class PlugInHost : IDisposable
    {
        public const int DefaultTimeshareUsers = 10;
        public const int FirstTimeshareUser = 11;

        /// <summary>
        /// The tables the .NET code names: the user's credentials and the error record.
        /// </summary>
        public static readonly TableMetadata[] DefaultTables =
        {
            new TableMetadata("UserCredential", "UserCredential", 'U' << 8, new[] { "Id", "Password" }),
            new TableMetadata("ErrorLog", "ErrorLog", 'E' << 8, new[] { "Date", "Time", "Program", "Message", "Detail" })
        };

        private readonly string directory;
        private readonly string plugInDirectory;
        private readonly int timeshareUsers;

        public PlugInHost(string directory, string plugInDirectory, IEnumerable<TableMetadata> tables, int timeshareUsers)
        {
            this.directory = directory;
            this.plugInDirectory = plugInDirectory;
            this.timeshareUsers = timeshareUsers;
            Metadata = new DatabaseMetadata(tables);
            Database = new Database();
        }

        public CompositionContainer Container { get; private set; }
        public IServer Server { get; private set; }
        public IUserProvider Users { get; private set; }
        public AuthProvider Auth { get; } = new AuthProvider();
        public DatabaseMetadata Metadata { get; private set; }
        public Database Database { get; private set; }

        /// <summary>
        /// Reads server.config, composes the plug-ins, makes the timeshare (web) users and starts
        /// the plug-ins.
        /// </summary>
        public void Start()
        {
            var config = Path.Combine(directory, "server.config");
            if (!File.Exists(config))
                throw new FileNotFoundException("No server.config", config);
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", config);
            ConfigurationManager.RefreshSection("appSettings");

            ServerInterop.TimeshareUsers = timeshareUsers;

            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(PlugInHost).Assembly),
                new DirectoryCatalog(plugInDirectory, "CalvaTra.*.dll"));
            Container = new CompositionContainer(catalog, CompositionOptions.DisableSilentRejection | CompositionOptions.IsThreadSafe);

            var batch = new CompositionBatch();
            batch.AddExportedValue<IDatabaseMetadataProvider>(Metadata);
            batch.AddExportedValue<IDatabase>(Database);
            batch.AddExportedValue<IAuthProvider>(Auth);
            batch.AddExportedValue(this);
            Container.Compose(batch);

            Server = Container.GetExportedValue<IServer>();
            Users = Server.Users;
            for (var number = FirstTimeshareUser; number < FirstTimeshareUser + timeshareUsers; number++)
                Users.GetUser(ServerInterop.GetUserLocation(number), true);

            Server.Initialize();
        }

        /// <summary>
        /// Calls a method of an exported CRAM command class, as the CRAM program does: the user goes
        /// to an IUser first parameter, the arguments to the rest (converted to the parameter
        /// types), missing optional ones take their defaults, extra ones fill a params array, and
        /// ref values are written back into the arguments.
        /// </summary>
        public object Invoke(IUser user, string className, string methodName, object[] arguments)
        {
            var target = GetCommand(className);
            foreach (var method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName))
            {
                object[] values;
                try
                {
                    values = Bind(method, user, arguments);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    values = null; // an argument that does not convert: no match, the next overload is tried
                }
                if (values == null)
                    continue;

                object result;
                try
                {
                    result = method.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }

                var parameters = method.GetParameters();
                var offset = parameters.Length > 0 && parameters[0].ParameterType == typeof(IUser) ? 1 : 0;
                for (var i = offset; i < parameters.Length && i - offset < arguments.Length; i++)
                    if (parameters[i].ParameterType.IsByRef)
                        arguments[i - offset] = values[i];
                return result;
            }

            throw new MissingMethodException(className, methodName);
        }

        private object GetCommand(string className)
        {
            var contract = Container.Catalog.Parts
                .SelectMany(p => p.ExportDefinitions)
                .Select(e => e.ContractName)
                .FirstOrDefault(n => n == className || n.EndsWith("." + className, StringComparison.Ordinal));
            if (contract == null)
                throw new ArgumentException("No command class " + className, nameof(className));

            var import = new ContractBasedImportDefinition(contract, null, null, ImportCardinality.ZeroOrMore, false, true, CreationPolicy.Any);
            return Container.GetExports(import).First().Value;
        }

        private static object[] Bind(MethodInfo method, IUser user, object[] arguments)
        {
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            var next = 0;
            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                var type = parameter.ParameterType.IsByRef ? parameter.ParameterType.GetElementType() : parameter.ParameterType;
                if (i == 0 && type == typeof(IUser))
                    values[i] = user;
                else if (i == parameters.Length - 1 && parameter.IsDefined(typeof(ParamArrayAttribute)))
                {
                    var element = type.GetElementType();
                    var rest = Array.CreateInstance(element, Math.Max(0, arguments.Length - next));
                    for (var j = 0; j < rest.Length; j++)
                        rest.SetValue(Convert(arguments[next++], element), j);
                    values[i] = rest;
                }
                else if (next < arguments.Length)
                    values[i] = Convert(arguments[next++], type);
                else if (parameter.IsOptional)
                    values[i] = parameter.DefaultValue;
                else
                    return null;
            }

            return next == arguments.Length ? values : null;
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(IntPtr))
                return new IntPtr(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            Server?.Dispose();
            Container?.Dispose();
        }
    }
}
