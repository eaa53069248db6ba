/*
 * Abstracts sending a rendered activity and returning its XML reply as an awaitable task.
 */
using System.Threading.Tasks;
using System.Xml.Linq;

namespace CalvaTra.ELVOVO.API
{
    public interface IActivityProcessor
    {
        Task<XElement> Process(IActivity request);
    }
}
