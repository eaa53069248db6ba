/*
 * Base for shipment lines tied to a sales transaction, exposed to GraphQL as an interface.
 */
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Sales;
using HotChocolate.Types;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Dispatching
{
    [InterfaceType]
    public class SalesTransactionShipment: BaseModel, ITransactionShipment
    {    
        public Shipment Shipment { get; set; }        
        public string ShipmentId { get; set; } 
        public Item Item { get; set; }        
        public string ItemId { get; set; } 
        /// <summary>
        /// Not mapped to the database, so it stays null unless code sets it after loading.
        /// </summary>
        [NotMapped]
        public ISalesTransaction SalesTransaction { get; set; }
    }
}
