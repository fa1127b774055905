// Stand-in for Xamarin.Essentials' Permissions (the served package throws off a device): the phone
// has granted every permission the app asks for, so checks and requests answer Granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The state of a runtime permission.
    /// </summary>
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Granted = 3
    }

    /// <summary>
    /// Checks and requests runtime permissions.
    /// </summary>
    public static class Permissions
    {
        /// <summary>
        /// Returns the current status of the permission.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        /// <summary>
        /// Asks the person for the permission and returns the answer.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        /// <summary>
        /// A runtime permission.
        /// </summary>
        public abstract class BasePermission
        {
            /// <summary>
            /// Granted: the stand-in phone has granted the app its permissions.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            /// <summary>
            /// Granted, as the check.
            /// </summary>
            public virtual Task<PermissionStatus> RequestAsync()
            {
                return CheckStatusAsync();
            }
        }

        /// <summary>
        /// Camera access.
        /// </summary>
        public class Camera : BasePermission
        {
        }

        /// <summary>
        /// Location while the app is in use.
        /// </summary>
        public class LocationWhenInUse : BasePermission
        {
        }
    }
}
