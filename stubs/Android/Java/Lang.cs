// Stand-in for the java.lang types of Xamarin.Android (Java.Lang.Object, String, Integer, ICharSequence):
// managed objects with a handle in the in-process table of Runtime/JavaInterop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	[Register("java/lang/Object", DoNotGenerateAcw = true)]
	public class Object : IJavaObject, IJavaPeerable, IDisposable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

		IntPtr handle;

		public Object()
		{
			SetHandle(JavaPeers.NewHandle(JavaPeers.JniClassOf(GetType())), JniHandleOwnership.TransferLocalRef);
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle != IntPtr.Zero)
			{
				SetHandle(handle, transfer);
			}
		}

		public IntPtr Handle => handle;

		public JniObjectReference PeerReference => new JniObjectReference(handle);

		public virtual JniPeerMembers JniPeerMembers => _members;

		protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		protected virtual Type ThresholdType => typeof(Object);

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
			if (value != IntPtr.Zero)
			{
				JavaPeers.Bind(value, this);
			}
		}

		/// <summary>Runs when a bound constructor has created the Java object: what the Java constructor does.</summary>
		internal virtual void OnJavaConstructed(object[] args)
		{
		}

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			// The transfer argument is ignored and the handle is looked up in the in-process peer
			// table; Xamarin.Android honours the ownership, for example by deleting a transferred
			// local reference.
			return JavaPeers.GetOrCreatePeer(handle, typeof(T)) as T;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T>(handle, transfer);
		}

		~Object()
		{
			if (handle != IntPtr.Zero)
			{
				JavaPeers.Release(handle);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && handle != IntPtr.Zero)
			{
				JavaPeers.Release(handle);
				handle = IntPtr.Zero;
			}
		}

		public override string ToString() => JavaPeers.JniClassOf(GetType()).Replace('/', '.') + "@" + GetHashCode().ToString("x");

		public static implicit operator Object(string value) => value == null ? null : new String(value);

		public static implicit operator Object(int value) => new Integer(value);

		public static implicit operator Object(bool value) => new Boolean(value);
	}

	[Register("java/lang/CharSequence", "", "Java.Lang.ICharSequenceInvoker")]
	public interface ICharSequence : IJavaObject, IEnumerable<char>
	{
		int Length();
		ICharSequence SubSequenceFormatted(int start, int end);
		string ToString();
	}

	[Register("java/lang/String", DoNotGenerateAcw = true)]
	public sealed class String : Object, ICharSequence
	{
		readonly string value;

		public String(string value) { this.value = value ?? string.Empty; }

		public int Length() => value.Length;

		/// <summary>
		/// Bad bounds raise .NET's ArgumentOutOfRangeException from Substring, not Java's
		/// StringIndexOutOfBoundsException.
		/// </summary>
		public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));

		public IEnumerator<char> GetEnumerator() => value.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override string ToString() => value;

		public override bool Equals(object obj) => obj is String other && other.value == value;

		public override int GetHashCode() => value.GetHashCode();
	}

	[Register("java/lang/Number", DoNotGenerateAcw = true)]
	public abstract class Number : Object
	{
	}

	[Register("java/lang/Integer", DoNotGenerateAcw = true)]
	public sealed class Integer : Number
	{
		readonly int value;

		public Integer(int value) { this.value = value; }

		public override string ToString() => value.ToString();

		public override bool Equals(object obj) => obj is Integer other && other.value == value;

		public override int GetHashCode() => value;
	}

	[Register("java/lang/Boolean", DoNotGenerateAcw = true)]
	public sealed class Boolean : Object
	{
		readonly bool value;

		public Boolean(bool value) { this.value = value; }

		public override string ToString() => value ? "true" : "false";

		public override bool Equals(object obj) => obj is Boolean other && other.value == value;

		public override int GetHashCode() => value ? 1231 : 1237;
	}

	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message) { }
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException(string message) : base(message) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}
}
