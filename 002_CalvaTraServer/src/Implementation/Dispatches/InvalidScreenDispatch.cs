/*
 * Answers an "is" dispatch by sending a bare "invalidScreen" command; the incoming data is
 * ignored.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("is")]
    class InvalidScreenDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            Output.OutputCommand(user, "invalidScreen");
        }
    }
}
