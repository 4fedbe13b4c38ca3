using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    /// <summary>
    /// Account of one app user, with the credit left and the package bought last.
    /// </summary>
    public class User : BaseEntity
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
