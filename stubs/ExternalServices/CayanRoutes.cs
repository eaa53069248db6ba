// Stand-in for Cayan's outside services as CalvaTra's Cayan plug-in (006) calls them: the MerchantWARE 4
// SOAP web services Credit (Refund, RepeatSale, Void), Giftcard (ActivateCardKeyed, AddValueKeyed,
// BalanceInquiryKeyed), Genius Reporting (DetailsByTransportKey) and Transport (CreateTransaction), and
// the Genius customer-facing device's HTTP JSON calls (Status, initiate by TransportKey,
// InitiateKeyedEntry, Cancel, GetSignature and the line-item display actions StartOrder, AddItem,
// DeleteAllItems, EndOrder). Every answer is computed from the request and from the merchants, cards and
// devices a caller or test registers under /cayan/_data (never a fixed reply).
//   SOAP:   POST /cayan/credit, /cayan/giftcard, /cayan/reporting, /cayan/transport (the operation is the body's element)
//   device: GET  /cayan/devices/{id}/v2/pos?Action=...&Format=JSON
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CalvaTra.Stubs.ExternalServices
{
    public static class CayanRoutes
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions();

        /// <summary>How long an initiated transaction waits on the device for a card or a cancel.</summary>
        public static TimeSpan DeviceWait { get; set; } = TimeSpan.FromMinutes(2);

        public static void Map(RouteGroupBuilder group)
        {
            var store = new CayanStore();

            var data = group.MapGroup("/_data");
            data.MapPost("/merchants", (CayanMerchant merchant) => { store.AddMerchant(merchant); return Results.NoContent(); });
            data.MapPost("/cards", (CayanCard card) => { store.AddCard(card); return Results.NoContent(); });
            data.MapPost("/devices", (CayanDevice device) => { store.AddDevice(device); return Results.NoContent(); });
            data.MapGet("/devices/{id}", (string id) =>
            {
                var device = store.FindDevice(id);
                if (device == null) return Results.NotFound();
                lock (store.Gate)
                    return Results.Json(new { device.Order, device.OrderActive, device.EndedWith, device.OrderTotal, device.OrderTax, Items = device.Items.ToList() }, Json);
            });

            group.MapPost("/{service}", async (string service, HttpRequest request) =>
            {
                var document = await XDocument.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
                var operation = document.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
                if (operation == null) return Fault("Client", "No SOAP body");
                var merchant = store.FindMerchant(Arg(operation, "merchantName") ?? Arg(operation, "Name"),
                    Arg(operation, "merchantSiteId") ?? Arg(operation, "SiteID"), Arg(operation, "merchantKey") ?? Arg(operation, "Key"));

                switch (service.ToLowerInvariant() + "/" + operation.Name.LocalName)
                {
                    case "credit/RepeatSale":
                    case "credit/Refund":
                    case "credit/Void":
                        return Reply(operation, Credit(store, merchant, operation));
                    case "giftcard/ActivateCardKeyed":
                    case "giftcard/AddValueKeyed":
                    case "giftcard/BalanceInquiryKeyed":
                        return Reply(operation, Gift(store, merchant, operation));
                    case "reporting/DetailsByTransportKey":
                        return Reply(operation, Details(store, merchant, Arg(operation, "TransportKey")));
                    case "transport/CreateTransaction":
                        return Reply(operation, CreateTransaction(store, merchant, operation));
                    default:
                        return Fault("Client", "Unknown operation " + operation.Name.LocalName + " of " + service);
                }
            });

            group.MapGet("/devices/{id}/v2/pos", async (string id, HttpRequest request) =>
            {
                var device = store.FindDevice(id);
                if (device == null) return Results.NotFound();
                var query = request.Query;
                if (query.ContainsKey("TransportKey"))
                    return Results.Json(await Initiate(store, device, query["TransportKey"]), Json);
                return Results.Json(DeviceAction(store, device, query["Action"].ToString(), query), Json);
            });
        }

        private static string Arg(XElement parent, string name)
        {
            return parent.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
        }

        // --- SOAP services ---------------------------------------------------------------------

        private static IEnumerable<(string, object)> Credit(CayanStore store, CayanMerchant merchant, XElement operation)
        {
            if (merchant == null)
                return new (string, object)[] { ("ApprovalStatus", "FAILED;1001;INVALID CREDENTIALS"), ("ErrorMessage", "Invalid credentials") };

            var original = store.FindTransaction(Arg(operation, "token"));
            var invoice = Arg(operation, "invoiceNumber");
            var amount = CayanStore.ParseMoney(Arg(operation, "overrideAmount"));
            CayanTransaction result;
            if (original == null || !original.Approved)
                return new (string, object)[] { ("ApprovalStatus", "DECLINED;1012;INVALID TOKEN"), ("ErrorMessage", "Invalid token"), ("InvoiceNumber", invoice) };
            switch (operation.Name.LocalName)
            {
                case "RepeatSale":
                    result = store.Charge("SALE", original.CardNumber, amount ?? original.Amount, invoice, "MANUAL");
                    break;
                case "Refund":
                    result = store.Refund(original, amount, invoice);
                    break;
                default:
                    result = store.Void(original);
                    break;
            }

            return new (string, object)[]
            {
                ("AmountApproved", result.Approved ? CayanStore.Money(result.Amount) : "0.00"),
                ("ApprovalStatus", result.Status),
                ("AuthorizationCode", result.AuthorizationCode),
                ("Cardholder", result.Cardholder),
                ("CardNumber", result.MaskedCard),
                ("CardType", CayanStore.PaymentType(result.CardNumber)),
                ("EntryMode", result.EntryMode),
                ("ErrorMessage", result.ErrorMessage),
                ("InvoiceNumber", result.InvoiceNumber),
                ("Token", result.Token),
                ("TransactionDate", result.Date.ToString("M/d/yyyy h:mm:ss tt")),
                ("TransactionType", result.Type)
            };
        }

        private static IEnumerable<(string, object)> Gift(CayanStore store, CayanMerchant merchant, XElement operation)
        {
            var card = Arg(operation, "cardNumber");
            var invoice = Arg(operation, "invoiceNumber");
            var extraData = Arg(operation, "extraData");
            if (merchant == null)
                return new (string, object)[] { ("ApprovalStatus", "FAILED;1001;INVALID CREDENTIALS"), ("ErrorMessage", "Invalid credentials") };

            var amount = CayanStore.ParseMoney(Arg(operation, "amount"));
            string status = "APPROVED", error = null;
            lock (store.Gate)
            {
                var balance = store.GiftBalance(card);
                if (operation.Name.LocalName == "ActivateCardKeyed")
                {
                    if (balance != null) { status = "DECLINED;1201;CARD ALREADY ACTIVE"; error = "Card already active"; }
                    else if (string.IsNullOrEmpty(card) || !card.All(char.IsDigit)) { status = "DECLINED;1012;INVALID CARD"; error = "Invalid card"; }
                    else if (amount == null || amount <= 0) { status = "DECLINED;1003;INVALID AMOUNT"; error = "Invalid amount"; }
                    else store.SetGiftBalance(card, amount.Value);
                }
                else if (balance == null) { status = "DECLINED;1202;CARD NOT ACTIVE"; error = "Card not active"; }
                else if (operation.Name.LocalName == "AddValueKeyed")
                {
                    if (amount == null || amount <= 0) { status = "DECLINED;1003;INVALID AMOUNT"; error = "Invalid amount"; }
                    else store.SetGiftBalance(card, balance.Value + amount.Value);
                }

                var fields = new List<(string, object)> { ("ApprovalStatus", status) };
                if (operation.Name.LocalName != "BalanceInquiryKeyed")
                    fields.Add(("AmountCharged", status == "APPROVED" ? CayanStore.Money(amount.Value) : "0.00"));
                var newBalance = store.GiftBalance(card);
                fields.Add(("CardBalance", newBalance == null ? "0.00" : CayanStore.Money(newBalance.Value)));
                fields.Add(("CardNumber", CayanStore.Mask(card)));
                fields.Add(("ErrorMessage", error));
                fields.Add(("ExtraData", extraData));
                fields.Add(("InvoiceNumber", invoice));
                if (operation.Name.LocalName != "BalanceInquiryKeyed" && status == "APPROVED")
                    fields.Add(("Token", Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant()));
                fields.Add(("TransactionDate", DateTime.Now.ToString("M/d/yyyy h:mm:ss tt")));
                return fields;
            }
        }

        private static IEnumerable<(string, object)> Details(CayanStore store, CayanMerchant merchant, string transportKey)
        {
            if (merchant == null)
                return new (string, object)[] { ("ErrorMessage", "Invalid credentials"), ("Status", "FAILED") };
            var staged = store.FindStaged(transportKey);
            if (staged == null || staged.Merchant != merchant)
                return new (string, object)[] { ("ErrorMessage", "Invalid TransportKey"), ("Status", "FAILED") };
            var result = staged.Result;
            if (result == null)
                return new (string, object)[] { ("ErrorMessage", "Transaction not completed"), ("Status", "UNKNOWN"), ("Amount", CayanStore.Money(staged.Amount)), ("InvoiceNumber", staged.OrderNumber) };

            return new (string, object)[]
            {
                ("ErrorMessage", result.ErrorMessage),
                ("ResponseType", "SINGLE"),
                ("Status", result.Approved ? "APPROVED" : "DECLINED"),
                ("TransactionType", result.Type),
                ("PaymentType", CayanStore.PaymentType(result.CardNumber)),
                ("EntryMode", result.EntryMode),
                ("Amount", CayanStore.Money(result.Amount)),
                ("AuthorizationCode", result.AuthorizationCode),
                ("Token", result.Token),
                ("InvoiceNumber", result.InvoiceNumber),
                ("CardNumber", result.MaskedCard),
                ("Cardholder", result.Cardholder),
                ("TransactionDate", result.Date.ToString("M/d/yyyy h:mm:ss tt")),
                ("SignatureType", "UNKNOWN")
            };
        }

        private static IEnumerable<(string, object)> CreateTransaction(CayanStore store, CayanMerchant merchant, XElement operation)
        {
            var request = operation.Elements().FirstOrDefault(e => e.Name.LocalName == "request");
            var amount = request == null ? null : CayanStore.ParseMoney(Arg(request, "Amount"));
            var type = request == null ? null : Arg(request, "TransactionType");
            string field = null, information = null;
            if (merchant == null) { field = "Credentials"; information = "Invalid credentials"; }
            else if (request == null) { field = "request"; information = "Missing request"; }
            else if (type != "SALE" && type != "REFUND") { field = "TransactionType"; information = "Invalid transaction type " + type; }
            else if (amount == null || amount <= 0) { field = "Amount"; information = "Amount must be greater than zero"; }
            if (field != null)
                return new (string, object)[] { ("Messages", new XElement[] { new XElement("Message", new XElement("Field", field), new XElement("Information", information)) }) };

            var staged = store.Stage(new CayanStaged
            {
                Merchant = merchant,
                TransactionType = type,
                Amount = amount.Value,
                OrderNumber = Arg(request, "OrderNumber"),
                Cardholder = Arg(request, "Cardholder")
            });
            return new (string, object)[] { ("TransportKey", staged.TransportKey), ("ValidationKey", staged.ValidationKey) };
        }

        /// <summary>
        /// The operation's answer: its "Response" element holding its "Result", in the operation's namespace.
        /// </summary>
        private static IResult Reply(XElement operation, IEnumerable<(string name, object value)> fields)
        {
            var ns = operation.Name.Namespace;
            var result = new XElement(ns + (operation.Name.LocalName + "Result"),
                fields.Where(f => f.value != null).Select(f => new XElement(ns + f.name, Qualify(ns, f.value))));
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(ns + (operation.Name.LocalName + "Response"), result)));
            return Results.Text(envelope.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
        }

        private static object Qualify(XNamespace ns, object value)
        {
            if (value is XElement[] elements)
                return elements.Select(e => new XElement(ns + e.Name.LocalName, e.Elements().Select(c => new XElement(ns + c.Name.LocalName, c.Value))));
            return value;
        }

        private static IResult Fault(string code, string text)
        {
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(Soap + "Fault", new XElement("faultcode", "soap:" + code), new XElement("faultstring", text))));
            return Results.Text(envelope.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", null, 500);
        }

        // --- Genius device -----------------------------------------------------------------------

        /// <summary>
        /// Runs a staged transaction: the card the customer presents (or keys in) is charged by the
        /// gateway's rule; the answer comes when the card is read or the POS cancels.
        /// </summary>
        private static async Task<object> Initiate(CayanStore store, CayanDevice device, string transportKey)
        {
            var staged = store.FindStaged(transportKey);
            if (staged == null || staged.Result != null)
                return new { Status = "Error", ResponseMessage = "Invalid TransportKey " + transportKey };

            TaskCompletionSource<object> pending;
            lock (store.Gate)
            {
                if (device.Pending != null)
                    return new { Status = "Denied", ResponseMessage = "Transaction in progress" };
                pending = device.Pending = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
                device.PendingTransaction = staged;
                device.KeyedEntry = null;
            }
            if (!string.IsNullOrEmpty(device.Card))
                Complete(store, device, device.Card, "SWIPE");

            var done = await Task.WhenAny(pending.Task, Task.Delay(DeviceWait));
            lock (store.Gate)
            {
                if (done != pending.Task)
                {
                    device.Pending = null;
                    device.PendingTransaction = null;
                    return new { Status = "TimedOut", TransportKey = transportKey, AmountApproved = "0.00" };
                }
            }
            return pending.Task.Result;
        }

        private static void Complete(CayanStore store, CayanDevice device, string card, string entryMode)
        {
            var staged = device.PendingTransaction;
            var result = store.Charge(staged.TransactionType, card, staged.Amount, staged.OrderNumber, entryMode);
            staged.Result = result;
            Finish(store, device, new
            {
                Status = result.Approved ? "APPROVED" : "DECLINED",
                AmountApproved = result.Approved ? CayanStore.Money(result.Amount) : "0.00",
                result.AuthorizationCode,
                result.Token,
                TransactionType = result.Type,
                AccountNumber = result.MaskedCard,
                Cardholder = result.Cardholder ?? staged.Cardholder,
                EntryMode = entryMode,
                PaymentType = CayanStore.PaymentType(card),
                staged.TransportKey,
                staged.ValidationKey,
                InvoiceNumber = staged.OrderNumber,
                TransactionDate = result.Date.ToString("M/d/yyyy h:mm:ss tt"),
                ErrorMessage = result.ErrorMessage ?? ""
            });
        }

        private static void Finish(CayanStore store, CayanDevice device, object answer)
        {
            TaskCompletionSource<object> pending;
            lock (store.Gate)
            {
                pending = device.Pending;
                device.Pending = null;
                device.PendingTransaction = null;
            }
            pending?.TrySetResult(answer);
        }

        private static object DeviceAction(CayanStore store, CayanDevice device, string action, IQueryCollection query)
        {
            string order = query["Order"];
            lock (store.Gate)
            {
                switch (action)
                {
                    case "Status":
                        return new
                        {
                            Status = "Online",
                            CurrentScreen = device.Pending != null ? "01" : device.OrderActive ? "02" : "00",
                            ResponseMessage = device.Pending != null ? "Transaction in progress" : device.OrderActive ? "Order " + device.Order : "Idle",
                            device.SerialNumber
                        };

                    case "InitiateKeyedEntry":
                        if (device.Pending == null)
                            return new { Status = "Denied", ResponseMessage = "No transaction in progress" };
                        device.KeyedEntry = "Keyed";
                        if (!string.IsNullOrEmpty(device.Card))
                            Task.Run(() => Complete(store, device, device.Card, "MANUAL"));
                        return new { Status = "Success", ResponseMessage = "" };

                    case "Cancel":
                        if (device.Pending != null)
                        {
                            var staged = device.PendingTransaction;
                            Task.Run(() => Finish(store, device, new { Status = "POSCancelled", AmountApproved = "0.00", staged.TransportKey, InvoiceNumber = staged.OrderNumber, ErrorMessage = "" }));
                            return new { Status = "Cancelled", ResponseMessage = "" };
                        }
                        if (device.OrderActive)
                        {
                            device.OrderActive = false;
                            device.Items.Clear();
                            return new { Status = "Cancelled", ResponseMessage = "Order " + device.Order + " cancelled" };
                        }
                        return new { Status = "Denied", ResponseMessage = "Nothing to cancel" };

                    case "GetSignature":
                        if (device.Pending != null)
                            return new { Status = "Denied", ResponseMessage = "Transaction in progress" };
                        if (string.IsNullOrEmpty(device.Signature))
                            return new { Status = "Denied", RequestID = query["RequestID"].ToString(), ResponseMessage = "Customer declined to sign" };
                        return new { Status = "Success", RequestID = query["RequestID"].ToString(), Title = query["Title"].ToString(), SignatureData = device.Signature };

                    case "StartOrder":
                        if (device.OrderActive && device.Order != order)
                            return new { Status = "Denied", ResponseMessage = "Order " + device.Order + " in progress" };
                        device.Order = order;
                        device.OrderActive = true;
                        device.EndedWith = null;
                        device.Items.Clear();
                        return new { Status = "Success", ResponseMessage = "", Order = order };

                    case "AddItem":
                    case "DeleteAllItems":
                    case "EndOrder":
                        if (!device.OrderActive || device.Order != order)
                            return new { Status = "Denied", ResponseMessage = "Order " + order + " is not active" };
                        if (action != "EndOrder")
                        {
                            device.OrderTotal = query["OrderTotal"];
                            device.OrderTax = query["OrderTax"];
                        }
                        if (action == "DeleteAllItems")
                            device.Items.Clear();
                        if (action == "EndOrder")
                        {
                            device.OrderActive = false;
                            device.EndedWith = query["ExternalPaymentType"];
                            return new { Status = "Success", ResponseMessage = "", Order = order };
                        }
                        if (action == "AddItem")
                        {
                            var item = new CayanItem
                            {
                                ItemId = device.Items.Count == 0 ? 1 : device.Items.Max(i => i.ItemId) + 1,
                                Sku = query["TypeValue"],
                                Description = query["Description"],
                                Quantity = query["Quantity"],
                                Amount = query["Amount"]
                            };
                            device.Items.Add(item);
                            return new { Status = "Success", ResponseMessage = "", item.ItemId, OrderTotal = device.OrderTotal, OrderTax = device.OrderTax };
                        }
                        return new { Status = "Success", ResponseMessage = "", Order = order };

                    default:
                        return new { Status = "Denied", ResponseMessage = "Unknown action " + action };
                }
            }
        }
    }
}
