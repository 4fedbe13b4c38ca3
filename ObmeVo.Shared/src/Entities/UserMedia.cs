/*
 * Links a user to a media record by their ids; the User navigation is left out of JSON output.
 */
using ObmeVo.Shared.Utilities;
using Newtonsoft.Json;

namespace ObmeVo.Shared.Entities
{
    public class UserMedia : BaseEntity
    {
        public int UserId { get; set; }

        [JsonIgnore]
        public User User { get; set; }

        public int MediaId { get; set; }
        public Media Media { get; set; }
    }
}
