namespace CalvaTra.DataModels.Rentals
{
    public enum CustomerAddressType
    {
        Shipping,
        Billing,
        Delivery,
        Jobsite
    }
    public enum NoteTypes
    {
        Pickup,
        Delivery,
        General,
        // The agreement's "other" notes are the general notes (RentalsService saves them as General).
        Other = General
    }
    public enum RentalMaintenancePriority
    {
        OnNextMaintenance,
        BeforeNextRental
    }
    public enum RentalServiceStatus
    {
        /// <summary>
        /// Underscores stay part of the member names, so any string form of these values keeps
        /// them.
        /// </summary>
        Ready_to_Go,
        Needs_Serviced,
        Out_of_Service,
        Rented,
        Available,
        Warning,
        Good,
        Cleaning
    }
    public enum RentalStatus
    {
        /// <summary>
        /// Not_Set is first, so it is the zero default for an unassigned rental status.
        /// </summary>
        Not_Set,
        // The rental pages send and filter these by number: 1 reserved (to deliver), 3 active (delivered),
        // 4 checked in (picked up), 5 written out, 6 cancelled.
        Reserved,
        Booked,
        Active,
        CheckedIn,
        WrittenOut,
        Cancelled,
        VoucherQuote,
        QuoteSent,
        InProgress
    }
    public enum RentalType
    {
        Delivery,
        Pickup,
        /// <summary>
        /// NotSet is last here, unlike Not_Set in RentalStatus, so the zero default of RentalType
        /// is Delivery.
        /// </summary>
        NotSet
    }
}
