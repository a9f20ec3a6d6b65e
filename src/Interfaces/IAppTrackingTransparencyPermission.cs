/*
 * Abstracts the App Tracking Transparency permission: status checks run asynchronously, and a
 * request reports its result through a callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DalriVik.Interfaces
{
    public interface IAppTrackingTransparencyPermission
    {
        Task<PermissionStatus> CheckStatusAsync();
        void RequestAsync(global::System.Action<PermissionStatus> completion);
    }
}
