/*
 * Holds the email and password sent to log in.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class LoginRequestModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
