/*
 * Exposes the Java DragItemRecyclerView view to C#. Managed calls to its three methods are packed
 * into JNI argument arrays and sent to the Java object. Java calls on an object with a C# override
 * arrive through static n_ methods, which look up the managed peer and call the virtual method.
 * Two nested interfaces mirror the Java callback and listener types. Their invoker classes wrap a
 * Java object that implements them, and the implementor class is a Java-visible object that turns
 * listener calls into three C# events. Handler delegates are created on first request and reused,
 * and each invoker caches its method IDs per instance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
    [global::Android.Runtime.Register("com/gartarex/draglistview/DragItemRecyclerView", DoNotGenerateAcw = true)]
    public class DragItemRecyclerView : RecyclerView
	{
		/// <summary>
		/// Binds this managed type to its Java class name; every JNI call in the outer class goes
		/// through it, and class_ref and the threshold properties read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragItemRecyclerView", typeof(DragItemRecyclerView));

		/// <summary>
		/// Cached marshalling delegates, one per overridable method, each filled by its
		/// Get...Handler method on first request and reused after that.
		/// </summary>
		static Delegate cb_onAutoScrollColumnBy_I;
		static Delegate cb_onAutoScrollPositionBy_II;
		static Delegate cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_;

		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers
		{
			get { return _members; }
		}

		/// <summary>
		/// Together with JniPeerMembers, the two threshold properties tell the runtime which Java
		/// class and managed type this wrapper stands for, so it can tell a plain instance from a
		/// managed subclass when choosing how to dispatch a call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Activation constructor, used when a Java object already exists and only a managed
		/// wrapper is needed; it creates no Java object.
		/// </summary>
		protected DragItemRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe DragItemRecyclerView(Context context) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "(Landroid/content/Context;)V";

			// The handle is already set when this peer is being built for an existing Java
			// instance; going on would create a second Java object and replace the handle.
			if (Handle != IntPtr.Zero)
				return;

			try
			{
				// The argument array lives on the stack for this call only; a null context is
				// passed as a null JNI reference.
				JniArgumentValue* args = stackalloc JniArgumentValue[1];
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// GetType() is passed so that, for a C# subclass, the Java object is created from
				// that subclass's Java class rather than the base one.
				var instance = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
				// The handle is stored before FinishCreateInstance runs the Java constructor, so
				// callbacks made during construction can already find this peer; TransferLocalRef
				// hands the local reference over to the wrapper.
				SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(signature, this, args);
			}
			finally
			{
				// Keeps context reachable until the native call has finished with its handle;
				// otherwise the GC could collect it and release the Java reference mid-call.
				GC.KeepAlive(context);
			}
		}

		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe DragItemRecyclerView(Context context, IAttributeSet attrs) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "(Landroid/content/Context;Landroid/util/AttributeSet;)V";

			if (Handle != IntPtr.Zero)
				return;

			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[2];
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// attrs is an interface, so it is cast to Java.Lang.Object to read its handle; the
				// cast throws if the implementation is not a Java object.
				args[1] = new JniArgumentValue(attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object)attrs).Handle);
				var instance = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
				SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(signature, this, args);
			}
			finally
			{
				GC.KeepAlive(context);
				GC.KeepAlive(attrs);
			}
		}

		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe DragItemRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string signature = "(Landroid/content/Context;Landroid/util/AttributeSet;I)V";

			if (Handle != IntPtr.Zero)
				return;

			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[3];
				args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				args[1] = new JniArgumentValue(attrs == null ? IntPtr.Zero : ((global::Java.Lang.Object)attrs).Handle);
				// defStyle is passed as a plain int, so only the two reference arguments need
				// KeepAlive below.
				args[2] = new JniArgumentValue(defStyle);
				var instance = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
				SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(signature, this, args);
			}
			finally
			{
				GC.KeepAlive(context);
				GC.KeepAlive(attrs);
			}
		}

		/// <summary>
		/// Returns the delegate the runtime binds to the Java native method when a C# subclass
		/// overrides OnAutoScrollColumnBy; its name matches the third argument of the Register
		/// attribute on that method.
		/// </summary>
		static Delegate GetOnAutoScrollColumnBy_IHandler()
		{
			if (cb_onAutoScrollColumnBy_I == null)
				cb_onAutoScrollColumnBy_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnAutoScrollColumnBy_I));
			return cb_onAutoScrollColumnBy_I;
		}

		/// <summary>
		/// Entry point from Java: finds the managed peer without taking ownership of native__this,
		/// then calls the virtual method so a C# override runs.
		/// </summary>
		static void n_OnAutoScrollColumnBy_I(IntPtr jnienv, IntPtr native__this, int columns)
		{
			var view = global::Java.Lang.Object.GetObject<DragItemRecyclerView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			view.OnAutoScrollColumnBy(columns);
		}

		/// <summary>
		/// Forwards columns unchanged to the Java method; a C# override that calls base reaches the
		/// Java implementation through here.
		/// </summary>
		[global::Android.Runtime.Register("onAutoScrollColumnBy", "(I)V", "GetOnAutoScrollColumnBy_IHandler")]
		public virtual unsafe void OnAutoScrollColumnBy(int columns)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue[1];
			args[0] = new JniArgumentValue(columns);
			_members.InstanceMethods.InvokeVirtualVoidMethod("onAutoScrollColumnBy.(I)V", this, args);
		}

		static Delegate GetOnAutoScrollPositionBy_IIHandler()
		{
			if (cb_onAutoScrollPositionBy_II == null)
				cb_onAutoScrollPositionBy_II = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPII_V(n_OnAutoScrollPositionBy_II));
			return cb_onAutoScrollPositionBy_II;
		}

		/// <summary>
		/// Same path as n_OnAutoScrollColumnBy_I, with dx and dy passed through in that order.
		/// </summary>
		static void n_OnAutoScrollPositionBy_II(IntPtr jnienv, IntPtr native__this, int dx, int dy)
		{
			var view = global::Java.Lang.Object.GetObject<DragItemRecyclerView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			view.OnAutoScrollPositionBy(dx, dy);
		}

		/// <summary>
		/// Sends dx and dy to the Java method in the order of its "(II)V" signature.
		/// </summary>
		[global::Android.Runtime.Register("onAutoScrollPositionBy", "(II)V", "GetOnAutoScrollPositionBy_IIHandler")]
		public virtual unsafe void OnAutoScrollPositionBy(int dx, int dy)
		{
			JniArgumentValue* args = stackalloc JniArgumentValue[2];
			args[0] = new JniArgumentValue(dx);
			args[1] = new JniArgumentValue(dy);
			_members.InstanceMethods.InvokeVirtualVoidMethod("onAutoScrollPositionBy.(II)V", this, args);
		}

		static Delegate GetSetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_Handler()
		{
			if (cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_ == null)
				cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_SetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_));
			return cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_;
		}

		/// <summary>
		/// Both drawables are looked up without taking ownership; a null Java reference gives a
		/// null Drawable, which is passed on as is.
		/// </summary>
		static void n_SetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_(IntPtr jnienv, IntPtr native__this, IntPtr native_backgroundDrawable, IntPtr native_foregroundDrawable)
		{
			var view = global::Java.Lang.Object.GetObject<DragItemRecyclerView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var backgroundDrawable = global::Java.Lang.Object.GetObject<Drawable>(native_backgroundDrawable, JniHandleOwnership.DoNotTransfer);
			var foregroundDrawable = global::Java.Lang.Object.GetObject<Drawable>(native_foregroundDrawable, JniHandleOwnership.DoNotTransfer);
			view.SetDropTargetDrawables(backgroundDrawable, foregroundDrawable);
		}

		/// <summary>
		/// Either drawable may be null and is then sent as a null JNI reference; both are kept
		/// alive until the Java call returns.
		/// </summary>
		[global::Android.Runtime.Register("setDropTargetDrawables", "(Landroid/graphics/drawable/Drawable;Landroid/graphics/drawable/Drawable;)V", "GetSetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetDropTargetDrawables(Drawable backgroundDrawable, Drawable foregroundDrawable)
		{
			try
			{
				JniArgumentValue* args = stackalloc JniArgumentValue[2];
				args[0] = new JniArgumentValue(backgroundDrawable == null ? IntPtr.Zero : backgroundDrawable.Handle);
				args[1] = new JniArgumentValue(foregroundDrawable == null ? IntPtr.Zero : foregroundDrawable.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setDropTargetDrawables.(Landroid/graphics/drawable/Drawable;Landroid/graphics/drawable/Drawable;)V", this, args);
			}
			finally
			{
				GC.KeepAlive(backgroundDrawable);
				GC.KeepAlive(foregroundDrawable);
			}
		}

		/// <summary>
		/// Wraps a Java object that implements DragItemCallback but has no managed object behind
		/// it, so C# code can call its two methods.
		/// </summary>
		[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemRecyclerView$DragItemCallback", DoNotGenerateAcw = true)]
		internal class IDragItemCallbackInvoker : global::Java.Lang.Object, IDragItemCallback
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragItemRecyclerView$DragItemCallback", typeof(IDragItemCallbackInvoker));

			/// <summary>
			/// Global reference to the wrapped object's own runtime class, not the interface;
			/// method IDs are looked up on it, and Dispose releases it.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_canDragItemAtPosition_I;
			/// <summary>
			/// Per-instance method ID cache, zero until the first call.
			/// </summary>
			IntPtr id_canDragItemAtPosition_I;
			static Delegate cb_canDropItemAtPosition_I;
			IntPtr id_canDropItemAtPosition_I;

			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Returns the existing managed peer for the handle or, failing that, a new wrapper
			/// registered for the interface.
			/// </summary>
			public static IDragItemCallback GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IDragItemCallback>(handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor call, so a handle of the wrong Java type is
			/// rejected with InvalidCastException before any wrapper holds it.
			/// </summary>
			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.gartarex.draglistview.DragItemRecyclerView.DragItemCallback"));
				return handle;
			}

			/// <summary>
			/// The class reference is deleted and then zeroed, so a second Dispose does not delete
			/// it again; base.Dispose then releases the object handle.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			public IDragItemCallbackInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				// GetObjectClass gives a local reference that is valid only in the current native
				// frame; it is promoted to a global reference so it outlives this call, and the
				// local one is freed at once.
				IntPtr localRef = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(localRef);
				JNIEnv.DeleteLocalRef(localRef);
			}

			static Delegate GetCanDragItemAtPosition_IHandler()
			{
				if (cb_canDragItemAtPosition_I == null)
					cb_canDragItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDragItemAtPosition_I));
				return cb_canDragItemAtPosition_I;
			}

			/// <summary>
			/// Entry point from Java when a managed class implements the interface; the bool result
			/// goes straight back to Java.
			/// </summary>
			static bool n_CanDragItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var callback = global::Java.Lang.Object.GetObject<IDragItemCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return callback.CanDragItemAtPosition(p0);
			}

			/// <summary>
			/// Looks the method ID up on first use and reuses it; p0 goes in as an int and the Java
			/// result is returned unchanged.
			/// </summary>
			public unsafe bool CanDragItemAtPosition(int p0)
			{
				if (id_canDragItemAtPosition_I == IntPtr.Zero)
					id_canDragItemAtPosition_I = JNIEnv.GetMethodID(class_ref, "canDragItemAtPosition", "(I)Z");
				JValue* args = stackalloc JValue[1];
				args[0] = new JValue(p0);
				return JNIEnv.CallBooleanMethod(Handle, id_canDragItemAtPosition_I, args);
			}

			static Delegate GetCanDropItemAtPosition_IHandler()
			{
				if (cb_canDropItemAtPosition_I == null)
					cb_canDropItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDropItemAtPosition_I));
				return cb_canDropItemAtPosition_I;
			}

			static bool n_CanDropItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var callback = global::Java.Lang.Object.GetObject<IDragItemCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return callback.CanDropItemAtPosition(p0);
			}

			/// <summary>
			/// Same lookup-once-then-call path as CanDragItemAtPosition, for the Java
			/// canDropItemAtPosition method.
			/// </summary>
			public unsafe bool CanDropItemAtPosition(int p0)
			{
				if (id_canDropItemAtPosition_I == IntPtr.Zero)
					id_canDropItemAtPosition_I = JNIEnv.GetMethodID(class_ref, "canDropItemAtPosition", "(I)Z");
				JValue* args = stackalloc JValue[1];
				args[0] = new JValue(p0);
				return JNIEnv.CallBooleanMethod(Handle, id_canDropItemAtPosition_I, args);
			}
		}

		/// <summary>
		/// Wraps a Java object that implements DragItemListener with no managed object behind it,
		/// following the same pattern as IDragItemCallbackInvoker for three void methods.
		/// </summary>
		[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemRecyclerView$DragItemListener", DoNotGenerateAcw = true)]
		internal class IDragItemListenerInvoker : global::Java.Lang.Object, IDragItemListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragItemRecyclerView$DragItemListener", typeof(IDragItemListenerInvoker));

			/// <summary>
			/// Global reference to the wrapped object's runtime class, taken in the constructor and
			/// released in Dispose; the three id_ fields are looked up on it.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_onDragEnded_I;
			IntPtr id_onDragEnded_I;
			static Delegate cb_onDragStarted_IFF;
			IntPtr id_onDragStarted_IFF;
			static Delegate cb_onDragging_IFF;
			IntPtr id_onDragging_IFF;

			static IntPtr java_class_ref
			{
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass
			{
				get { return class_ref; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}

			public static IDragItemListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IDragItemListener>(handle, transfer);
			}

			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.gartarex.draglistview.DragItemRecyclerView.DragItemListener"));
				return handle;
			}

			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Validate rejects a handle of the wrong Java type first; then the object's class is
			/// pinned by a global reference and the temporary local one is freed.
			/// </summary>
			public IDragItemListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr localRef = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(localRef);
				JNIEnv.DeleteLocalRef(localRef);
			}

			static Delegate GetOnDragEnded_IHandler()
			{
				if (cb_onDragEnded_I == null)
					cb_onDragEnded_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnDragEnded_I));
				return cb_onDragEnded_I;
			}

			static void n_OnDragEnded_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var listener = global::Java.Lang.Object.GetObject<IDragItemListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				listener.OnDragEnded(p0);
			}

			/// <summary>
			/// p0 is passed through unchanged; the method ID is cached after the first call.
			/// </summary>
			public unsafe void OnDragEnded(int p0)
			{
				if (id_onDragEnded_I == IntPtr.Zero)
					id_onDragEnded_I = JNIEnv.GetMethodID(class_ref, "onDragEnded", "(I)V");
				JValue* args = stackalloc JValue[1];
				args[0] = new JValue(p0);
				JNIEnv.CallVoidMethod(Handle, id_onDragEnded_I, args);
			}

			static Delegate GetOnDragStarted_IFFHandler()
			{
				if (cb_onDragStarted_IFF == null)
					cb_onDragStarted_IFF = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPIFF_V(n_OnDragStarted_IFF));
				return cb_onDragStarted_IFF;
			}

			static void n_OnDragStarted_IFF(IntPtr jnienv, IntPtr native__this, int p0, float p1, float p2)
			{
				var listener = global::Java.Lang.Object.GetObject<IDragItemListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				listener.OnDragStarted(p0, p1, p2);
			}

			/// <summary>
			/// p0, p1 and p2 are passed in the int, float, float order of the "(IFF)V" signature.
			/// </summary>
			public unsafe void OnDragStarted(int p0, float p1, float p2)
			{
				if (id_onDragStarted_IFF == IntPtr.Zero)
					id_onDragStarted_IFF = JNIEnv.GetMethodID(class_ref, "onDragStarted", "(IFF)V");
				JValue* args = stackalloc JValue[3];
				args[0] = new JValue(p0);
				args[1] = new JValue(p1);
				args[2] = new JValue(p2);
				JNIEnv.CallVoidMethod(Handle, id_onDragStarted_IFF, args);
			}

			static Delegate GetOnDragging_IFFHandler()
			{
				if (cb_onDragging_IFF == null)
					cb_onDragging_IFF = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPIFF_V(n_OnDragging_IFF));
				return cb_onDragging_IFF;
			}

			static void n_OnDragging_IFF(IntPtr jnienv, IntPtr native__this, int p0, float p1, float p2)
			{
				var listener = global::Java.Lang.Object.GetObject<IDragItemListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				listener.OnDragging(p0, p1, p2);
			}

			/// <summary>
			/// Same marshalling as OnDragStarted, aimed at the Java onDragging method.
			/// </summary>
			public unsafe void OnDragging(int p0, float p1, float p2)
			{
				if (id_onDragging_IFF == IntPtr.Zero)
					id_onDragging_IFF = JNIEnv.GetMethodID(class_ref, "onDragging", "(IFF)V");
				JValue* args = stackalloc JValue[3];
				args[0] = new JValue(p0);
				args[1] = new JValue(p1);
				args[2] = new JValue(p2);
				JNIEnv.CallVoidMethod(Handle, id_onDragging_IFF, args);
			}
		}

		/// <summary>
		/// Carries the three raw values of an OnDragStarted call unchanged and read-only; the
		/// implementor builds one per call.
		/// </summary>
		public class DragStartedEventArgs : EventArgs
		{
			private int p0; public int P0
			{
				get { return p0; }
			}

			private float p1; public float P1
			{
				get { return p1; }
			}

			private float p2; public float P2
			{
				get { return p2; }
			}


			public DragStartedEventArgs(int p0, float p1, float p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
		}
		/// <summary>
		/// Carries the three raw values of an OnDragging call unchanged and read-only.
		/// </summary>
		public class DraggingEventArgs : EventArgs
		{
			private int p0; public int P0
			{
				get { return p0; }
			}

			private float p1; public float P1
			{
				get { return p1; }
			}

			private float p2; public float P2
			{
				get { return p2; }
			}


			public DraggingEventArgs(int p0, float p1, float p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}
		}
		/// <summary>
		/// Carries the single value of an OnDragEnded call unchanged and read-only.
		/// </summary>
		public class DragEndedEventArgs : EventArgs
		{
			private int p0; public int P0
			{
				get { return p0; }
			}


			public DragEndedEventArgs(int p0)
			{
				this.p0 = p0;
			}
		}

		// Listener implementation helper class
		[global::Android.Runtime.Register("mono/com/gartarex/draglistview/DragItemRecyclerView_DragItemListenerImplementor")]
		internal sealed class IDragItemListenerImplementor : global::Java.Lang.Object, global::Com.Gartarex.Draglistview.DragItemRecyclerView.IDragItemListener
		{
			/// <summary>
			/// The object given to the constructor; every event reports it as sender, so handlers
			/// see that object rather than this implementor.
			/// </summary>
			object sender;

			/// <summary>
			/// Public handler fields that the owning code attaches to and removes from; a listener
			/// call with no handler attached does nothing.
			/// </summary>
			public EventHandler<DragEndedEventArgs> OnDragEndedHandler;
			public EventHandler<DragStartedEventArgs> OnDragStartedHandler;
			public EventHandler<DraggingEventArgs> OnDraggingHandler;

			/// <summary>
			/// Creates its Java counterpart through the no-argument Java constructor, and the base
			/// constructor takes over the resulting local reference.
			/// </summary>
			public IDragItemListenerImplementor(object sender) :
				base(global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/gartarex/draglistview/DragItemRecyclerView_DragItemListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
			{
				// Runs the Java constructor only after the handle is set, then records the sender.
				global::Android.Runtime.JNIEnv.FinishCreateInstance(Handle, "()V");
				this.sender = sender;
			}

			public void OnDragEnded(int p0)
			{
				// The handler is copied to a local first, so a handler removed on another thread
				// between the null check and the call cannot cause a NullReferenceException.
				var __h = OnDragEndedHandler;
				if (__h != null)
					__h(sender, new DragEndedEventArgs(p0));
			}
			public void OnDragStarted(int p0, float p1, float p2)
			{
				var __h = OnDragStartedHandler;
				if (__h != null)
					__h(sender, new DragStartedEventArgs(p0, p1, p2));
			}
			public void OnDragging(int p0, float p1, float p2)
			{
				var __h = OnDraggingHandler;
				if (__h != null)
					__h(sender, new DraggingEventArgs(p0, p1, p2));
			}

			/// <summary>
			/// True only when all three handler fields are null; value itself must not be null.
			/// </summary>
			internal static bool __IsEmpty(IDragItemListenerImplementor value)
			{
				return value.OnDragEndedHandler == null && value.OnDragStartedHandler == null && value.OnDraggingHandler == null;
			}
		}

		/// <summary>
		/// Registering the invoker's name lets the runtime wrap a Java DragItemCallback that has no
		/// managed class in IDragItemCallbackInvoker.
		/// </summary>
		[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemRecyclerView$DragItemCallback", "", "Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemCallbackInvoker")]
		public interface IDragItemCallback : IJavaObject, IJavaPeerable
		{
			/// <summary>
			/// The handler string names the getter, its declaring type and the assembly used to
			/// bind the native method when a managed class implements this interface.
			/// </summary>
			[global::Android.Runtime.Register("canDragItemAtPosition", "(I)Z", "GetCanDragItemAtPosition_IHandler:Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemCallbackInvoker, DragListViewBinding")]
			bool CanDragItemAtPosition(int p0);

			[global::Android.Runtime.Register("canDropItemAtPosition", "(I)Z", "GetCanDropItemAtPosition_IHandler:Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemCallbackInvoker, DragListViewBinding")]
			bool CanDropItemAtPosition(int p0);
		}

		/// <summary>
		/// Registering the invoker's name lets the runtime wrap a Java DragItemListener that has no
		/// managed class in IDragItemListenerInvoker; IDragItemListenerImplementor also implements
		/// this interface.
		/// </summary>
		[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemRecyclerView$DragItemListener", "", "Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemListenerInvoker")]
		public interface IDragItemListener : IJavaObject, IJavaPeerable
		{
			[global::Android.Runtime.Register("onDragEnded", "(I)V", "GetOnDragEnded_IHandler:Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemListenerInvoker, DragListViewBinding")]
			void OnDragEnded(int p0);

			[global::Android.Runtime.Register("onDragStarted", "(IFF)V", "GetOnDragStarted_IFFHandler:Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemListenerInvoker, DragListViewBinding")]
			void OnDragStarted(int p0, float p1, float p2);

			[global::Android.Runtime.Register("onDragging", "(IFF)V", "GetOnDragging_IFFHandler:Com.Gartarex.Draglistview.DragItemRecyclerView/IDragItemListenerInvoker, DragListViewBinding")]
			void OnDragging(int p0, float p1, float p2);
		}
	}
}
