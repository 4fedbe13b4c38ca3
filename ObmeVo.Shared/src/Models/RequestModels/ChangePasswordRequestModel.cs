/*
 * Holds the current password and the new password, which is given twice.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class ChangePasswordRequestModel
    {
        public string Password { get; set; }
        public string NewPassword { get; set; }
        public string AgainNewPassword { get; set; }
    }
}
