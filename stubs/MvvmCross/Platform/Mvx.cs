// Stand-in for MvvmCross's Mvx static entry point: IoC registration/resolution and tracing shortcuts.
using System;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform
{
	public static class Mvx
	{
		static IMvxIoCProvider Provider { get { return MvxSimpleIoCContainer.Instance; } }

		public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
		{
			Provider.RegisterSingleton(typeof(TInterface), instance);
		}

		/// <summary>Lazy form: the constructor runs once, at the first resolve.</summary>
		public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
		{
			Provider.RegisterSingleton(typeof(TInterface), () => constructor());
		}

		/// <summary>Builds the instance now, with its constructor's dependencies resolved from the container.</summary>
		public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
		{
			Provider.RegisterSingleton(typeof(TInterface), Provider.IoCConstruct(typeof(TType)));
		}

		public static bool CanResolve<T>() where T : class
		{
			return Provider.CanResolve(typeof(T));
		}

		public static bool TryResolve<T>(out T resolved) where T : class
		{
			object instance;
			Provider.TryResolve(typeof(T), out instance);
			resolved = (T)instance;
			return resolved != null;
		}

		public static T Resolve<T>() where T : class
		{
			return (T)Provider.Resolve(typeof(T));
		}

		public static object IocConstruct(Type type)
		{
			return Provider.IoCConstruct(type);
		}

		public static void Trace(string format, params object[] args)
		{
			MvxTrace.Trace(format, args);
		}

		public static void Error(string format, params object[] args)
		{
			MvxTrace.Error(format, args);
		}
	}
}
