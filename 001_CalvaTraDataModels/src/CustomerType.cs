/*
 * Enum telling shipping from billing customers; an unset field defaults to Shipping.
 */
namespace CalvaTra.DataModels {
    public enum CustomerType {
        Shipping,
        Billing
    }
}
