/*
 * Shares static values: the stored login response and the API base address.
 */
using ObmeVo.Shared.Models.ResponseModels;

namespace ObmeVo.Mobile.Pages
{
    public static class Constants
    {
        /// <summary>
        /// Null until some code assigns it.
        /// </summary>
        public static LoginResponseModel UserInfo;

        public static string BASEURI = "https://api.fieldservice.example/api/";
    }
}
