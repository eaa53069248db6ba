namespace CalvaTra.DataModels.Deposits
{
    /// <summary>
    /// A card transaction (table credit_card_transaction); ScaleTicket.SignatureId points at it.
    /// </summary>
    [CramTable]
    public class CreditCardTransaction
    {
        [CramField(0)]
        public long Id { get; set; }
    }
}
