// Stand-in for the native runtime's dispatcher: the CRAM program's display calls, found by the
// name in each IDispatch part's Dispatch attribute.
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace LegacyServerHost
{
    [Export]
    public class Dispatcher
    {
        [ImportMany]
        public IEnumerable<System.Lazy<IDispatch, IDictionary<string, object>>> Dispatches { get; set; }

        /// <summary>
        /// False when no dispatch has this name.
        /// </summary>
        public bool Dispatch(IUser user, string name, params object[] data)
        {
            var dispatch = Dispatches.FirstOrDefault(d => d.Metadata.TryGetValue("Name", out var value) && (string)value == name);
            if (dispatch == null)
                return false;
            dispatch.Value.Dispatch(user, data);
            return true;
        }
    }
}
