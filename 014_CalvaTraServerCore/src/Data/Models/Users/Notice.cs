/*
 * A message, with the time it takes effect and the time it expires.
 */
using System;
using CalvaTra.DataModels;

namespace CalvaTra.Server.Core.Data.Models.Users
{
    public class Notice : BaseModel
    {
        public DateTime Effective { get; set; }
        public DateTime Expires { get; set; }
        public string Message { get; set; }
    }
}
