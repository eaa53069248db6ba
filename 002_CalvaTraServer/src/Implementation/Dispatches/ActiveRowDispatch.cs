/*
 * Handles the "setActiveTable" dispatch by forwarding an area, a column and a row from the
 * incoming data to the user's client as a command of the same name.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("setActiveTable")]
    public class ActiveRowDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            // Fewer than three values are silently ignored.
            if (data.Length < 3)
                return;

            var area = data[0].ToString();
            // Column is data[1] and row is data[2]; int.Parse throws on non-numeric text rather
            // than skipping the dispatch.
            var column = int.Parse(data[1].ToString());
            var row = int.Parse(data[2].ToString());

            Output.OutputCommand(user, "setActiveTable", new
            {
                row = row,
                column = column,
                area = area
            });
        }
    }
}
