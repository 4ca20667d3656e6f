// Stand-in for Plugin.Permissions' CrossPermissions and PermissionsImplementation: the device (this
// machine, standing for the phone's owner) grants every permission the app checks or asks for.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
	public static class CrossPermissions
	{
		public static IPermissions Current { get { return PermissionsImplementation.Current; } }
	}

	public class PermissionsImplementation : IPermissions
	{
		public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

		public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
		{
			return Task.FromResult(PermissionStatus.Granted);
		}

		public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
		{
			return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));
		}

		/// <summary>
		/// Where the platform forwards a system permission dialog's answer. Requests here are answered at
		/// once by the device, so none is ever waiting for one.
		/// </summary>
		public void OnRequestPermissionsResult<TGrantResult>(int requestCode, string[] permissions, TGrantResult[] grantResults)
		{
		}
	}
}
