/*
 * Forwards the first dispatch value's text to the client as the path of a "screenChanged" command.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("si")]
    class ScreenChangedDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            if (data.Length < 1)
                return;

            // ToString throws if data[0] is null.
            Output.OutputCommand(user, "screenChanged", new
            {
                path = data[0].ToString()
            });
        }
    }
}
