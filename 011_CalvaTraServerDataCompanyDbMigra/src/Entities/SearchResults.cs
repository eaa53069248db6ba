namespace CalvaTra.Server.Data.Entities
{
    /// <summary>A row of the dispatcher's rental search (raw SQL; the coordinates come back as text).</summary>
    public class RentalSearchResult
    {
        public string Id { get; set; }
        public long Number { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>A row of the dispatcher's work order search.</summary>
    public class WorkOrderSearchResult
    {
        public long Id { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
    }

    /// <summary>A row of the dispatcher's invoice search.</summary>
    public class InvoiceSearchResult
    {
        public long Id { get; set; }
        public string Lattitude { get; set; }
        public string Longitude { get; set; }
    }
}
