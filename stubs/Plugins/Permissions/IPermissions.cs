// Stand-in for Plugin.Permissions' abstractions: the permissions the app asks for and their statuses.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
	public enum Permission
	{
		Camera,
		Photos,
		Storage
	}

	public enum PermissionStatus
	{
		Denied,
		Granted,
		Unknown
	}

	public interface IPermissions
	{
		Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
		Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
	}
}
