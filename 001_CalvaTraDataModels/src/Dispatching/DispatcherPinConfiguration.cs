/*
 * Ties a user's pin Type and Expression to a color, an icon and a nullable Opacity, each
 * referenced both as an object and by id.
 */
using System;

namespace CalvaTra.DataModels.Dispatching
{
    public class DispatcherPinConfiguration : BaseModel
    {
        public string UserId { get; set; }
        public string Type { get; set; }
        public DispatcherPinColor Color { get; set; }
        public string ColorId { get; set; }
        public DispatcherPinIcon Icon { get; set; }
        public string IconId { get; set; }
        public decimal? Opacity { get; set; }
        public string Expression { get; set; }

        public int Priority { get; set; }
    }
}
