using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using CalvaTra.Server.Interfaces;
using CalvaTra.Cayan.Implementation;
using Newtonsoft.Json.Linq;

namespace CalvaTra.Cayan
{
    /// <summary>
    /// The line-item display of a user's invoice on the Genius device. Update shows the lines of
    /// the invoice table as an order on the device (the order is the invoice's number; a later
    /// Update replaces the lines), EndOrder ends the order with an outside payment type, Cancel
    /// cancels what the device shows. The invoice is read by its CRAM field numbers (001's Invoice
    /// and InvoiceDetail): Id (0) and TotalInvoice (11); per line ItemId (30), SellQuantity (31),
    /// SellPrice (35) and Amount (36); the item's Description (field 1 of the Item record) through
    /// the database. The device's requests run one after another in the background; the result
    /// polled is the device's answer to the last one, or to the first step it refused.
    /// </summary>
    public class LIDManager : ImplementationTaskResult<JToken>, ITrans
    {
        private const int OrderField = 0, TotalField = 11;
        private const int ItemField = 0, QuantityField = 1, PriceField = 5, AmountField = 6;
        private const int DescriptionField = 1;

        private readonly string url;
        private readonly string tableName;
        private readonly IDatabase database;
        private string order;

        public LIDManager(IUser user, string url, string tableName, IDatabase database)
        {
            User = user;
            this.url = url;
            this.tableName = tableName;
            this.database = database;
        }

        public bool Update()
        {
            var table = User[tableName];
            var number = (string)table[OrderField];
            var steps = new List<List<string>>();
            if (order == null)
                steps.Add(new List<string> { "Action=StartOrder", "Order=" + Encode(number) });
            else
                steps.Add(new List<string> { "Action=DeleteAllItems", "Order=" + Encode(order), "RetainPaymentData=false", "OrderTotal=0.00", "OrderTax=0.00" });
            order = number;

            var lines = table.Items.Where(l => !string.IsNullOrWhiteSpace(l[ItemField])).ToList();
            var total = Number(table[TotalField]);
            var tax = total - lines.Sum(l => Number(l[AmountField]));
            foreach (var line in lines)
            {
                var item = line[ItemField];
                var record = database.TryGetForeignTable(item);
                steps.Add(new List<string>
                {
                    "Action=AddItem",
                    "Order=" + Encode(order),
                    "Type=Sku",
                    "TypeValue=" + Encode(item),
                    "UPC=",
                    "Quantity=" + Encode(Number(line[QuantityField]).ToString("0.##", CultureInfo.InvariantCulture)),
                    "Description=" + Encode(record == null ? (string)item : (string)record[DescriptionField]),
                    "Amount=" + Number(line[PriceField]).ToString("0.00", CultureInfo.InvariantCulture),
                    "TaxAmount=0.00",
                    "OrderTotal=" + total.ToString("0.00", CultureInfo.InvariantCulture),
                    "OrderTax=" + tax.ToString("0.00", CultureInfo.InvariantCulture)
                });
            }

            Run(steps);
            return true;
        }

        public bool EndOrder(string paymentType)
        {
            Run(new List<List<string>> { new List<string> { "Action=EndOrder", "Order=" + Encode(order), "ExternalPaymentType=" + Encode(paymentType) } });
            return true;
        }

        /// <summary>
        /// Cancels at once (after the requests under way) and tells whether the device cancelled.
        /// </summary>
        public bool Cancel()
        {
            Wait(TaskResult);
            var answer = new Implementation.LineItemDisplay(User, url, new List<string> { "Action=Cancel" }).TaskResult.Result;
            return (string)answer["Status"] == "Cancelled";
        }

        private void Run(List<List<string>> steps)
        {
            var previous = TaskResult;
            TaskResult = Task.Factory.StartNew(() =>
            {
                Wait(previous);
                JToken answer = null;
                foreach (var step in steps)
                {
                    answer = new Implementation.LineItemDisplay(User, url, step).TaskResult.Result;
                    if ((string)answer["Status"] != "Success")
                        break;
                }
                return answer;
            }, TaskCreationOptions.LongRunning);
        }

        private static void Wait(Task task)
        {
            if (task == null)
                return;
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
                // its error was the result of the earlier call
            }
        }

        private static decimal Number(string value)
        {
            decimal number;
            return decimal.TryParse((value ?? string.Empty).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number : 0m;
        }

        private static string Encode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
