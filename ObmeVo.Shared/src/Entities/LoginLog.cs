/*
 * Records one login of a user, linked by UserId, with the time of that login.
 */
using System;
using ObmeVo.Shared.Utilities;

namespace ObmeVo.Shared.Entities
{
    public class LoginLog:BaseEntity
    {
        public int UserId { get; set; }
        public User User { get; set; }
        public DateTime LoginDate { get; set; }
    }
}
