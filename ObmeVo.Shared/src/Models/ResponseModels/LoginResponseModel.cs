using ObmeVo.Shared.Entities;

namespace ObmeVo.Shared.Models.ResponseModels
{
    /// <summary>
    /// The signed-in user as the app keeps it: session token, profile, credit left and the package
    /// bought last.
    /// </summary>
    public class LoginResponseModel
    {
        public string Token { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string ProfileImgUrl { get; set; }
        public string Phone { get; set; }
        public string Ip { get; set; }
        public int Age { get; set; }
        public int Credit { get; set; }
        public Package Package { get; set; }
    }
}
