/*
 * Joins all non-empty dispatch values, removes the first three characters and sends the rest as a
 * "screenTitle" command.
 */
using System.ComponentModel.Composition;
using System.Linq;
using CalvaTra.ExternalLibraries;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("cn")]
    class ScreenTitleDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        /// <summary>
        /// Null and a boxed long zero count as empty.
        /// </summary>
        static bool IsEmpty(object value)
        {
            return value == null || (value is long && (long)value == 0);
        }

        public void Dispatch(IUser user, params object[] data)
        {
            if (data.Length < 1)
                return;

            var name = string.Join("", data.Where((value) => !IsEmpty(value)).Select((value) => (value ?? "").ToString()).ToArray());
            
            Output.OutputCommand(user, "screenTitle", new
            {
                name =  name.Substring(3)
            });
        }

    }
}
