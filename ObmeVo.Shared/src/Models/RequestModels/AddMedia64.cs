/*
 * Carries image data as a single string in BaseImageData.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class AddMedia64
    {
        public string BaseImageData { get; set; }
    }
}
