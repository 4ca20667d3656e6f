// Stand-in for MvvmCross's plugin manager: loads a plugin through its loader's static Instance (or a
// new loader), once.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MvvmCross.Platform.Plugins
{
	public class MvxPluginManager : IMvxPluginManager
	{
		readonly HashSet<Type> loaded = new HashSet<Type>();

		public void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader
		{
			lock (loaded)
			{
				if (loaded.Contains(typeof(TLoader)))
					return;
				var instanceMember = typeof(TLoader).GetField("Instance", BindingFlags.Public | BindingFlags.Static);
				var loader = (IMvxPluginLoader)(instanceMember?.GetValue(null) ?? Activator.CreateInstance(typeof(TLoader)));
				loader.EnsureLoaded();
				loaded.Add(typeof(TLoader));
			}
		}
	}
}
