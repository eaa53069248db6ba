/*
 * Holds one page of mapped records, the echoed draw counter, and the total and filtered row
 * counts.
 */
using System.Collections.Generic;

namespace CalvaTra.Server.Core.Areas.Users.Controllers
{
    public class EntriesResponse<TModel>
    {
        public int Draw { get; set; }

        public int RecordsTotal { get; set; }

        public int RecordsFiltered { get; set; }

        public List<TModel> Records { get; set; }
    }
}
