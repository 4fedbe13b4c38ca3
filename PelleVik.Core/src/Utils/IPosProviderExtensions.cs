/*
 * Picks one of four provider URLs using two flags. For example, 3D Secure on and test mode on
 * gives TestRequestUrl3d.
 */
using PelleVik.Core.Interfaces;

namespace PelleVik.Core.Utils
{
    public static class IPosProviderExtensions
    {
        public static string GetRequestUrl(this IPosProvider posProvider)
        {
            if (posProvider.Is3dSecure)
            {
                return posProvider.IsInTestEnvironment ? posProvider.TestRequestUrl3d : posProvider.RequestUrl3d;
            }
            else
            {
                return posProvider.IsInTestEnvironment ? posProvider.TestRequestUrl : posProvider.RequestUrl;
            }
        }
    }
}
