// Stand-in for MvvmCross's MvxSimpleIoCContainer: singletons (given, or built once on first resolve)
// and constructor injection choosing the widest public constructor it can fill.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Platform.IoC
{
	public class MvxSimpleIoCContainer : IMvxIoCProvider
	{
		static MvxSimpleIoCContainer instance = new MvxSimpleIoCContainer();

		readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();
		readonly object sync = new object();

		public static IMvxIoCProvider Instance { get { return instance; } }

		/// <summary>Starts from an empty container (a new application run or a test).</summary>
		public static IMvxIoCProvider Initialize()
		{
			// This always replaces the container with an empty one, so earlier registrations are
			// dropped; in MvvmCross, Initialize returns the existing container once there is one.
			instance = new MvxSimpleIoCContainer();
			return instance;
		}

		public bool CanResolve(Type type)
		{
			lock (sync)
			{
				return resolvers.ContainsKey(type);
			}
		}

		public bool TryResolve(Type type, out object resolved)
		{
			Func<object> resolver;
			lock (sync)
			{
				if (!resolvers.TryGetValue(type, out resolver))
				{
					resolved = null;
					return false;
				}
				// The lock is re-entrant, so a lazy singleton's constructor may resolve its own
				// dependencies while other threads wait for it to be built.
				resolved = resolver();
			}
			return resolved != null;
		}

		public object Resolve(Type type)
		{
			object resolved;
			if (!TryResolve(type, out resolved))
				throw new MvxException("Failed to resolve {0}", type.FullName);
			return resolved;
		}

		public void RegisterSingleton(Type type, object instance)
		{
			lock (sync)
			{
				resolvers[type] = () => instance;
			}
		}

		public void RegisterSingleton(Type type, Func<object> constructor)
		{
			object built = null;
			var isBuilt = false;
			lock (sync)
			{
				resolvers[type] = () =>
				{
					if (!isBuilt)
					{
						built = constructor();
						isBuilt = true;
					}
					return built;
				};
			}
		}

		public object IoCConstruct(Type type)
		{
			// This stub tries public constructors from most parameters to fewest and uses the
			// first whose parameters it can fill; MvvmCross uses only the first public
			// constructor.
			var constructors = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
				.OrderByDescending(c => c.GetParameters().Length);
			string missing = null;
			foreach (var constructor in constructors)
			{
				var parameters = constructor.GetParameters();
				var arguments = new object[parameters.Length];
				var filled = true;
				for (var i = 0; i < parameters.Length && filled; i++)
				{
					object argument;
					if (TryResolve(parameters[i].ParameterType, out argument))
						arguments[i] = argument;
					else if (parameters[i].HasDefaultValue)
						arguments[i] = parameters[i].DefaultValue;
					else
					{
						missing = missing ?? parameters[i].ParameterType.FullName;
						filled = false;
					}
				}

				if (filled)
				{
					try
					{
						return constructor.Invoke(arguments);
					}
					catch (TargetInvocationException e) when (e.InnerException != null)
					{
						throw new MvxException(e.InnerException, "Failed to construct {0}: {1}", type.FullName, e.InnerException.Message);
					}
				}
			}

			throw new MvxException("Failed to construct {0}: nothing registered for {1}", type.FullName, missing ?? "(no public constructor)");
		}
	}
}
