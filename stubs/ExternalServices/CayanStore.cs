// Stand-in data for the Cayan route group of stubs/ExternalServices (CayanRoutes.cs): the merchants,
// credit cards and Genius devices a caller or test registers, and the transactions, gift cards and
// device orders that the requests make.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Stubs.ExternalServices
{
    public class CayanMerchant
    {
        public string Name { get; set; }
        public string SiteId { get; set; }
        public string Key { get; set; }
    }

    /// <summary>A credit card: sales are approved while they fit in its limit.</summary>
    public class CayanCard
    {
        public string Number { get; set; }
        public string Cardholder { get; set; }
        public decimal Limit { get; set; }
        public decimal Spent { get; set; }
    }

    /// <summary>A Genius device: the card a customer presents on it and the signature they give.</summary>
    public class CayanDevice
    {
        public string Id { get; set; }
        public string SerialNumber { get; set; }
        public string Card { get; set; }
        public string Signature { get; set; }

        // What the device shows
        public string Order { get; set; }
        public bool OrderActive { get; set; }
        public string EndedWith { get; set; }
        public List<CayanItem> Items { get; } = new List<CayanItem>();
        public string OrderTotal { get; set; }
        public string OrderTax { get; set; }
        public string KeyedEntry { get; set; }
        public TaskCompletionSource<object> Pending { get; set; }
        public CayanStaged PendingTransaction { get; set; }
    }

    public class CayanItem
    {
        public int ItemId { get; set; }
        public string Sku { get; set; }
        public string Description { get; set; }
        public string Quantity { get; set; }
        public string Amount { get; set; }
    }

    /// <summary>A transaction staged with the Transport service.</summary>
    public class CayanStaged
    {
        public string TransportKey { get; set; }
        public string ValidationKey { get; set; }
        public CayanMerchant Merchant { get; set; }
        public string TransactionType { get; set; }
        public decimal Amount { get; set; }
        public string OrderNumber { get; set; }
        public string Cardholder { get; set; }
        public CayanTransaction Result { get; set; }
    }

    /// <summary>A card transaction the gateway answered; approved ones have a token.</summary>
    public class CayanTransaction
    {
        public string Token { get; set; }
        public string Type { get; set; }
        public bool Approved { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public string CardNumber { get; set; }
        public string Cardholder { get; set; }
        public decimal Amount { get; set; }
        public decimal Refunded { get; set; }
        public bool Voided { get; set; }
        public string AuthorizationCode { get; set; }
        public string InvoiceNumber { get; set; }
        public string EntryMode { get; set; }
        public DateTime Date { get; set; }

        public string MaskedCard { get { return CayanStore.Mask(CardNumber); } }
    }

    public class CayanStore
    {
        public readonly object Gate = new object();
        private readonly List<CayanMerchant> merchants = new List<CayanMerchant>();
        private readonly Dictionary<string, CayanCard> cards = new Dictionary<string, CayanCard>();
        private readonly Dictionary<string, decimal> giftCards = new Dictionary<string, decimal>();
        private readonly Dictionary<string, CayanDevice> devices = new Dictionary<string, CayanDevice>();
        private readonly Dictionary<string, CayanStaged> staged = new Dictionary<string, CayanStaged>();
        private readonly Dictionary<string, CayanTransaction> transactions = new Dictionary<string, CayanTransaction>();

        public void AddMerchant(CayanMerchant merchant) { lock (Gate) merchants.Add(merchant); }
        public void AddCard(CayanCard card) { lock (Gate) cards[card.Number] = card; }
        public void AddDevice(CayanDevice device) { lock (Gate) devices[device.Id] = device; }

        public CayanMerchant FindMerchant(string name, string siteId, string key)
        {
            lock (Gate) return merchants.FirstOrDefault(m => m.Name == name && m.SiteId == siteId && m.Key == key);
        }

        public CayanDevice FindDevice(string id) { lock (Gate) return devices.TryGetValue(id, out var d) ? d : null; }
        public CayanStaged FindStaged(string transportKey) { lock (Gate) return transportKey != null && staged.TryGetValue(transportKey, out var s) ? s : null; }
        public CayanTransaction FindTransaction(string token) { lock (Gate) return token != null && transactions.TryGetValue(token, out var t) ? t : null; }

        public CayanStaged Stage(CayanStaged transaction)
        {
            transaction.TransportKey = Guid.NewGuid().ToString();
            transaction.ValidationKey = Guid.NewGuid().ToString();
            lock (Gate) staged[transaction.TransportKey] = transaction;
            return transaction;
        }

        /// <summary>
        /// A sale (or refund) of an amount on a card: a sale is approved while the card's limit holds
        /// it; unknown cards are declined.
        /// </summary>
        public CayanTransaction Charge(string type, string cardNumber, decimal amount, string invoice, string entryMode)
        {
            lock (Gate)
            {
                var transaction = new CayanTransaction { Type = type, CardNumber = cardNumber, Amount = amount, InvoiceNumber = invoice, EntryMode = entryMode, Date = DateTime.Now };
                if (cardNumber == null || !cards.TryGetValue(cardNumber, out var card))
                    return Decline(transaction, "1012", "INVALID CARD");
                transaction.Cardholder = card.Cardholder;
                if (amount <= 0)
                    return Decline(transaction, "1003", "INVALID AMOUNT");
                if (type == "SALE" && card.Spent + amount > card.Limit)
                    return Decline(transaction, "1024", "INSUFFICIENT FUNDS");
                card.Spent += type == "SALE" ? amount : -amount;
                return Approve(transaction);
            }
        }

        /// <summary>A refund of an earlier approved transaction: at most what is left of its amount.</summary>
        public CayanTransaction Refund(CayanTransaction original, decimal? amount, string invoice)
        {
            lock (Gate)
            {
                var refund = amount ?? original.Amount - original.Refunded;
                var transaction = new CayanTransaction { Type = "REFUND", CardNumber = original.CardNumber, Cardholder = original.Cardholder, Amount = refund, InvoiceNumber = invoice, EntryMode = original.EntryMode, Date = DateTime.Now };
                if (original.Voided || refund <= 0 || original.Refunded + refund > original.Amount)
                    return Decline(transaction, "1019", "REFUND EXCEEDS ORIGINAL");
                original.Refunded += refund;
                if (cards.TryGetValue(original.CardNumber, out var card))
                    card.Spent -= refund;
                return Approve(transaction);
            }
        }

        /// <summary>A void of an earlier approved transaction that nothing was refunded or voided from.</summary>
        public CayanTransaction Void(CayanTransaction original)
        {
            lock (Gate)
            {
                var transaction = new CayanTransaction { Type = "VOID", CardNumber = original.CardNumber, Cardholder = original.Cardholder, Amount = original.Amount, InvoiceNumber = original.InvoiceNumber, EntryMode = original.EntryMode, Date = DateTime.Now };
                if (original.Voided || original.Refunded > 0)
                    return Decline(transaction, "1015", "ALREADY VOIDED OR REFUNDED");
                original.Voided = true;
                if (original.Type == "SALE" && cards.TryGetValue(original.CardNumber, out var card))
                    card.Spent -= original.Amount;
                return Approve(transaction);
            }
        }

        /// <summary>Gift card balances: activation makes the card with the amount, value adds to it.</summary>
        public decimal? GiftBalance(string cardNumber) { lock (Gate) return cardNumber != null && giftCards.TryGetValue(cardNumber, out var b) ? b : (decimal?)null; }
        public void SetGiftBalance(string cardNumber, decimal balance) { lock (Gate) giftCards[cardNumber] = balance; }

        private CayanTransaction Approve(CayanTransaction transaction)
        {
            transaction.Approved = true;
            transaction.Status = "APPROVED";
            transaction.Token = Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
            transaction.AuthorizationCode = "A" + transaction.Token.Substring(0, 5);
            transactions[transaction.Token] = transaction;
            return transaction;
        }

        private static CayanTransaction Decline(CayanTransaction transaction, string code, string text)
        {
            transaction.Status = "DECLINED;" + code + ";" + text;
            transaction.ErrorMessage = text;
            return transaction;
        }

        public static string Mask(string number)
        {
            number = number ?? "";
            return number.Length <= 4 ? number : new string('*', number.Length - 4) + number.Substring(number.Length - 4);
        }

        public static string PaymentType(string number)
        {
            // Only the first digit decides here, so every number starting with 3 is AMEX, though
            // the card networks give AMEX only 34 and 37, and JCB and Diners numbers also start
            // with 3.
            switch ((number ?? "").FirstOrDefault())
            {
                case '3': return "AMEX";
                case '4': return "VISA";
                case '5': return "MASTERCARD";
                case '6': return "DISCOVER";
                default: return "UNKNOWN";
            }
        }

        public static string Money(decimal amount) { return amount.ToString("0.00", CultureInfo.InvariantCulture); }

        public static decimal? ParseMoney(string text)
        {
            return decimal.TryParse((text ?? "").Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : (decimal?)null;
        }
    }
}
