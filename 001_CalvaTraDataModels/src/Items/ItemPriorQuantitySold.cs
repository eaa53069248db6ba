/*
 * Defines the record under table key "1": an Id, Unused, Maximum and Minimum, all strings that
 * start null through null!.
 */
using System;

namespace CalvaTra.DataModels.Items
{
    [CramTable("1")]
    public class ItemPriorQuantitySold
    {
        [CramField(0)]
        public String Id { get; set; } = null!;

        [CramField(1)]
        public String Unused { get; set; } = null!;

        [CramField(2)]
        public String Maximum { get; set; } = null!;

        [CramField(3)]
        public String Minimum { get; set; } = null!;
    }
}
