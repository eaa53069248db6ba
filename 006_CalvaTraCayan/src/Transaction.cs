using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Implementation;
using CalvaTra.Cayan.Transport;

namespace CalvaTra.Cayan
{
    /// <summary>
    /// A card transaction on the Genius device: staged with the Transport service, which gives its
    /// transport and validation keys, then run on the device with the transport key (or keyed in,
    /// or cancelled); also a signature capture on the device. Every step runs in the background;
    /// the result polled is the service's answer while staging, else the device's JSON answer.
    /// </summary>
    public class Transaction : ImplementationTaskResult<object>, ITrans
    {
        private readonly httpHelpers http = new httpHelpers();
        private Task<object> initiating;

        public Transaction(IUser user)
        {
            User = user;
        }

        /// <summary>
        /// Stages the transaction. The amounts are decimal text ("12.50"; a blank tax amount is
        /// none); forceDuplicate and defaultSwiped are Y/N flags.
        /// </summary>
        public Transaction(IUser user, string merchantName, string merchantSiteId, string merchantKey, string transType, string amount, string clerkId, string orderNumber, string DBA, string softwareName, string softwareVersion, string terminalId, string transactionId, string forceDuplicate, string customerCode, string PONumber, string taxAmount, string cardholder, string addressLine1, string zipId, string redirectLocation, string defaultSwiped)
            : this(user)
        {
            var request = new TransportRequest
            {
                TransactionType = transType,
                Amount = decimal.Parse(amount, NumberStyles.Number, CultureInfo.InvariantCulture),
                ClerkId = clerkId,
                OrderNumber = orderNumber,
                Dba = DBA,
                SoftwareName = softwareName,
                SoftwareVersion = softwareVersion,
                TerminalId = terminalId,
                TransactionId = transactionId,
                ForceDuplicate = IsYes(forceDuplicate),
                CustomerCode = customerCode,
                PoNumber = PONumber,
                TaxAmount = string.IsNullOrWhiteSpace(taxAmount) ? 0m : decimal.Parse(taxAmount, NumberStyles.Number, CultureInfo.InvariantCulture),
                Cardholder = cardholder,
                AddressLine1 = addressLine1,
                Zip = zipId,
                RedirectLocation = redirectLocation,
                EntryMode = IsYes(defaultSwiped) ? EntryMode.Swiped : EntryMode.Undefined
            };

            Status = TransStatus.Staging;
            var client = new TransportServiceSoapClient("TransportServiceSoap");
            TaskResult = Task.Factory.StartNew<object>(() =>
            {
                var response = client.CreateTransaction(merchantName, merchantSiteId, merchantKey, request);
                if (string.IsNullOrEmpty(response.TransportKey))
                    throw new InvalidOperationException(string.Join(" ", (response.Messages ?? new TransportMessage[0]).Select(m => m.Field + ": " + m.Information)));
                Response = response;
                return response;
            }, TaskCreationOptions.LongRunning);
        }

        public TransStatus Status { get; private set; }

        /// <summary>
        /// The Transport service's answer once staging has succeeded.
        /// </summary>
        public TransportResponse Response { get; private set; }

        public string GetTransportKey()
        {
            return Response == null ? string.Empty : Response.TransportKey;
        }

        public string GetValidationKey()
        {
            return Response == null ? string.Empty : Response.ValidationKey;
        }

        /// <summary>
        /// Runs the staged transaction on the device; the device answers when the transaction ends.
        /// </summary>
        public void Initiate(string url, string key)
        {
            Status = TransStatus.Initiating;
            initiating = Get(url, "TransportKey=" + Uri.EscapeDataString(key ?? string.Empty));
            TaskResult = initiating;
        }

        /// <summary>
        /// Switches the device to keyed entry.
        /// </summary>
        public void InitiateKeyed(string url)
        {
            TaskResult = ThenInitiated(Get(url, "Action=InitiateKeyedEntry"));
        }

        public void Cancel(string url)
        {
            Status = TransStatus.Canceling;
            TaskResult = ThenInitiated(Get(url, "Action=Cancel"));
        }

        public void GetSignature(string url, List<string> parameters)
        {
            Status = TransStatus.CapturingSignature;
            TaskResult = Get(url, string.Join("&", parameters));
        }

        /// <summary>
        /// The device answers a keyed-entry or cancel request at once and the initiated transaction
        /// when it ends; the transaction's answer is then the result.
        /// </summary>
        private Task<object> ThenInitiated(Task<object> request)
        {
            var pending = initiating;
            if (pending == null)
                return request;
            return request.ContinueWith(r =>
            {
                var answer = r.Result;
                return pending.Result;
            }, TaskContinuationOptions.LongRunning);
        }

        private Task<object> Get(string url, string query)
        {
            var user = User;
            return Task.Factory.StartNew<object>(() => http.GetJToken(user, string.Format("{0}?{1}&Format=JSON", url, query)), TaskCreationOptions.LongRunning);
        }

        private static bool IsYes(string flag)
        {
            flag = (flag ?? string.Empty).Trim();
            return flag.Equals("Y", StringComparison.OrdinalIgnoreCase) || flag.Equals("YES", StringComparison.OrdinalIgnoreCase) || flag.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || flag == "1";
        }
    }
}
