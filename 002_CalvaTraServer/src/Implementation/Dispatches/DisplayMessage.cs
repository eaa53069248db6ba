/*
 * Sends the first dispatch value to the client as a "displayMessage" command when it is a string.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("dm")]
    class DisplayMessage : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            // data[0] is read with no length check, so an empty array throws here.
            var message = data[0] as string;
            if (message == null)
                return;

            Output.OutputCommand(user, "displayMessage", new
            {
                message = message
            });
        }
    }
}
