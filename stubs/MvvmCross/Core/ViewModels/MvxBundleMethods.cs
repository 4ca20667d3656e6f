// Stand-in for MvvmCross's bundle plumbing: a parameter object becomes a bundle (its public properties,
// as invariant strings), and a bundle fills the parameters of a view model's methods by parameter name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.ViewModels
{
	public static class MvxBundleMethods
	{
		public static IMvxBundle ToBundle(object parameterValuesObject)
		{
			var data = new Dictionary<string, string>();
			if (parameterValuesObject != null)
			{
				foreach (var property in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!property.CanRead || property.GetIndexParameters().Length > 0)
						continue;
					var value = property.GetValue(parameterValuesObject);
					if (value != null)
						data[property.Name] = ToInvariantString(value);
				}
			}
			return new MvxBundle(data);
		}

		static string ToInvariantString(object value)
		{
			if (value is DateTime dateTime)
				return dateTime.ToString("o", CultureInfo.InvariantCulture);
			if (value is IFormattable formattable)
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		/// <summary>
		/// Calls each public method of that name on the target, each parameter read from the bundle entry
		/// of the same name; a parameter without an entry gets its default value (with a warning).
		/// </summary>
		public static void CallBundleMethods(object target, string methodName, IMvxBundle bundle)
		{
			var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName);
			foreach (var method in methods)
			{
				var arguments = method.GetParameters().Select(p => Read(target, method, p, bundle)).ToArray();
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
		}

		static object Read(object target, MethodInfo method, ParameterInfo parameter, IMvxBundle bundle)
		{
			string text;
			if (bundle != null && bundle.Data.TryGetValue(parameter.Name, out text) && text != null)
			{
				var type = parameter.ParameterType;
				if (type == typeof(string))
					return text;
				if (Nullable.GetUnderlyingType(type) != null && text.Length == 0)
					return null;
				return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
			}

			MvxTrace.Warning("{0}.{1}: no value for parameter {2}, using its default", target.GetType().Name, method.Name, parameter.Name);
			if (parameter.HasDefaultValue)
				return parameter.DefaultValue;
			return parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
		}
	}
}
