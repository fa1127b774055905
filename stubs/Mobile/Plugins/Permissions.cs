// Stand-in for Plugin.Permissions: the phone has granted every permission the app asks for, so
// checks and requests answer Granted and no rationale is needed.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// A permission group.
    /// </summary>
    public enum Permission
    {
        Unknown = 0,
        Camera = 2
    }

    /// <summary>
    /// The state of a permission.
    /// </summary>
    public enum PermissionStatus
    {
        Denied = 0,
        Granted = 2,
        Unknown = 4
    }

    /// <summary>
    /// Checks and requests permissions.
    /// </summary>
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    /// <summary>
    /// The permissions of the stand-in phone.
    /// </summary>
    public class PermissionsImplementation : IPermissions
    {
        static readonly PermissionsImplementation current = new PermissionsImplementation();

        /// <summary>
        /// The one instance, which the activities pass their permission results to.
        /// </summary>
        public static PermissionsImplementation Current => current;

        /// <summary>
        /// Granted: the phone has granted the app its permissions.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        /// <summary>
        /// False: nothing was denied, so no rationale is due.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Returns each asked permission with its status.
        /// </summary>
        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                results[permission] = await CheckPermissionStatusAsync(permission);
            }
            return results;
        }

        /// <summary>
        /// Takes the platform's answer to a request; requests here are answered at once, so none waits.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossPermissions
    {
        /// <summary>
        /// The permissions of the phone.
        /// </summary>
        public static IPermissions Current => PermissionsImplementation.Current;
    }
}
