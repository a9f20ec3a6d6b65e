// Stand-in for the Plugin.Permissions package, which no registry here serves: the phone's
// permission prompt, answered from the LOCATION_PERMISSION setting (granted, unless it says
// "denied"). Its answers are Xamarin.Essentials' PermissionStatus.
using System;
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
        bool asked;

        static PermissionStatus answer => Environment.GetEnvironmentVariable("LOCATION_PERMISSION") == "denied" ? PermissionStatus.Denied : PermissionStatus.Granted;

        // Whether the app may read the location: the user was asked and allowed it.
        internal bool LocationGranted => asked && answer == PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
            => Task.FromResult(asked ? answer : PermissionStatus.Unknown);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            asked = true;
            return Task.FromResult(answer);
        }
    }
}
