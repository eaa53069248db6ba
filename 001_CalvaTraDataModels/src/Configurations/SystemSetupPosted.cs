/*
 * Dated balance entry mapped to table "!#", where only Date and Balance carry CramField indexes.
 */
using System;

namespace CalvaTra.DataModels.Configurations
{
    [CramTable("!#")]
    public class SystemSetupPosted
    {
        public String Id { get; set; }

        [CramField(0)]
        public DateTime? Date { get; set; }

        [CramField(1)]
        public decimal? Balance { get; set; }
    }
}
