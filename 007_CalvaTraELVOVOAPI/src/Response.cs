/*
 * Turns a SOAP envelope from the point-of-sale service into a ResponseData holding a status, an
 * ID, a message and the PointOfSale element. Parse starts from Error and sets Success only once
 * the envelope, its body and the PointOfSale element are all found. Because the constructor is
 * private, instances come only from Parse.
 */
using System.Xml.Linq;

namespace CalvaTra.ELVOVO.API
{
    public class ResponseData
    {
        private ResponseData() { }
        
        public ResponseStatus Status { get; private set; }
        public string ID { get; private set; }
        public string Message { get; private set; }
        public XElement Body { get; private set; }

        public static ResponseData Parse(XElement data)
        {
            ResponseData response = new ResponseData();
            // Every early return below leaves the result as Error, with null ID and Body.
            response.Status = ResponseStatus.Error;

            if (data.Name != PosXml.Soap + "Envelope")
            {
                return response;
            }

            XElement body = data.Element(PosXml.Soap + "Body");
            if (body == null)
            {
                return response;
            }

            // A SOAP Fault yields Error. Message comes from faultDetails/errorDescription when
            // that path exists and is null otherwise.
            XElement fault = body.Element(PosXml.Soap + "Fault");
            if (fault != null)
            {
                XElement detail = fault.Element(PosXml.Soap + "detail");
                if (detail != null)
                {
                    XElement faults = detail.Element(PosXml.JdcFaults + "faultDetails");

                    if (faults != null)
                    {
                        response.Message = (string)faults.Element(PosXml.JdcFaults + "errorDescription");
                    }
                }
                return response;
            }

            XElement body1 = body.Element(PosXml.Pos+"PointOfSale");
            if (body1 == null)
            {
                return response;
            }

            response.Status = ResponseStatus.Success;
            // The explicit string casts give null for a missing element, so ID or Message may be
            // null even on Success.
            response.ID = (string)body1.Element(PosXml.Pos + "Id");
            response.Message = (string)body1.Element(PosXml.Pos + "statusMessage");
            response.Body = body1;
            return response;
        }
    }

    public enum ResponseStatus { Success, Review, Declined, Error }
}
