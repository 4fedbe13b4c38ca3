/*
 * Request shape for a login record: the user's id and the login time.
 */
using System;

namespace ObmeVo.Shared.Models.RequestModels
{
    public class LoginLogRequestModel
    {
        public int UserId { get; set; }
        public DateTime LoginDate { get; set; }
    }
}
