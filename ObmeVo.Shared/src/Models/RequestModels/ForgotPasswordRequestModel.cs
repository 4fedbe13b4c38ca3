/*
 * Carries only the email address for a forgotten-password request.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class ForgotPasswordRequestModel
    {
        public string Email { get; set; }
    }
}
