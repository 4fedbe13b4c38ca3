/*
 * Holds one user account's data and has no logic of its own. PackageId is nullable, so an account
 * can exist without a package, and nothing here bounds Credit or Age.
 */
using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    /// <summary>
    /// Account of one app user, with the credit left and the package bought last.
    /// </summary>
    public class User : BaseEntity
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LanguageCode { get; set; }
        public string Title { get; set; }
        public string ProfileImgUrl { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public int Age { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string IdentityNumber { get; set; }
        public int Credit { get; set; }
        public int? PackageId { get; set; }
        public Package Package { get; set; }
    }
}
