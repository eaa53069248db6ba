/*
 * Chooses a payment flow from the sign of a request's amount. A negative amount becomes a credit.
 * A positive amount becomes a capture, preceded by an authorization when no authorization ID is
 * supplied. Zero calls no provider. Each step's response is flattened into a ProcessorResult,
 * whose constructor and setters are internal, so only this assembly creates and fills it.
 */
using System.Threading.Tasks;

namespace CalvaTra.ELVOVO.API
{
    public static class Processor
    {
        public static async Task<ProcessorResult> Process(Request request, IActivityProcessor processor)
        {
            // A negative amount such as -25.00 is sent as a credit, and only its message and
            // status are copied back.
            if (request.Amount < decimal.Zero)
            {
                CreditResponse credit = await Credit.ProcessCredit(request, processor);
                return new ProcessorResult()
                {
                    Message = credit.Message,
                    Status = credit.Status,
                };
            }

            if (request.Amount > decimal.Zero)
            {
                // A request that already has an AuthorizationID skips this step and goes straight
                // to capture.
                if (string.IsNullOrEmpty(request.AuthorizationID))
                {
                    AuthorizationResponse authorization = await Authorization.ProcessAuthorization(request, processor);
                    // Any status other than Success stops here, before capture, and returns the
                    // authorization's reference number and ID to the caller.
                    if (authorization.Status != ResponseStatus.Success)
                    {
                        return new ProcessorResult()
                        {
                            ReferenceID = authorization.ReferenceNumber,
                            AuthorizationID = authorization.AuthorizationID,
                            Message = authorization.Message,
                            Status = authorization.Status
                        };
                    }
                }

                CaptureResponse capture = await Capture.ProcessCapture(request, processor);
                return new ProcessorResult()
                {
                    Message = capture.Message,
                    Status = capture.Status,
                    AuthorizationID = request.AuthorizationID,
                    TermsAndConditions = capture.TermsAndConditions,
                    DbcDescription = capture.DbcDescription,
                    CreditPlanDescription = capture.CreditPlanDescription,
                    RepaymentTerms = capture.RepaymentTerms

                };
            }

            // Reached only when Amount is exactly zero, which is reported as Success without any
            // activity being processed.
            return new ProcessorResult()
            {
                Message = "No amount to process",
                Status = ResponseStatus.Success
            };
        }
    }

    public class ProcessorResult
    {
        internal ProcessorResult() { }

        public string AuthorizationID { get; internal set; }
        public string ReferenceID { get; internal set; }
        public string TermsAndConditions { get; internal set; }
        public string DbcDescription { get; internal set; }
        public string CreditPlanDescription { get; internal set; }
        public string Message { get; internal set; }
        public ResponseStatus Status { get; internal set; }
        public string RepaymentTerms { get; internal set; }
    }
}
