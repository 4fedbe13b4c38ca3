/*
 * Holds eight of User's profile fields; names, email, password, language, credit and package have
 * no property here.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    /// <summary>
    /// Profile fields the user can change.
    /// </summary>
    public class ChangeProfileRequestModel
    {
        public string Title { get; set; }
        public string ProfileImgUrl { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public int Age { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string IdentityNumber { get; set; }
    }
}
