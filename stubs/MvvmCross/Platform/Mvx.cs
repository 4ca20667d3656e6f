// Stand-in for MvvmCross's Mvx static IoC entry point: a plain type-to-instance registry.
using System;
using System.Collections.Generic;

namespace MvvmCross.Platform
{
	public static class Mvx
	{
		static readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();
		static readonly object sync = new object();

		public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
		{
			lock (sync)
			{
				resolvers[typeof(TInterface)] = () => instance;
			}
		}

		public static bool TryResolve<T>(out T resolved) where T : class
		{
			Func<object> resolver;
			lock (sync)
			{
				resolvers.TryGetValue(typeof(T), out resolver);
			}

			resolved = (T)resolver?.Invoke();
			return resolved != null;
		}

		public static T Resolve<T>() where T : class
		{
			T resolved;
			if (!TryResolve(out resolved))
			{
				throw new InvalidOperationException("Failed to resolve " + typeof(T).FullName);
			}

			return resolved;
		}
	}
}
