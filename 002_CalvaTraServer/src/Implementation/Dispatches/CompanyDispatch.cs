/*
 * Turns a "cs" dispatch into one of two client commands: "companyStart" when there is no usable
 * data, or "company" carrying a long id and a string name.
 */
using System.ComponentModel.Composition;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("cs")]
    class CompanyDispatch : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }

        public void Dispatch(IUser user, params object[] data)
        {
            // Any mix of nulls and boxed long zeros counts as no data; for example (0L, null)
            // sends "companyStart".
            if (data.Length == 0 || data.All((d) => d == null || (d is long && (long)d == 0)))
            {
                Output.OutputCommand(user, "companyStart");
                return;
            }

            if (data.Length < 2)
                return;

            // The id must arrive boxed as a long; an int or string id drops the dispatch silently.
            if (!(data[0] is long))
                return;

            var id = (long)data[0];

            var name = data[1] as string;
            if (name == null)
                return;


            Output.OutputCommand(user, "company", new
            {
                id = id,
                name = name
            });
        }
    }
}
