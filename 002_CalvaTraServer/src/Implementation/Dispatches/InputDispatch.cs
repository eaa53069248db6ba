/*
 * Turns an "li" dispatch into an "input" command naming a field and an optional maximum length.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("li")]
    class InputDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            if (data.Length < 1)
                return;

            var field = data[0] as string;
            if (field == null)
                return;
            
            // maxLength stays null unless the second value is a string holding a positive integer.
            // "0", "-5", "abc" or a numeric non-string value all leave it null, so the client gets
            // no limit.
            int? maxLength = null;
            var maxLengthValue = data.Length > 1 ? data[1] as string : null;
            int parsedValue;
            if (maxLengthValue != null && int.TryParse(maxLengthValue, out parsedValue) && parsedValue > 0)
                maxLength = parsedValue;



            Output.OutputCommand(user, "input", new
            {
                field = field,
                maxLength = maxLength
            });
        }
    }
}
