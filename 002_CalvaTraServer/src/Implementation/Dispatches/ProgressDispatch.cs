/*
 * Maps an "sm" dispatch to either "progressClose" or "progress". The values are a title, a
 * percentage, a message and an optional force-refresh flag.
 */
using System;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("sm")]
    class ProgressDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }
        
        public void Dispatch(IUser user, params object[] data)
        {
            // data[0] to data[2] are read with ToString, so a null among them throws.
            if (data.Length < 3)
                return;

            var action = (data[0]).ToString();
            var percent = (data[1]).ToString();
            var message = (data[2]).ToString();
            // Only a fourth value reading "true" in any letter case sets the flag.
            var forceRefresh = data.Length >= 4 && (data[3]).ToString().ToUpperInvariant() == "TRUE";

            int intPercent = 0;

            // An empty percent means 0. Unparsable text drops the whole dispatch, including a
            // close request.
            if (percent != string.Empty)
            {
                if (!int.TryParse(percent, out intPercent))
                    return;
            }

            // An empty title closes the progress display whatever the percentage is.
            if(action == string.Empty) // Close Progress
            {
                Output.OutputCommand(user, "progressClose");
                return;
            }

            // Converts the whole-number percentage to a fraction; 45 becomes 0.45, and values
            // above 100 are not clamped.
            double dPercent = intPercent / 100.0;

            Output.OutputCommand(user, "progress", new
            {
                percent = dPercent,
                message = message,
                title = action,
                forceRefresh = forceRefresh
            });
        }
    }
}
