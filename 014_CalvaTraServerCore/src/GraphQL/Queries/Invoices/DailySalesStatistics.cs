namespace CalvaTra.Server.Core.GraphQL.Queries.Invoices
{
    /// <summary>The sales of one day: the leading item and account by quantity and by amount, and the totals.</summary>
    public class DailySalesStatistics
    {
        public DailySalesStatistics(QuantityAndAmount mostQuantityCategory, QuantityAndAmount mostAmountCategory, QuantityAndAmount mostQuantityAccount, QuantityAndAmount mostAmountAccount)
        {
            MostQuantityCategory = mostQuantityCategory;
            MostAmountCategory = mostAmountCategory;
            MostQuantityAccount = mostQuantityAccount;
            MostAmountAccount = mostAmountAccount;
        }

        public QuantityAndAmount MostQuantityCategory { get; set; }
        public QuantityAndAmount MostAmountCategory { get; set; }
        public QuantityAndAmount MostQuantityAccount { get; set; }
        public QuantityAndAmount MostAmountAccount { get; set; }
        public int UniqueInvoiceCustomers { get; set; }
        public int Invoices { get; set; }
        public decimal InvoicesSum { get; set; }
    }

    /// <summary>A quantity and an amount sold under a name (an item or a GL account).</summary>
    public class QuantityAndAmount
    {
        public QuantityAndAmount(string name, string description, decimal quantity, decimal amount)
        {
            Name = name;
            Description = description;
            Quantity = quantity;
            Amount = amount;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
    }
}
