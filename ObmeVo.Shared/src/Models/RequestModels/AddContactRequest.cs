/*
 * Carries a contact message with the sender's name, email, GSM number and company name.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class AddContactRequest
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string GsmNumber { get; set; }
        public string Message { get; set; }
        public string CompanyName { get; set; }
    }
}
