/*
 * Holds a table identifier and a field index together as one value.
 */
namespace CalvaTra.Server
{
    internal struct FieldConverterKey
    {
        /// <summary>
        /// Null in a default-constructed instance, since struct fields start unset.
        /// </summary>
        public string TableId;

        public int FieldIndex;
    }

}
