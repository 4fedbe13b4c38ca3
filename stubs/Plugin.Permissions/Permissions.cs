// Stand-in for the Plugin.Permissions package (not served by any registry): a permission is not
// granted until it is asked for; asking grants it, as a user tapping Allow.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Photos,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new AskedPermissions();
    }

    class AskedPermissions : IPermissions
    {
        readonly HashSet<Permission> _granted = new HashSet<Permission>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(_granted.Contains(permission) ? PermissionStatus.Granted : PermissionStatus.Unknown);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                _granted.Add(permission);
                result[permission] = PermissionStatus.Granted;
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// There is no settings screen to open here.
        /// </summary>
        public bool OpenAppSettings() => false;
    }
}
