/*
 * Passes up to four positional values (window, name, variable, value) to an "instantMessage"
 * command unchanged. It substitutes null for any that are missing, so short data is never
 * rejected.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("im")]
    class InstantMessage : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            Output.OutputCommand(user, "instantMessage", new
            {
                window = data.Length > 0 ? data[0] : null,
                name = data.Length > 1 ? data[1] : null,
                variable = data.Length > 2 ? data[2] : null,
                value = data.Length > 3 ? data[3] : null
            });
        }
    }
}
