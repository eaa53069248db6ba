/*
 * Builds the point-of-sale XML body for a customer status lookup from a Request, then runs it
 * through an IActivityProcessor and hands the XML reply to CustomerStatusResponse.Parse. IActivity
 * is the contract an activity meets: it exposes the Request it was built from and renders itself
 * as an XElement.
 */
using System.Threading.Tasks;
using System.Xml.Linq;

namespace CalvaTra.ELVOVO.API
{
    public class CustomerStatus : IActivity
    {
        public Request Request { get; private set; }
        public CustomerStatus(Request request)
        {
            this.Request = request;
        }

        public XElement Render()
        {
            return PosXml.Body("CustomerStatus",
                new XElement(PosXml.Pos + "merchantNumber", Request.MerchantID),
                new XElement(PosXml.Pos + "terminalNumber", Request.TerminalID),
                new XElement(PosXml.Pos + "customer",
                    new XElement(PosXml.Pos + "accountNumber", Request.CardNumber),
                    new XElement(PosXml.Pos + "accountType", Request.CardType)));
        }

        /// <summary>
        /// Static entry point that wraps the request in a new CustomerStatus, so the processor can
        /// call Render on it.
        /// </summary>
        public async static Task<CustomerStatusResponse> ProcessStatus(Request request, IActivityProcessor processor)
        {
            return CustomerStatusResponse.Parse(await processor.Process(new CustomerStatus(request)));
        }
    }

    public interface IActivity
    {
        Request Request { get; }
        XElement Render();
    }
}
