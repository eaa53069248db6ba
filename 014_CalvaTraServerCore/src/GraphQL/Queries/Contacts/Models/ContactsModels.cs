namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Models
{
    /// <summary>A count or amount under an id (a month, a region, ...).</summary>
    public class StatisticValue
    {
        public StatisticValue()
        {
        }

        public StatisticValue(string id, long value)
        {
            Id = id;
            Value = value;
        }

        public string Id { get; set; }
        public long Value { get; set; }
    }

    /// <summary>A count under an id, with a label to show.</summary>
    public class LabeledStatisticValue
    {
        public LabeledStatisticValue(string label, long value, string id)
        {
            Label = label;
            Value = value;
            Id = id;
        }

        public string Label { get; set; }
        public long Value { get; set; }
        public string Id { get; set; }
    }

    /// <summary>Sales of one customer in a period, with the customer's first location.</summary>
    public class CustomerSalesStatistic
    {
        public int Total { get; set; }
        public string CustomerName { get; set; }
        public int Invoices { get; set; }
        public double CoordinateX { get; set; }
        public double CoordinateY { get; set; }
    }

    /// <summary>Which sales documents customerInvoiceStatistics reads.</summary>
    public enum SalesType
    {
        Invoice,
        WorkOrder
    }
}
