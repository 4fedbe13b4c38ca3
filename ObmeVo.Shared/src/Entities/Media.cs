/*
 * Stores a media URL together with a UsedCredit count for that item.
 */
using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    public class Media : BaseEntity
    {
        public string MediaUrl { get; set; }
        public int UsedCredit { get; set; }
    }
}
