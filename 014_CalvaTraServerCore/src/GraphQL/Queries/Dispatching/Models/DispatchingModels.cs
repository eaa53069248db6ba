using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.WorkOrders;

namespace CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models
{
    /// <summary>One hit of dispatchingSearch: a rental, a work order or an invoice.</summary>
    public class SearchResult
    {
        public Rental Rental { get; set; }
        public WorkOrder WorkOrder { get; set; }
        public Invoice Invoice { get; set; }
    }

    /// <summary>A stop of a load's route.</summary>
    public class Coordinates
    {
        public Coordinates()
        {
        }

        public Coordinates(double lat, double @long, DateTime date, string address)
        {
            Lat = lat;
            Long = @long;
            Date = date;
            Address = address;
        }

        public double Lat { get; set; }
        public double Long { get; set; }
        public DateTime Date { get; set; }
        public string Address { get; set; }
    }

    /// <summary>The colour, icon and opacity the pin rules give one shipment.</summary>
    public class PinDetailsDTO
    {
        public decimal? Opacity { get; set; }
        public DispatcherPinColor Color { get; set; }
        public int? ColorPriority { get; set; }
        public DispatcherPinIcon Icon { get; set; }
        public int? IconPriority { get; set; }
    }

    /// <summary>A pin of the dispatcher map (dispatcherMapResult).</summary>
    public class PointOfInterest
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public List<ITransactionShipment> TransactionShipments { get; set; } = new List<ITransactionShipment>();
        public List<PinDetailsDTO> PinDetails { get; set; } = new List<PinDetailsDTO>();
    }
}
