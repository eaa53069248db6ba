/*
 * Decodes a "ts" dispatch string whose first character chooses the command. "1" is followed by
 * comma-separated category names, sent as "tabCategories". "2" is followed by a letter index and
 * comma-separated tab entries, sent as "tabScreens" with each tab's state and name.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("ts")]
    class TabStripDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            // The cast throws if data[0] is not a string; any other leading character sends
            // nothing.
            var type = (string)data[0];
            if (type.StartsWith("1"))
            {
                var categories = type.Substring(1).Split(',');
                Output.OutputCommand(user, "tabCategories", categories);
            }
            else if (type.StartsWith("2"))
            {
                // The letter after "2" gives a zero-based index: 'A' is 0 and 'C' is 2.
                int index = (byte)type[1] - 'A';
                var tabInfos = type.Substring(2).Split(',');
                for (int i = 0; i < tabInfos.Count(); i++)
                {
                    // An entry starting with an apostrophe holds a three-digit decimal character
                    // code, which replaces those four characters; for example "'0651Main" becomes
                    // "A1Main".
                    if (tabInfos[i].Substring(0, 1) == "'")
                    {
                        tabInfos[i] = ((char)Convert.ToInt32(tabInfos[i].Substring(1, 3))).ToString() + tabInfos[i].Substring(4);
                    }
                }
                Output.OutputCommand(user, "tabScreens",
                    new
                    {
                        index = index,
                        tabs = tabInfos.Select(s => new
                        {
                            name = s.Substring(1).Replace("&&", "&"),
                            state = s.Substring(0, 1)
                        }).ToArray()
                    }
                );
            }
        }
    }
}
