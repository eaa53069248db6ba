namespace CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models.Statistics
{
    /// <summary>Counts of dispatches by the status of their load (dispatchingLoadsStatuses).</summary>
    public class LoadsStatuses
    {
        public int Loaded { get; set; }
        public int TruckAssigned { get; set; }
        public int Delivered { get; set; }
        public int Unassigned { get; set; }
    }

    /// <summary>An item id with the number of dispatch lines that name it.</summary>
    public class PopularEquipment
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }

    /// <summary>Dispatches of one weekday: last week, four weeks ago and a year ago.</summary>
    public class HistoricLoads
    {
        public string Label { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }

    /// <summary>Dispatch dates ending on one weekday of the coming week, by kind.</summary>
    public class DailyLoad
    {
        public string Day { get; set; }
        public int Invoices { get; set; }
        public int Rentals { get; set; }
        public int WorkOrders { get; set; }
    }
}
