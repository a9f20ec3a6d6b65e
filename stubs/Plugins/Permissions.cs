// Stand-in for the Plugin.Permissions package, which no registry here serves: the phone's
// permission prompt, which grants the location. Its answers are Xamarin.Essentials' PermissionStatus.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Location }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
    }

    public class LocationPermission : BasePermission
    {
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        bool granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
            => Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Unknown);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            granted = true;
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
