// Stand-in for MvvmCross's IMvxIoCProvider: the container contract behind Mvx.*.
using System;

namespace MvvmCross.Platform.IoC
{
	public interface IMvxIoCProvider
	{
		bool CanResolve(Type type);
		bool TryResolve(Type type, out object resolved);
		object Resolve(Type type);
		object IoCConstruct(Type type);
		void RegisterSingleton(Type type, object instance);
		void RegisterSingleton(Type type, Func<object> constructor);
	}
}
