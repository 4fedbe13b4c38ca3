/*
 * Wraps the full Package entity chosen when completing an order.
 */
using ObmeVo.Shared.Entities;

namespace ObmeVo.Shared.Models.RequestModels
{
    public class OrderCompalateRequestModel
    {
        public Package SelectedPackage { get; set; }
    }
}
