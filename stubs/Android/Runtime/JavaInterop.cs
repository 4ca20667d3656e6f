// Stand-in for the Java.Interop / Android.Runtime JNI layer of Xamarin.Android. There is no Java VM here:
// "Java objects" are handles in an in-process table, each bound to its managed peer and a field bag, and a
// JNI method call goes to a registered Java-side body for its class (JavaClasses), else to the managed peer
// method registered under that Java name, else to the field bag (setX stores X, getX/isX read it back).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Java.Interop
{
	public interface IJavaPeerable : IDisposable
	{
		JniPeerMembers JniPeerMembers { get; }
		JniObjectReference PeerReference { get; }
	}

	public struct JniObjectReference
	{
		public JniObjectReference(IntPtr handle) { Handle = handle; }
		public IntPtr Handle { get; }
	}

	/// <summary>One JNI argument; read back by the method signature.</summary>
	public struct JniArgumentValue
	{
		internal IntPtr l;
		internal long j;
		internal double d;

		public JniArgumentValue(bool value) { l = IntPtr.Zero; j = value ? 1 : 0; d = 0; }
		public JniArgumentValue(sbyte value) { l = IntPtr.Zero; j = value; d = 0; }
		public JniArgumentValue(char value) { l = IntPtr.Zero; j = value; d = 0; }
		public JniArgumentValue(short value) { l = IntPtr.Zero; j = value; d = 0; }
		public JniArgumentValue(int value) { l = IntPtr.Zero; j = value; d = 0; }
		public JniArgumentValue(long value) { l = IntPtr.Zero; j = value; d = 0; }
		public JniArgumentValue(float value) { l = IntPtr.Zero; j = 0; d = value; }
		public JniArgumentValue(double value) { l = IntPtr.Zero; j = 0; d = value; }
		public JniArgumentValue(IntPtr value) { l = value; j = 0; d = 0; }
		public JniArgumentValue(JniObjectReference value) { l = value.Handle; j = 0; d = 0; }
	}

	/// <summary>The argument block of a JNI call (a pointer to JniArgumentValues; null for none).</summary>
	public sealed unsafe class JniArgumentList
	{
		internal readonly JniArgumentValue* Values;

		JniArgumentList(JniArgumentValue* values) { Values = values; }

		public static implicit operator JniArgumentList(JniArgumentValue* values) => values == null ? null : new JniArgumentList(values);
	}

	public sealed class JniType
	{
		internal JniType(string name) { PeerReference = new JniObjectReference(JavaPeers.ClassHandle(name)); }
		public JniObjectReference PeerReference { get; }
	}

	public class JniPeerMembers
	{
		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			JniPeerType = new JniType(jniPeerTypeName);
			InstanceMethods = new JniInstanceMethods(this);
		}

		public string JniPeerTypeName { get; }
		public Type ManagedPeerType { get; }
		public JniType JniPeerType { get; }
		public JniInstanceMethods InstanceMethods { get; }
	}

	public sealed unsafe class JniInstanceMethods
	{
		readonly JniPeerMembers members;

		internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

		public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentList parameters)
		{
			return new JniObjectReference(JavaPeers.NewHandle(members.JniPeerTypeName));
		}

		public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentList parameters)
		{
			var args = JavaPeers.Decode(constructorSignature, parameters?.Values);
			JavaPeers.RunConstructor(members.JniPeerTypeName, self, args);
		}

		public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
			=> Call(encodedMember, self, parameters);

		public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
			=> Call(encodedMember, self, parameters);

		public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
			=> Call(encodedMember, self, parameters) is bool b && b;

		public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
			=> new JniObjectReference(JavaPeers.ToHandle(Call(encodedMember, self, parameters)));

		public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
			=> new JniObjectReference(JavaPeers.ToHandle(Call(encodedMember, self, parameters)));

		object Call(string encodedMember, IJavaPeerable self, JniArgumentList parameters)
		{
			var dot = encodedMember.IndexOf('.');
			var name = encodedMember.Substring(0, dot);
			var signature = encodedMember.Substring(dot + 1);
			var args = JavaPeers.Decode(signature, parameters?.Values);
			return JavaPeers.InvokeJava(members.JniPeerTypeName, self, name, signature, args);
		}
	}

	/// <summary>
	/// Adds and removes .NET event handlers on a listener implementor object that the view holds as its
	/// Java listener.
	/// </summary>
	public static class EventHelper
	{
		public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator,
			Action<TInterface> setListener, Action<TImplementor> add)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null)
			{
				impl = creator();
				implementor = new WeakReference(impl, true);
				setListener(impl);
			}

			add(impl);
		}

		public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty,
			Action<TInterface> unsetListener, Action<TImplementor> remove)
			where TImplementor : Java.Lang.Object, TInterface
		{
			var impl = implementor?.Target as TImplementor;
			if (impl == null)
			{
				return;
			}

			remove(impl);
			if (empty(impl))
			{
				unsetListener(default(TInterface));
				implementor = null;
			}
		}
	}

	/// <summary>Arguments of one Java-side call: the receiver and the decoded arguments.</summary>
	public sealed class JavaCall
	{
		internal JavaCall(IJavaPeerable self, object[] args) { Self = self; Args = args; }
		public IJavaPeerable Self { get; }
		public object[] Args { get; }
		public IDictionary<string, object> Fields => JavaPeers.Fields(Self);
	}

	/// <summary>
	/// The Java side of a bound class that exists only in Java: a constructor body and method bodies keyed
	/// by "name.signature" (or just "name").
	/// </summary>
	public sealed class JavaClass
	{
		public Action<JavaCall> Constructor { get; set; }
		public Dictionary<string, Func<JavaCall, object>> Methods { get; } = new Dictionary<string, Func<JavaCall, object>>();
	}

	/// <summary>The handle table: Java objects, their classes, their field bags and managed peers.</summary>
	public static unsafe class JavaPeers
	{
		sealed class Entry
		{
			public string JniClass;
			public WeakReference<IJavaPeerable> PeerReference;

			public IJavaPeerable Peer
			{
				get => PeerReference != null && PeerReference.TryGetTarget(out var peer) ? peer : null;
				set => PeerReference = value == null ? null : new WeakReference<IJavaPeerable>(value);
			}
			public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();
		}

		static readonly object sync = new object();
		static readonly Dictionary<IntPtr, Entry> objects = new Dictionary<IntPtr, Entry>();
		static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr>();
		static readonly Dictionary<IntPtr, string> classNames = new Dictionary<IntPtr, string>();
		static readonly Dictionary<IntPtr, KeyValuePair<string, string>> methodIds = new Dictionary<IntPtr, KeyValuePair<string, string>>();
		static readonly Dictionary<string, Type> managedTypes = new Dictionary<string, Type>();
		static readonly Dictionary<string, JavaClass> javaClasses = new Dictionary<string, JavaClass>();
		static long next = 0x10000;

		static JavaPeers()
		{
			JavaLibraries.Register(javaClasses);
		}

		static IntPtr Next() => new IntPtr(System.Threading.Interlocked.Increment(ref next) * 8);

		public static IntPtr NewHandle(string jniClass)
		{
			var handle = Next();
			lock (sync)
			{
				objects[handle] = new Entry { JniClass = jniClass };
			}

			return handle;
		}

		public static void Bind(IntPtr handle, IJavaPeerable peer)
		{
			lock (sync)
			{
				if (!objects.TryGetValue(handle, out var entry))
				{
					entry = objects[handle] = new Entry { JniClass = JniClassOf(peer.GetType()) };
				}

				entry.Peer = peer;
			}
		}

		internal static void Release(IntPtr handle)
		{
			lock (sync)
			{
				objects.Remove(handle);
			}
		}

		public static IntPtr ClassHandle(string jniName)
		{
			lock (sync)
			{
				if (!classes.TryGetValue(jniName, out var handle))
				{
					handle = Next();
					classes[jniName] = handle;
					classNames[handle] = jniName;
				}

				return handle;
			}
		}

		internal static string ClassName(IntPtr classHandle)
		{
			lock (sync)
			{
				return classNames.TryGetValue(classHandle, out var name) ? name : null;
			}
		}

		public static string ClassOf(IntPtr handle)
		{
			lock (sync)
			{
				return objects.TryGetValue(handle, out var entry) ? entry.JniClass : null;
			}
		}

		public static IJavaPeerable PeerOf(IntPtr handle)
		{
			lock (sync)
			{
				return objects.TryGetValue(handle, out var entry) ? entry.Peer : null;
			}
		}

		public static IDictionary<string, object> Fields(IJavaPeerable peer)
		{
			var handle = peer.PeerReference.Handle;
			lock (sync)
			{
				if (!objects.TryGetValue(handle, out var entry))
				{
					entry = objects[handle] = new Entry { JniClass = JniClassOf(peer.GetType()), Peer = peer };
				}

				return entry.Fields;
			}
		}

		internal static IntPtr MethodId(string name, string signature)
		{
			var id = Next();
			lock (sync)
			{
				methodIds[id] = new KeyValuePair<string, string>(name, signature);
			}

			return id;
		}

		internal static KeyValuePair<string, string> Method(IntPtr id)
		{
			lock (sync)
			{
				return methodIds[id];
			}
		}

		public static IntPtr ToHandle(object value) => (value as IJavaObject)?.Handle ?? IntPtr.Zero;

		static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, string> classNamesOfTypes = new System.Collections.Concurrent.ConcurrentDictionary<Type, string>();

		/// <summary>The JNI class name a managed type is registered under, or a name made from the type.</summary>
		public static string JniClassOf(Type type) => classNamesOfTypes.GetOrAdd(type, ComputeJniClass);

		static string ComputeJniClass(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var register = t.GetCustomAttribute<RegisterAttribute>(false);
				if (register != null && register.Name.Contains('/'))
				{
					return register.Name;
				}
			}

			return (type.Namespace ?? string.Empty).ToLowerInvariant().Replace('.', '/') + "/" + type.Name;
		}

		/// <summary>The managed type registered under a JNI class name ("a/b/C" or "a.b.C"), or null.</summary>
		public static Type FindManagedType(string jniName)
		{
			jniName = jniName.Replace('.', '/');
			lock (sync)
			{
				if (managedTypes.TryGetValue(jniName, out var cached))
				{
					return cached;
				}
			}

			Type found = null;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic)
				{
					continue;
				}

				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}

				foreach (var t in types)
				{
					var register = t.GetCustomAttribute<RegisterAttribute>(false);
					if (register == null || register.Name != jniName || t.IsInterface)
					{
						continue;
					}

					// The public bound class wins over an internal invoker registered under the same name.
					if (found == null || ((t.IsPublic || t.IsNestedPublic) && !(found.IsPublic || found.IsNestedPublic)))
					{
						found = t;
					}
				}
			}

			lock (sync)
			{
				managedTypes[jniName] = found;
			}

			return found;
		}

		/// <summary>
		/// The managed peer of a handle; a Java object that has none gets one created through the
		/// (IntPtr, JniHandleOwnership) constructor of the type registered for its class, or of the fallback.
		/// </summary>
		public static IJavaPeerable GetOrCreatePeer(IntPtr handle, Type fallback)
		{
			if (handle == IntPtr.Zero)
			{
				return null;
			}

			var peer = PeerOf(handle);
			if (peer != null)
			{
				return peer;
			}

			var jniClass = ClassOf(handle);
			var type = (jniClass == null ? null : FindManagedType(jniClass)) ?? fallback;
			if (type == null || type.IsInterface)
			{
				return null;
			}

			if (type.IsAbstract)
			{
				type = type.Assembly.GetType(type.FullName + "Invoker") ?? type;
			}

			var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
			if (ctor == null)
			{
				return null;
			}

			peer = (IJavaPeerable)ctor.Invoke(new object[] { handle, JniHandleOwnership.DoNotTransfer });
			Bind(handle, peer);
			return peer;
		}

		/// <summary>Creates a Java-side object of a class and its managed peer (what a Java "new" gives).</summary>
		public static IJavaPeerable NewObject(string jniClass, Type fallback)
		{
			return GetOrCreatePeer(NewHandle(jniClass), fallback);
		}

		internal static object[] Decode(string signature, JniArgumentValue* parameters)
		{
			var kinds = ParameterKinds(signature);
			var args = new object[kinds.Count];
			for (var i = 0; i < kinds.Count && parameters != null; i++)
			{
				var p = parameters[i];
				args[i] = Read(kinds[i], p.l, p.j, p.d);
			}

			return args;
		}

		internal static object[] Decode(string signature, JValue* parameters)
		{
			var kinds = ParameterKinds(signature);
			var args = new object[kinds.Count];
			for (var i = 0; i < kinds.Count && parameters != null; i++)
			{
				var p = parameters[i];
				args[i] = Read(kinds[i], p.l, p.j, p.d);
			}

			return args;
		}

		static object Read(string kind, IntPtr l, long j, double d)
		{
			switch (kind)
			{
				case "Z": return j != 0;
				case "B": return (sbyte)j;
				case "C": return (char)j;
				case "S": return (short)j;
				case "I": return (int)j;
				case "J": return j;
				case "F": return (float)d;
				case "D": return d;
				default: return l == IntPtr.Zero ? null : (object)GetOrCreatePeer(l, null) ?? l;
			}
		}

		static List<string> ParameterKinds(string signature)
		{
			var kinds = new List<string>();
			var open = signature.IndexOf('(');
			var close = signature.IndexOf(')');
			if (open < 0 || close < 0)
			{
				return kinds;
			}

			for (var i = open + 1; i < close; i++)
			{
				var c = signature[i];
				if (c == 'L')
				{
					i = signature.IndexOf(';', i);
					kinds.Add("L");
				}
				else if (c == '[')
				{
					while (signature[i] == '[')
					{
						i++;
					}

					if (signature[i] == 'L')
					{
						i = signature.IndexOf(';', i);
					}

					kinds.Add("L");
				}
				else
				{
					kinds.Add(c.ToString());
				}
			}

			return kinds;
		}

		internal static void RunConstructor(string jniClass, IJavaPeerable self, object[] args)
		{
			(self as Java.Lang.Object)?.OnJavaConstructed(args);
			JavaClass body;
			lock (sync)
			{
				javaClasses.TryGetValue(jniClass, out body);
			}

			body?.Constructor?.Invoke(new JavaCall(self, args));
		}

		/// <summary>
		/// A Java method call on an object: the Java-side body of the class if one is registered, else the
		/// field bag.
		/// </summary>
		public static object InvokeJava(string jniClass, IJavaPeerable self, string name, string signature, object[] args)
		{
			JavaClass body;
			lock (sync)
			{
				javaClasses.TryGetValue(jniClass ?? string.Empty, out body);
			}

			Func<JavaCall, object> method = null;
			if (body != null && !body.Methods.TryGetValue(name + "." + signature, out method))
			{
				body.Methods.TryGetValue(name, out method);
			}

			if (method != null)
			{
				return method(new JavaCall(self, args));
			}

			return FieldAccess(self, name, signature, args);
		}

		static object FieldAccess(IJavaPeerable self, string name, string signature, object[] args)
		{
			var fields = Fields(self);
			string property = null;
			if (name.StartsWith("set", StringComparison.Ordinal) && args.Length >= 1)
			{
				property = name.Substring(3);
				lock (sync)
				{
					fields[property] = args[0];
					if (args.Length > 1)
					{
						fields[property + "#args"] = args;
					}
				}

				return null;
			}

			if (name.StartsWith("get", StringComparison.Ordinal))
			{
				property = name.Substring(3);
			}
			else if (name.StartsWith("is", StringComparison.Ordinal) || name.StartsWith("has", StringComparison.Ordinal))
			{
				property = name.Substring(name[0] == 'i' ? 2 : 3);
			}

			object value = null;
			if (property != null)
			{
				lock (sync)
				{
					fields.TryGetValue(property, out value);
				}
			}

			// A method that returns nothing, or a value never stored, gives the Java default.
			var returns = signature.Substring(signature.IndexOf(')') + 1);
			switch (returns)
			{
				case "Z": return value is bool ? value : false;
				case "I": return value is int ? value : 0;
				case "J": return value is long ? value : 0L;
				case "F": return value is float ? value : 0f;
				case "V": return null;
				default: return value;
			}
		}

		/// <summary>
		/// Calls the managed method that a peer registers under a Java name (on its class or an interface it
		/// implements), as Java calling into an override does. Returns null when there is none.
		/// </summary>
		public static object CallManaged(object peer, string javaName, params object[] args)
		{
			if (peer == null)
			{
				return null;
			}

			var type = peer.GetType();
			foreach (var candidate in type.GetInterfaces().Prepend(type))
			{
				var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				foreach (var method in candidate.GetMethods(flags))
				{
					var register = method.GetCustomAttribute<RegisterAttribute>(true);
					if (register?.Name == javaName && method.GetParameters().Length == args.Length)
					{
						return method.Invoke(peer, args);
					}
				}
			}

			return null;
		}
	}
}
