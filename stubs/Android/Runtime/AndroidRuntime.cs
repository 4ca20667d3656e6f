// Stand-in for the Android.Runtime API of Xamarin.Android (JNIEnv, JValue, Register/GeneratedEnum attributes,
// handle ownership), working against the in-process handle table of JavaInterop.cs.
using System;
using Java.Interop;

namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor
		| AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }

		/// <summary>
		/// Drops the signature and connector, which the Xamarin.Android attribute keeps as its
		/// Signature and Connector properties.
		/// </summary>
		public RegisterAttribute(string name, string signature, string connector) { Name = name; }

		public string Name { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	public struct JValue
	{
		internal IntPtr l;
		internal long j;
		internal double d;

		public JValue(bool value) { l = IntPtr.Zero; j = value ? 1 : 0; d = 0; }
		public JValue(int value) { l = IntPtr.Zero; j = value; d = 0; }
		public JValue(long value) { l = IntPtr.Zero; j = value; d = 0; }
		public JValue(float value) { l = IntPtr.Zero; j = 0; d = value; }
		public JValue(double value) { l = IntPtr.Zero; j = 0; d = value; }
		public JValue(IntPtr value) { l = value; j = 0; d = 0; }
		public JValue(IJavaObject value) { l = value?.Handle ?? IntPtr.Zero; j = 0; d = 0; }
	}

	public class XAPeerMembers : JniPeerMembers
	{
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
		{
		}
	}

	public static class JNINativeWrapper
	{
		/// <summary>
		/// Returns the delegate unchanged, whereas Xamarin.Android wraps it so that managed
		/// exceptions are passed on to Java.
		/// </summary>
		public static Delegate CreateDelegate(Delegate dlg) => dlg;
	}

	public static unsafe class JNIEnv
	{
		public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters)
			=> JavaPeers.NewHandle(jniClassName);

		/// <summary>
		/// Runs no constructor here, while the real call invokes the Java constructor with these
		/// arguments.
		/// </summary>
		public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters)
		{
		}

		public static bool IsInstanceOf(IntPtr handle, IntPtr classRef)
		{
			var className = JavaPeers.ClassName(classRef);
			if (className == null || JavaPeers.ClassOf(handle) == className)
			{
				return true;
			}

			var peer = JavaPeers.PeerOf(handle);
			if (peer == null)
			{
				return false;
			}

			foreach (var type in peer.GetType().GetInterfaces())
			{
				if (JavaPeers.JniClassOf(type) == className)
				{
					return true;
				}
			}

			for (var t = peer.GetType(); t != null; t = t.BaseType)
			{
				if (JavaPeers.JniClassOf(t) == className)
				{
					return true;
				}
			}

			return false;
		}

		public static string GetClassNameFromInstance(IntPtr handle) => (JavaPeers.ClassOf(handle) ?? "java/lang/Object").Replace('/', '.');

		public static IntPtr GetObjectClass(IntPtr handle) => JavaPeers.ClassHandle(JavaPeers.ClassOf(handle) ?? "java/lang/Object");

		/// <summary>
		/// Hands back the same handle rather than making a new global reference, and the two delete
		/// calls below do nothing.
		/// </summary>
		public static IntPtr NewGlobalRef(IntPtr handle) => handle;

		public static void DeleteGlobalRef(IntPtr handle)
		{
		}

		public static void DeleteLocalRef(IntPtr handle)
		{
		}

		public static IntPtr GetMethodID(IntPtr classRef, string name, string signature) => JavaPeers.MethodId(name, signature);

		public static IntPtr ToLocalJniHandle(IJavaObject value) => value?.Handle ?? IntPtr.Zero;

		public static void CallVoidMethod(IntPtr handle, IntPtr methodId, JValue* args) => Call(handle, methodId, args);

		public static bool CallBooleanMethod(IntPtr handle, IntPtr methodId, JValue* args) => Call(handle, methodId, args) is bool b && b;

		static object Call(IntPtr handle, IntPtr methodId, JValue* args)
		{
			var method = JavaPeers.Method(methodId);
			var decoded = JavaPeers.Decode(method.Value, args);
			var peer = JavaPeers.PeerOf(handle);
			return JavaPeers.InvokeJava(JavaPeers.ClassOf(handle), peer, method.Key, method.Value, decoded);
		}
	}
}

// Marshal delegate types of the JNI callbacks that bound classes register (P = pointer, L = object reference,
// I/Z/F = int/bool/float argument, after the underscore the return type, V = void).
public delegate IntPtr _JniMarshal_PP_L(IntPtr jnienv, IntPtr klass);
public delegate void _JniMarshal_PP_V(IntPtr jnienv, IntPtr klass);
public delegate bool _JniMarshal_PP_Z(IntPtr jnienv, IntPtr klass);
public delegate void _JniMarshal_PPI_V(IntPtr jnienv, IntPtr klass, int p0);
public delegate bool _JniMarshal_PPI_Z(IntPtr jnienv, IntPtr klass, int p0);
public delegate void _JniMarshal_PPII_V(IntPtr jnienv, IntPtr klass, int p0, int p1);
public delegate void _JniMarshal_PPIFF_V(IntPtr jnienv, IntPtr klass, int p0, float p1, float p2);
public delegate void _JniMarshal_PPL_V(IntPtr jnienv, IntPtr klass, IntPtr p0);
public delegate void _JniMarshal_PPLF_V(IntPtr jnienv, IntPtr klass, IntPtr p0, float p1);
public delegate void _JniMarshal_PPLL_V(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
public delegate bool _JniMarshal_PPLL_Z(IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
public delegate void _JniMarshal_PPLZ_V(IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
public delegate void _JniMarshal_PPZ_V(IntPtr jnienv, IntPtr klass, bool p0);
