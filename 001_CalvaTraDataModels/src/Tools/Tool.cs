/*
 * A named tool record, optionally owned by a customer through CustomerId and Customer. It holds
 * the customer's own tool number, maker, model, serial number and date code.
 */
using System;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.Tools
{
  public class Tool : BaseNamedModel
  {
    public string CustomerId { get; set; }
    public string CustomerToolId { get; set; }
    public Customer Customer { get; set; }
    public string Manufacturer { get; set; }
    public string Model { get; set; }
    public string Description { get; set; }
    public string Type { get; set; }
    public string SerialNumber { get; set; }
    public string DateCode { get; set; }
    /// <summary>
    /// Non-nullable, so an unset purchase date is DateTime.MinValue.
    /// </summary>
    public DateTime Purchased { get; set; }
  }
}
