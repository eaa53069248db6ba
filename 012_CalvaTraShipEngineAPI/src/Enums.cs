using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CalvaTra.ShipEngine.API
{

    /// <summary>
    /// Validation levels for checking and/or cleansing addresses
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ValidateAddress
    {
        /// <summary>
        /// Does not verify, if the address is a real address.
        /// </summary>
        [EnumMember(Value = "no_validation")]
        NoValidation,
        /// <summary>
        /// Checks the address against the city, state and zip code. This level does not validate if the street is a real street or if the street number is valid for that address.
        /// </summary>
        [EnumMember(Value = "validate_only")]
        ValidateOnly,
        /// <summary>
        ///  Checks the address against the city, state and zip code. It will try to match the address against an existing street in our database, and checks that the street number is "odd or even" on the correct side of the street.
        ///If there is a match, the address will be "cleaned" or "normalized" e.g. zip codes will be given the 4 digit extension if applicable and accuracy will be increased to "zip +4"
        /// </summary>
        [EnumMember(Value = "validate_and_clean")]
        ValidateAndClean
    }

    /// <summary>
    /// Specifies the format type that the label should be created in. Currently only PDF is supported.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LabelFormat
    {
        /// <summary>
        /// Only member, so default(LabelFormat) is Pdf.
        /// </summary>
        [EnumMember(Value="pdf")]
        Pdf
    }

    /// <summary>
    /// currency codes
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CurrencyType
    {
        /// <summary>
        /// StringEnumConverter writes the EnumMember value, so CurrencyType.USD goes out as "usd".
        /// Changing a Value changes what is sent, while renaming a member does not.
        /// </summary>
        [EnumMember(Value ="usd")]
        USD,
        [EnumMember(Value ="cad")]
        CAD,
        [EnumMember(Value = "aud")]
        AUD,
        [EnumMember(Value = "gbp")]
        GBP,
        [EnumMember(Value = "eur")]
        EUR,
    }

    /// <summary>
    /// Type of items being shipped
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomsContents
    {
        /// <summary>
        /// Gift is the default value 0, so an unset Contents is sent as "gift".
        /// </summary>
        [EnumMember(Value ="gift")]
        Gift,
        [EnumMember(Value ="merchandise")]
        Merchandise,
        [EnumMember(Value ="returned_goods")]
        ReturnedGoods,
        [EnumMember(Value ="documents")]
        Documents,
        [EnumMember(Value ="sample")]
        Sample
    }

    /// <summary>
    /// What to do with the item being sent internationally, if the item is never delivered.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomsNonDelivery
    {
        /// <summary>
        /// TreatAsAbandoned is the default value 0, so an unset NonDelivery is sent as
        /// "treat_as_abandoned", not a return.
        /// </summary>
        [EnumMember(Value ="treat_as_abandoned")]
        TreatAsAbandoned,
        [EnumMember(Value ="return_to_sender")]
        ReturnToSender
    }

    /// <summary>
    /// Unit of dimension measurement.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DimensionsUnit
    {
        /// <summary>
        /// Inch is the default, so unset dimensions are sent as "inch".
        /// </summary>
        [EnumMember(Value= "inch")]
        Inch,
        [EnumMember(Value= "centimeter")]
        Centimeter
    }

    /// <summary>
    /// The target weight unit.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum WeightUnit
    {
        /// <summary>
        /// Pound is the default, so an unset weight unit is sent as "pound". Reading any string
        /// without a matching EnumMember throws.
        /// </summary>
        [EnumMember(Value ="pound")]
        Pound,
        [EnumMember(Value ="ounce")]
        Ounce,
        [EnumMember(Value="gram")]
        Gram
    }
}
