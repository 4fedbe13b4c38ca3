namespace ObmeVo.Shared.Models.RequestModels
{
    /// <summary>
    /// New account: sign-in data, name, the consent given and the app's language.
    /// </summary>
    public class RegisterRequestModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public bool CheckContract { get; set; }
        public string LanguageCode { get; set; }
    }
}
