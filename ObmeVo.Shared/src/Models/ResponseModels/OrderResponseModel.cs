/*
 * Describes a purchase: the user and the package, each as entity and id, plus the purchase time
 * and a PurchaseCreditScore held as a double.
 */
using System;
using ObmeVo.Shared.Entities;

namespace ObmeVo.Shared.Models.ResponseModels
{
    public class OrderResponseModel
    {
        public User User { get; set; }
        public int UserId { get; set; }
        public Package Package { get; set; }
        public int PackageId { get; set; }
        public DateTime TimeOfPurchase { get; set; }
        public double PurchaseCreditScore { get; set; }
    }
}
