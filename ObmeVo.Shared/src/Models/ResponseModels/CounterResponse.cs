/*
 * Returns three counts: active users, total crops and crops made today.
 */
namespace ObmeVo.Shared.Models.ResponseModels
{
    public class CounterResponse
    {
        public int ActiveUser { get; set; }
        public int TotalCrop { get; set; }
        public int TodayCrop { get; set; }
    }
}
