/*
 * Exposes a Java drag-and-drop list view, along with its nested callback and listener types, to C#
 * through JNI. Outgoing calls go through _members, which resolves each Java method from a
 * "name.signature" string and invokes it on this object's handle. Incoming calls from Java land in
 * the static n_ methods. They are reached through delegates that each Get...Handler method builds
 * on first request and then caches in a cb_ field. The Invoker classes wrap Java objects that
 * implement an interface, and the Implementor class goes the other way, turning Java listener
 * calls into C# events. Each event kind shares one Implementor, and the Java listener is cleared
 * once the last handler of that kind is removed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Gartarex.Draglistview.Swipe;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
	/// <summary>
	/// Maps this class onto the existing Java class of that name. DoNotGenerateAcw stops the build
	/// from producing a second Java class for it, since the Java side already provides one.
	/// </summary>
	[Register("com/gartarex/draglistview/DragListView", DoNotGenerateAcw = true)]
	public class DragListView : FrameLayout
	{
		/// <summary>
		/// Holds the Java class and its method lookups for this type. Every outgoing call below
		/// passes a "name.signature" key to it. The signature part must match the Java method
		/// exactly, or the lookup fails at run time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView", typeof(DragListView));

		/// <summary>
		/// Each cb_ field caches the delegate that lets Java call the matching n_ method. It stays
		/// null until its Get...Handler method first runs, and later requests return the same
		/// delegate.
		/// </summary>
		static Delegate cb_getAdapter;
		static Delegate cb_isDragEnabled;
		static Delegate cb_setDragEnabled_Z;
		static Delegate cb_isDragging;
		static Delegate cb_getRecyclerView;
		static Delegate cb_resetSwipedViews_Landroid_view_View_;
		static Delegate cb_setAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z;
		static Delegate cb_setCanDragHorizontally_Z;
		static Delegate cb_setCanNotDragAboveTopItem_Z;
		static Delegate cb_setCanNotDragBelowBottomItem_Z;
		static Delegate cb_setCustomDragItem_Lcom_gartarex_draglistview_DragItem_;
		static Delegate cb_setDisableReorderWhenDragging_Z;
		static Delegate cb_setDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_;
		static Delegate cb_setDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_;
		static Delegate cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_;
		static Delegate cb_setLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_;
		static Delegate cb_setScrollingEnabled_Z;
		static Delegate cb_setSnapDragItemToTouch_Z;
		static Delegate cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_;

		/// <summary>
		/// Shared slots for the drag-event and swipe-event Implementors. Every add and remove
		/// accessor below passes the matching field by ref to EventHelper, so all three drag events
		/// use one slot and all three swipe events use the other.
		/// </summary>
		WeakReference weak_implementor_SetDragListListener;
		WeakReference weak_implementor_SetSwipeListener;

		/// <summary>
		/// Handle of the Java class object, read from _members. It is static and shared by all
		/// instances of this wrapper.
		/// </summary>
		internal static IntPtr class_ref
		{
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Returns this class's own peer data so member lookups and dispatch decisions use this
		/// Java class rather than the FrameLayout binding's.
		/// </summary>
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
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type that _members was built for. It is compared with the runtime type of
		/// the instance when deciding between virtual and non-virtual Java calls.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType
		{
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a Java DragListView already exists and only a managed wrapper is needed.
		/// transfer says whether the wrapper takes over the JNI reference it is given or copies it.
		/// </summary>
		protected DragListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Builds a new Java DragListView with only a Context. The base call with IntPtr.Zero
		/// leaves the handle empty until the Java object is made below.
		/// </summary>
		[Register(".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe DragListView(Context context) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;)V";

			// Handle is already set when the Java side constructed this object first and is now
			// running the managed constructor. In that case no second Java instance may be
			// created, so the method returns at once.
			if (Handle != IntPtr.Zero)
				return;

			try
			{
				// The argument block lives on the stack, and its length of one matches the single
				// Context parameter in __id.
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// A null context is sent to Java as a null reference instead of being rejected
				// here, so any check is left to the Java constructor.
				__args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// GetType() is passed so that, for a managed subclass, the Java class registered
				// for that subclass is instantiated rather than the base Java class.
				var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				// SetHandle takes ownership of the returned local reference (TransferLocalRef), so
				// it must not be deleted here.
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				// The Java constructor arguments are applied only after the handle is set. Any
				// call Java makes back into this object while constructing therefore already finds
				// this wrapper.
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			}
			finally
			{
				// Only the raw handle went into __args, so KeepAlive holds the context wrapper
				// reachable until the JNI call returns. Without it, the wrapper could be collected
				// and its handle released mid-call.
				GC.KeepAlive(context);
			}
		}

		/// <summary>
		/// Same two-step creation as the single-argument constructor, with an attribute set as used
		/// by layout inflation.
		/// </summary>
		[Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
		public unsafe DragListView(Context context, IAttributeSet attrs) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;)V";

			if (Handle != IntPtr.Zero)
				return;

			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// IAttributeSet is an interface, so it is cast to Java.Lang.Object to read its
				// handle. A C# class that implements IAttributeSet without deriving from
				// Java.Lang.Object makes this cast throw InvalidCastException.
				__args[1] = new JniArgumentValue(attrs == null ? IntPtr.Zero : ((Java.Lang.Object)attrs).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			}
			finally
			{
				GC.KeepAlive(context);
				GC.KeepAlive(attrs);
			}
		}

		/// <summary>
		/// Three-argument form that also passes a default style attribute id to the Java
		/// constructor.
		/// </summary>
		[Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;I)V", "")]
		public unsafe DragListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Landroid/content/Context;Landroid/util/AttributeSet;I)V";

			if (Handle != IntPtr.Zero)
				return;

			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[3];
				__args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				__args[1] = new JniArgumentValue(attrs == null ? IntPtr.Zero : ((Java.Lang.Object)attrs).Handle);
				// defStyleAttr is a plain int copied into the block, so unlike the object
				// arguments it needs no KeepAlive in the finally block.
				__args[2] = new JniArgumentValue(defStyleAttr);
				var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			}
			finally
			{
				GC.KeepAlive(context);
				GC.KeepAlive(attrs);
			}
		}

		/// <summary>
		/// Named in the Register attribute on the Adapter getter. It is called when a managed
		/// subclass overrides Adapter, so that Java calls to getAdapter are routed to n_GetAdapter.
		/// </summary>
		static Delegate GetGetAdapterHandler()
		{
			if (cb_getAdapter == null)
				cb_getAdapter = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetAdapter));
			return cb_getAdapter;
		}

		/// <summary>
		/// Entry point from Java. It finds the managed wrapper for native__this without taking over
		/// its reference, reads the possibly overridden Adapter, and returns a fresh local
		/// reference for Java to own. A null adapter returns IntPtr.Zero.
		/// </summary>
		static IntPtr n_GetAdapter(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle(__this.Adapter);
		}

		public virtual DragItemAdapter Adapter
		{
			[Register("getAdapter", "()Lcom/gartarex/draglistview/DragItemAdapter;", "GetGetAdapterHandler")]
			get
			{
				// With TransferLocalRef, GetObject takes over the local reference from the call. A
				// null Java result yields a null adapter.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getAdapter.()Lcom/gartarex/draglistview/DragItemAdapter;", this, null);
				return Java.Lang.Object.GetObject<DragItemAdapter>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetIsDragEnabledHandler()
		{
			if (cb_isDragEnabled == null)
				cb_isDragEnabled = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsDragEnabled));
			return cb_isDragEnabled;
		}

		/// <summary>
		/// Lets Java read DragEnabled from a managed subclass that overrides it.
		/// </summary>
		static bool n_IsDragEnabled(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DragEnabled;
		}

		static Delegate GetSetDragEnabled_ZHandler()
		{
			if (cb_setDragEnabled_Z == null)
				cb_setDragEnabled_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetDragEnabled_Z));
			return cb_setDragEnabled_Z;
		}

		/// <summary>
		/// Lets Java's setDragEnabled reach a managed override of the DragEnabled setter.
		/// </summary>
		static void n_SetDragEnabled_Z(IntPtr jnienv, IntPtr native__this, bool enabled)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DragEnabled = enabled;
		}

		/// <summary>
		/// The value is not stored in C#. The getter and setter each cross into Java's
		/// isDragEnabled and setDragEnabled, so the Java object holds the only state.
		/// </summary>
		public virtual unsafe bool DragEnabled
		{
			[Register("isDragEnabled", "()Z", "GetIsDragEnabledHandler")]
			get
			{
				return _members.InstanceMethods.InvokeVirtualBooleanMethod("isDragEnabled.()Z", this, null);
			}
			[Register("setDragEnabled", "(Z)V", "GetSetDragEnabled_ZHandler")]
			set
			{
				// The bool is passed as a JNI boolean in a one-slot block. No object is involved,
				// so no KeepAlive is needed.
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(value);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setDragEnabled.(Z)V", this, __args);
			}
		}

		static Delegate GetIsDraggingHandler()
		{
			if (cb_isDragging == null)
				cb_isDragging = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsDragging));
			return cb_isDragging;
		}

		/// <summary>
		/// Lets Java's isDragging call reach a managed override of IsDragging.
		/// </summary>
		static bool n_IsDragging(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsDragging;
		}

		/// <summary>
		/// Read-only. Each read asks Java at that moment, so the value can change between two reads
		/// while a drag is in progress.
		/// </summary>
		public virtual bool IsDragging
		{
			[Register("isDragging", "()Z", "GetIsDraggingHandler")]
			get
			{
				return _members.InstanceMethods.InvokeVirtualBooleanMethod("isDragging.()Z", this, null);
			}
		}

		static Delegate GetGetRecyclerViewHandler()
		{
			if (cb_getRecyclerView == null)
				cb_getRecyclerView = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetRecyclerView));
			return cb_getRecyclerView;
		}

		/// <summary>
		/// Converts the managed RecyclerView to a new local reference for Java, or IntPtr.Zero when
		/// it is null.
		/// </summary>
		static IntPtr n_GetRecyclerView(IntPtr jnienv, IntPtr native__this)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle(__this.RecyclerView);
		}

		/// <summary>
		/// Every read crosses JNI again and wraps the returned reference with TransferLocalRef.
		/// Nothing is cached on the C# side.
		/// </summary>
		public virtual Android.Support.V7.Widget.RecyclerView RecyclerView
		{
			[Register("getRecyclerView", "()Landroid/support/v7/widget/RecyclerView;", "GetGetRecyclerViewHandler")]
			get
			{
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getRecyclerView.()Landroid/support/v7/widget/RecyclerView;", this, null);
				return Java.Lang.Object.GetObject<Android.Support.V7.Widget.RecyclerView>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate GetResetSwipedViews_Landroid_view_View_Handler()
		{
			if (cb_resetSwipedViews_Landroid_view_View_ == null)
				cb_resetSwipedViews_Landroid_view_View_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_ResetSwipedViews_Landroid_view_View_));
			return cb_resetSwipedViews_Landroid_view_View_;
		}

		/// <summary>
		/// exceptionView is looked up without taking over its reference. A zero handle gives null,
		/// which is passed on unchanged.
		/// </summary>
		static void n_ResetSwipedViews_Landroid_view_View_(IntPtr jnienv, IntPtr native__this, IntPtr native_exceptionView)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var exceptionView = Java.Lang.Object.GetObject<View>(native_exceptionView, JniHandleOwnership.DoNotTransfer);
			__this.ResetSwipedViews(exceptionView);
		}

		/// <summary>
		/// Forwards exceptionView to Java's resetSwipedViews. A null view is sent as a null
		/// reference, and the finally block holds the view alive until the call returns.
		/// </summary>
		[Register("resetSwipedViews", "(Landroid/view/View;)V", "GetResetSwipedViews_Landroid_view_View_Handler")]
		public virtual unsafe void ResetSwipedViews(View exceptionView)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(exceptionView == null ? IntPtr.Zero : exceptionView.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("resetSwipedViews.(Landroid/view/View;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(exceptionView);
			}
		}

		static Delegate GetSetAdapter_Lcom_gartarex_draglistview_DragItemAdapter_ZHandler()
		{
			if (cb_setAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z == null)
				cb_setAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLZ_V(n_SetAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z));
			return cb_setAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z;
		}

		/// <summary>
		/// Rebuilds both arguments from Java, the adapter as a wrapper and the flag as a bool,
		/// before calling the managed override.
		/// </summary>
		static void n_SetAdapter_Lcom_gartarex_draglistview_DragItemAdapter_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_adapter, bool hasFixedItemSize)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var adapter = Java.Lang.Object.GetObject<DragItemAdapter>(native_adapter, JniHandleOwnership.DoNotTransfer);
			__this.SetAdapter(adapter, hasFixedItemSize);
		}

		/// <summary>
		/// Sends the adapter handle and the hasFixedItemSize flag to Java in a single call. A null
		/// adapter goes as a null reference, and any check on it is left to Java.
		/// </summary>
		[Register("setAdapter", "(Lcom/gartarex/draglistview/DragItemAdapter;Z)V", "GetSetAdapter_Lcom_gartarex_draglistview_DragItemAdapter_ZHandler")]
		public virtual unsafe void SetAdapter(DragItemAdapter adapter, bool hasFixedItemSize)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(adapter == null ? IntPtr.Zero : adapter.Handle);
				__args[1] = new JniArgumentValue(hasFixedItemSize);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setAdapter.(Lcom/gartarex/draglistview/DragItemAdapter;Z)V", this, __args);
			}
			finally
			{
				// Keeps the adapter wrapper alive until Java has received its handle.
				GC.KeepAlive(adapter);
			}
		}

		static Delegate GetSetCanDragHorizontally_ZHandler()
		{
			if (cb_setCanDragHorizontally_Z == null)
				cb_setCanDragHorizontally_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetCanDragHorizontally_Z));
			return cb_setCanDragHorizontally_Z;
		}

		/// <summary>
		/// Used only when a managed subclass overrides SetCanDragHorizontally, so Java's
		/// setCanDragHorizontally reaches that override.
		/// </summary>
		static void n_SetCanDragHorizontally_Z(IntPtr jnienv, IntPtr native__this, bool canDragHorizontally)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCanDragHorizontally(canDragHorizontally);
		}

		[Register("setCanDragHorizontally", "(Z)V", "GetSetCanDragHorizontally_ZHandler")]
		public virtual unsafe void SetCanDragHorizontally(bool canDragHorizontally)
		{
			// The single argument is a bool, so this setter, like the other flag setters below,
			// needs no try/finally to keep anything alive.
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(canDragHorizontally);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setCanDragHorizontally.(Z)V", this, __args);
		}

		static Delegate GetSetCanNotDragAboveTopItem_ZHandler()
		{
			if (cb_setCanNotDragAboveTopItem_Z == null)
				cb_setCanNotDragAboveTopItem_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetCanNotDragAboveTopItem_Z));
			return cb_setCanNotDragAboveTopItem_Z;
		}

		static void n_SetCanNotDragAboveTopItem_Z(IntPtr jnienv, IntPtr native__this, bool canNotDragAboveTop)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCanNotDragAboveTopItem(canNotDragAboveTop);
		}

		/// <summary>
		/// Passes the flag straight to Java's setCanNotDragAboveTopItem. Nothing about it is kept
		/// in C#.
		/// </summary>
		[Register("setCanNotDragAboveTopItem", "(Z)V", "GetSetCanNotDragAboveTopItem_ZHandler")]
		public virtual unsafe void SetCanNotDragAboveTopItem(bool canNotDragAboveTop)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(canNotDragAboveTop);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setCanNotDragAboveTopItem.(Z)V", this, __args);
		}

		static Delegate GetSetCanNotDragBelowBottomItem_ZHandler()
		{
			if (cb_setCanNotDragBelowBottomItem_Z == null)
				cb_setCanNotDragBelowBottomItem_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetCanNotDragBelowBottomItem_Z));
			return cb_setCanNotDragBelowBottomItem_Z;
		}

		static void n_SetCanNotDragBelowBottomItem_Z(IntPtr jnienv, IntPtr native__this, bool canNotDragBelowBottom)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetCanNotDragBelowBottomItem(canNotDragBelowBottom);
		}

		/// <summary>
		/// Passes the flag straight to Java's setCanNotDragBelowBottomItem. Nothing about it is
		/// kept in C#.
		/// </summary>
		[Register("setCanNotDragBelowBottomItem", "(Z)V", "GetSetCanNotDragBelowBottomItem_ZHandler")]
		public virtual unsafe void SetCanNotDragBelowBottomItem(bool canNotDragBelowBottom)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(canNotDragBelowBottom);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setCanNotDragBelowBottomItem.(Z)V", this, __args);
		}

		static Delegate GetSetCustomDragItem_Lcom_gartarex_draglistview_DragItem_Handler()
		{
			if (cb_setCustomDragItem_Lcom_gartarex_draglistview_DragItem_ == null)
				cb_setCustomDragItem_Lcom_gartarex_draglistview_DragItem_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetCustomDragItem_Lcom_gartarex_draglistview_DragItem_));
			return cb_setCustomDragItem_Lcom_gartarex_draglistview_DragItem_;
		}

		/// <summary>
		/// Wraps the incoming Java DragItem without taking over its reference before calling the
		/// managed override.
		/// </summary>
		static void n_SetCustomDragItem_Lcom_gartarex_draglistview_DragItem_(IntPtr jnienv, IntPtr native__this, IntPtr native_dragItem)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var dragItem = Java.Lang.Object.GetObject<DragItem>(native_dragItem, JniHandleOwnership.DoNotTransfer);
			__this.SetCustomDragItem(dragItem);
		}

		/// <summary>
		/// Hands the DragItem's handle to Java. A null dragItem is sent as a null reference.
		/// </summary>
		[Register("setCustomDragItem", "(Lcom/gartarex/draglistview/DragItem;)V", "GetSetCustomDragItem_Lcom_gartarex_draglistview_DragItem_Handler")]
		public virtual unsafe void SetCustomDragItem(DragItem dragItem)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(dragItem == null ? IntPtr.Zero : dragItem.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setCustomDragItem.(Lcom/gartarex/draglistview/DragItem;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(dragItem);
			}
		}

		static Delegate GetSetDisableReorderWhenDragging_ZHandler()
		{
			if (cb_setDisableReorderWhenDragging_Z == null)
				cb_setDisableReorderWhenDragging_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetDisableReorderWhenDragging_Z));
			return cb_setDisableReorderWhenDragging_Z;
		}

		static void n_SetDisableReorderWhenDragging_Z(IntPtr jnienv, IntPtr native__this, bool disableReorder)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetDisableReorderWhenDragging(disableReorder);
		}

		/// <summary>
		/// Forwards the flag to Java's setDisableReorderWhenDragging as a single JNI boolean.
		/// </summary>
		[Register("setDisableReorderWhenDragging", "(Z)V", "GetSetDisableReorderWhenDragging_ZHandler")]
		public virtual unsafe void SetDisableReorderWhenDragging(bool disableReorder)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(disableReorder);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setDisableReorderWhenDragging.(Z)V", this, __args);
		}

		static Delegate GetSetDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_Handler()
		{
			if (cb_setDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_ == null)
				cb_setDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_));
			return cb_setDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_;
		}

		static void n_SetDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_(IntPtr jnienv, IntPtr native__this, IntPtr native_callback)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The runtime wraps the Java callback object, using IDragListCallbackInvoker when it
			// has no managed peer.
			var callback = Java.Lang.Object.GetObject<IDragListCallback>(native_callback, JniHandleOwnership.DoNotTransfer);
			__this.SetDragListCallback(callback);
		}

		/// <summary>
		/// The cast below needs the callback to derive from Java.Lang.Object, for example via
		/// DragListCallbackAdapter. A plain C# class implementing IDragListCallback throws
		/// InvalidCastException.
		/// </summary>
		[Register("setDragListCallback", "(Lcom/gartarex/draglistview/DragListView$DragListCallback;)V", "GetSetDragListCallback_Lcom_gartarex_draglistview_DragListView_DragListCallback_Handler")]
		public virtual unsafe void SetDragListCallback(IDragListCallback callback)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(callback == null ? IntPtr.Zero : ((Java.Lang.Object)callback).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setDragListCallback.(Lcom/gartarex/draglistview/DragListView$DragListCallback;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(callback);
			}
		}

		static Delegate GetSetDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_Handler()
		{
			if (cb_setDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_ == null)
				cb_setDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_));
			return cb_setDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_;
		}

		static void n_SetDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java listener as IDragListListener, through IDragListListenerInvoker when
			// it is not a managed object.
			var listener = Java.Lang.Object.GetObject<IDragListListener>(native_listener, JniHandleOwnership.DoNotTransfer);
			__this.SetDragListListener(listener);
		}

		/// <summary>
		/// The drag events below also call this method, with their Implementor on add and with null
		/// on the last remove. A direct call and the events therefore go through the same
		/// setDragListListener call.
		/// </summary>
		[Register("setDragListListener", "(Lcom/gartarex/draglistview/DragListView$DragListListener;)V", "GetSetDragListListener_Lcom_gartarex_draglistview_DragListView_DragListListener_Handler")]
		public virtual unsafe void SetDragListListener(IDragListListener listener)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// As with the callback, the listener must derive from Java.Lang.Object, or the
				// cast throws.
				__args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setDragListListener.(Lcom/gartarex/draglistview/DragListView$DragListListener;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(listener);
			}
		}

		static Delegate GetSetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_Handler()
		{
			if (cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_ == null)
				cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_SetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_));
			return cb_setDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_;
		}

		/// <summary>
		/// Both drawables are rebuilt from Java without taking over their references. Either may
		/// arrive as null.
		/// </summary>
		static void n_SetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_(IntPtr jnienv, IntPtr native__this, IntPtr native_backgroundDrawable, IntPtr native_foregroundDrawable)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var backgroundDrawable = Java.Lang.Object.GetObject<Drawable>(native_backgroundDrawable, JniHandleOwnership.DoNotTransfer);
			var foregroundDrawable = Java.Lang.Object.GetObject<Drawable>(native_foregroundDrawable, JniHandleOwnership.DoNotTransfer);
			__this.SetDropTargetDrawables(backgroundDrawable, foregroundDrawable);
		}

		/// <summary>
		/// Either drawable may be null and is then sent as a null reference. Both are kept alive in
		/// the finally block until the call returns.
		/// </summary>
		[Register("setDropTargetDrawables", "(Landroid/graphics/drawable/Drawable;Landroid/graphics/drawable/Drawable;)V", "GetSetDropTargetDrawables_Landroid_graphics_drawable_Drawable_Landroid_graphics_drawable_Drawable_Handler")]
		public virtual unsafe void SetDropTargetDrawables(Drawable backgroundDrawable, Drawable foregroundDrawable)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(backgroundDrawable == null ? IntPtr.Zero : backgroundDrawable.Handle);
				__args[1] = new JniArgumentValue(foregroundDrawable == null ? IntPtr.Zero : foregroundDrawable.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setDropTargetDrawables.(Landroid/graphics/drawable/Drawable;Landroid/graphics/drawable/Drawable;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(backgroundDrawable);
				GC.KeepAlive(foregroundDrawable);
			}
		}

		static Delegate GetSetLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_Handler()
		{
			if (cb_setLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_ == null)
				cb_setLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_));
			return cb_setLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_;
		}

		static void n_SetLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_(IntPtr jnienv, IntPtr native__this, IntPtr native_layout)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var layout = Java.Lang.Object.GetObject<Android.Support.V7.Widget.RecyclerView.LayoutManager>(native_layout, JniHandleOwnership.DoNotTransfer);
			__this.SetLayoutManager(layout);
		}

		/// <summary>
		/// The JNI signature writes the nested Java type as RecyclerView$LayoutManager, and the "$"
		/// must stay for the method lookup to succeed.
		/// </summary>
		[Register("setLayoutManager", "(Landroid/support/v7/widget/RecyclerView$LayoutManager;)V", "GetSetLayoutManager_Landroid_support_v7_widget_RecyclerView_LayoutManager_Handler")]
		public virtual unsafe void SetLayoutManager(Android.Support.V7.Widget.RecyclerView.LayoutManager layout)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(layout == null ? IntPtr.Zero : layout.Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setLayoutManager.(Landroid/support/v7/widget/RecyclerView$LayoutManager;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(layout);
			}
		}

		static Delegate GetSetScrollingEnabled_ZHandler()
		{
			if (cb_setScrollingEnabled_Z == null)
				cb_setScrollingEnabled_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetScrollingEnabled_Z));
			return cb_setScrollingEnabled_Z;
		}

		static void n_SetScrollingEnabled_Z(IntPtr jnienv, IntPtr native__this, bool scrollingEnabled)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetScrollingEnabled(scrollingEnabled);
		}

		/// <summary>
		/// Forwards scrollingEnabled to Java's setScrollingEnabled. The C# side keeps no copy.
		/// </summary>
		[Register("setScrollingEnabled", "(Z)V", "GetSetScrollingEnabled_ZHandler")]
		public virtual unsafe void SetScrollingEnabled(bool scrollingEnabled)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(scrollingEnabled);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setScrollingEnabled.(Z)V", this, __args);
		}

		static Delegate GetSetSnapDragItemToTouch_ZHandler()
		{
			if (cb_setSnapDragItemToTouch_Z == null)
				cb_setSnapDragItemToTouch_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSnapDragItemToTouch_Z));
			return cb_setSnapDragItemToTouch_Z;
		}

		static void n_SetSnapDragItemToTouch_Z(IntPtr jnienv, IntPtr native__this, bool snapToTouch)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetSnapDragItemToTouch(snapToTouch);
		}

		/// <summary>
		/// Forwards snapToTouch to Java's setSnapDragItemToTouch. The C# side keeps no copy.
		/// </summary>
		[Register("setSnapDragItemToTouch", "(Z)V", "GetSetSnapDragItemToTouch_ZHandler")]
		public virtual unsafe void SetSnapDragItemToTouch(bool snapToTouch)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(snapToTouch);
			_members.InstanceMethods.InvokeVirtualVoidMethod("setSnapDragItemToTouch.(Z)V", this, __args);
		}

		static Delegate GetSetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_Handler()
		{
			if (cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_ == null)
				cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_));
			return cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_;
		}

		static void n_SetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_swipeListener)
		{
			var __this = Java.Lang.Object.GetObject<DragListView>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the Java swipe listener as ListSwipeHelper.IOnSwipeListener before calling the
			// managed override.
			var swipeListener = Java.Lang.Object.GetObject<ListSwipeHelper.IOnSwipeListener>(native_swipeListener, JniHandleOwnership.DoNotTransfer);
			__this.SetSwipeListener(swipeListener);
		}

		/// <summary>
		/// The swipe events below call this with their Implementor or with null. The listener must
		/// derive from Java.Lang.Object, or the cast throws.
		/// </summary>
		[Register("setSwipeListener", "(Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V", "GetSetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_Handler")]
		public virtual unsafe void SetSwipeListener(ListSwipeHelper.IOnSwipeListener swipeListener)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(swipeListener == null ? IntPtr.Zero : ((Java.Lang.Object)swipeListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod("setSwipeListener.(Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V", this, __args);
			}
			finally
			{
				GC.KeepAlive(swipeListener);
			}
		}

		#region Events

		/// <summary>
		/// On add, EventHelper uses __CreateIDragListListenerImplementor when the weak slot holds
		/// no live Implementor, passes it to SetDragListListener, and then appends value to
		/// OnItemDragEndedHandler. Later adds reuse the same Implementor.
		/// </summary>
		public event EventHandler<ItemDragEndedEventArgs> ItemDragEnded
		{
			add
			{
				EventHelper.AddEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					__CreateIDragListListenerImplementor,
					SetDragListListener,
					__h => __h.OnItemDragEndedHandler += value);
			}
			// On remove, the handler is taken off first. Then __IsEmpty checks all three drag
			// handler fields, and only when every one is null does the __v lambda call
			// SetDragListListener(null) to detach from Java.
			remove
			{
				EventHelper.RemoveEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					IDragListListenerImplementor.__IsEmpty,
					__v => SetDragListListener(null),
					__h => __h.OnItemDragEndedHandler -= value);
			}
		}

		/// <summary>
		/// Carries the two int arguments of onItemDragEnded in the order Java passes them, as P0
		/// then P1. DragListListenerAdapter names these same two arguments fromPosition and
		/// toPosition.
		/// </summary>
		public class ItemDragEndedEventArgs : EventArgs
		{
			public int P0 { get; private set; }
			public int P1 { get; private set; }

			public ItemDragEndedEventArgs(int p0, int p1)
			{
				P0 = p0;
				P1 = p1;
			}
		}

		/// <summary>
		/// Shares the Implementor with ItemDragEnded and ItemDragging. The first subscription to
		/// any of the three sets the Java listener for all of them.
		/// </summary>
		public event EventHandler<ItemDragStartedEventArgs> ItemDragStarted
		{
			add
			{
				EventHelper.AddEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					__CreateIDragListListenerImplementor,
					SetDragListListener,
					__h => __h.OnItemDragStartedHandler += value);
			}
			// Removing the last ItemDragStarted handler leaves the Java listener in place while
			// ItemDragEnded or ItemDragging still has a handler, because __IsEmpty checks all
			// three.
			remove
			{
				EventHelper.RemoveEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					IDragListListenerImplementor.__IsEmpty,
					__v => SetDragListListener(null),
					__h => __h.OnItemDragStartedHandler -= value);
			}
		}

		/// <summary>
		/// Carries the single int argument of onItemDragStarted as P0.
		/// </summary>
		public class ItemDragStartedEventArgs : EventArgs
		{
			public int P0 { get; private set; }

			public ItemDragStartedEventArgs(int p0)
			{
				P0 = p0;
			}
		}

		/// <summary>
		/// Raised for each onItemDragging call from Java, through the same shared Implementor as
		/// the other two drag events.
		/// </summary>
		public event EventHandler<ItemDraggingEventArgs> ItemDragging
		{
			add
			{
				EventHelper.AddEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					__CreateIDragListListenerImplementor,
					SetDragListListener,
					__h => __h.OnItemDraggingHandler += value);
			}
			remove
			{
				EventHelper.RemoveEventHandler<IDragListListener, IDragListListenerImplementor>(
					ref weak_implementor_SetDragListListener,
					IDragListListenerImplementor.__IsEmpty,
					__v => SetDragListListener(null),
					__h => __h.OnItemDraggingHandler -= value);
			}
		}

		/// <summary>
		/// Holds onItemDragging's int and two float arguments in Java's order as P0, P1 and P2. The
		/// adapter names them itemPosition, x and y.
		/// </summary>
		public class ItemDraggingEventArgs : EventArgs
		{
			public int P0 { get; private set; }
			public float P1 { get; private set; }
			public float P2 { get; private set; }

			public ItemDraggingEventArgs(int p0, float p1, float p2)
			{
				P0 = p0;
				P1 = p1;
				P2 = p2;
			}
		}

		/// <summary>
		/// Factory given to EventHelper. It passes this view as sender, so every drag event is
		/// raised with the DragListView as its sender.
		/// </summary>
		IDragListListenerImplementor __CreateIDragListListenerImplementor()
		{
			return new IDragListListenerImplementor(this);
		}

		/// <summary>
		/// Follows the same add and remove pattern as the drag events, but uses
		/// weak_implementor_SetSwipeListener and SetSwipeListener. The argument types come from
		/// ListSwipeHelper.
		/// </summary>
		public event EventHandler<ListSwipeHelper.ItemSwipeEndedEventArgs> ItemSwipeEnded
		{
			add
			{
				EventHelper.AddEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					__CreateIOnSwipeListenerImplementor,
					SetSwipeListener,
					__h => __h.OnItemSwipeEndedHandler += value);
			}
			// The Java swipe listener is cleared only when the swipe Implementor reports all of
			// its handlers empty.
			remove
			{
				EventHelper.RemoveEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					ListSwipeHelper.IOnSwipeListenerImplementor.__IsEmpty,
					__v => SetSwipeListener(null),
					__h => __h.OnItemSwipeEndedHandler -= value);
			}
		}

		/// <summary>
		/// Uses the same shared swipe Implementor as ItemSwipeEnded, adding to its
		/// OnItemSwipeStartedHandler.
		/// </summary>
		public event EventHandler<ListSwipeHelper.ItemSwipeStartedEventArgs> ItemSwipeStarted
		{
			add
			{
				EventHelper.AddEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					__CreateIOnSwipeListenerImplementor,
					SetSwipeListener,
					__h => __h.OnItemSwipeStartedHandler += value);
			}
			remove
			{
				EventHelper.RemoveEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					ListSwipeHelper.IOnSwipeListenerImplementor.__IsEmpty,
					__v => SetSwipeListener(null),
					__h => __h.OnItemSwipeStartedHandler -= value);
			}
		}

		/// <summary>
		/// Uses the same shared swipe Implementor, adding to its OnItemSwipingHandler.
		/// </summary>
		public event EventHandler<ListSwipeHelper.ItemSwipingEventArgs> ItemSwiping
		{
			add
			{
				EventHelper.AddEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					__CreateIOnSwipeListenerImplementor,
					SetSwipeListener,
					__h => __h.OnItemSwipingHandler += value);
			}
			remove
			{
				EventHelper.RemoveEventHandler<ListSwipeHelper.IOnSwipeListener, ListSwipeHelper.IOnSwipeListenerImplementor>(
					ref weak_implementor_SetSwipeListener,
					ListSwipeHelper.IOnSwipeListenerImplementor.__IsEmpty,
					__v => SetSwipeListener(null),
					__h => __h.OnItemSwipingHandler -= value);
			}
		}

		/// <summary>
		/// Factory for the swipe Implementor, passing this view so it becomes the sender of the
		/// swipe events.
		/// </summary>
		ListSwipeHelper.IOnSwipeListenerImplementor __CreateIOnSwipeListenerImplementor()
		{
			return new ListSwipeHelper.IOnSwipeListenerImplementor(this);
		}

		#endregion

		/// <summary>
		/// The third Register argument names IDragListCallbackInvoker as the type used to wrap a
		/// Java object that implements this interface but has no managed peer.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListCallback",
			  "",
			  "Com.Gartarex.Draglistview.DragListView/IDragListCallbackInvoker")]
		public interface IDragListCallback : IJavaObject, IDisposable, IJavaPeerable
		{
			/// <summary>
			/// Each Register value names the handler method and the Invoker type that holds it.
			/// This lets Java find n_ entry points when a managed class implements the interface.
			/// </summary>
			[Register("canDragItemAtPosition", "(I)Z", "GetCanDragItemAtPosition_IHandler:Com.Gartarex.Draglistview.DragListView/IDragListCallbackInvoker, DragListViewBinding")]
			bool CanDragItemAtPosition(int p0);

			[Register("canDropItemAtPosition", "(I)Z", "GetCanDropItemAtPosition_IHandler:Com.Gartarex.Draglistview.DragListView/IDragListCallbackInvoker, DragListViewBinding")]
			bool CanDropItemAtPosition(int p0);
		}

		/// <summary>
		/// Wraps a Java object implementing DragListCallback so C# can call it as
		/// IDragListCallback. It uses raw JNIEnv calls with method IDs resolved on that object's
		/// own class.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListCallback", DoNotGenerateAcw = true)]
		internal class IDragListCallbackInvoker : Java.Lang.Object, IDragListCallback
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListCallback", typeof(IDragListCallbackInvoker));

			/// <summary>
			/// A global reference to the wrapped object's concrete class. It is separate from the
			/// static java_class_ref, which is the interface class used only for validation.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_canDragItemAtPosition_I;
			/// <summary>
			/// Method IDs are cached per instance. They stay IntPtr.Zero until the matching method
			/// is first called.
			/// </summary>
			IntPtr id_canDragItemAtPosition_I;
			static Delegate cb_canDropItemAtPosition_I;
			IntPtr id_canDropItemAtPosition_I;

			/// <summary>
			/// The interface's Java class, which Validate uses to check that a handle implements
			/// DragListCallback.
			/// </summary>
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

			public static IDragListCallback GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return Java.Lang.Object.GetObject<IDragListCallback>(handle, transfer);
			}

			/// <summary>
			/// Runs inside the base constructor call, before the handle is taken. If the Java
			/// object is not an instance of the interface, it throws InvalidCastException naming
			/// both classes, and no wrapper is built.
			/// </summary>
			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.gartarex.draglistview.DragListView.DragListCallback"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference before the base disposes the object handle.
			/// Setting the field to zero makes a repeated Dispose skip the delete.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef(class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose(disposing);
			}

			/// <summary>
			/// Gets the object's class as a local reference and promotes it to a global one so it
			/// outlives this JNI frame. It then frees the local reference. Dispose later deletes
			/// the global reference.
			/// </summary>
			public IDragListCallbackInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			static Delegate GetCanDragItemAtPosition_IHandler()
			{
				if (cb_canDragItemAtPosition_I == null)
					cb_canDragItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDragItemAtPosition_I));
				return cb_canDragItemAtPosition_I;
			}

			/// <summary>
			/// Reached from Java when a managed type implements IDragListCallback. It looks up that
			/// object and calls its CanDragItemAtPosition.
			/// </summary>
			static bool n_CanDragItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var __this = Java.Lang.Object.GetObject<IDragListCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.CanDragItemAtPosition(p0);
			}

			/// <summary>
			/// Resolves the method ID once from class_ref and caches it in
			/// id_canDragItemAtPosition_I. It then passes p0 as a JValue, and CallBooleanMethod
			/// dispatches virtually on the Java object.
			/// </summary>
			public unsafe bool CanDragItemAtPosition(int p0)
			{
				if (id_canDragItemAtPosition_I == IntPtr.Zero)
					id_canDragItemAtPosition_I = JNIEnv.GetMethodID(class_ref, "canDragItemAtPosition", "(I)Z");
				JValue* __args = stackalloc JValue[1];
				__args[0] = new JValue(p0);
				return JNIEnv.CallBooleanMethod(Handle, id_canDragItemAtPosition_I, __args);
			}

			static Delegate GetCanDropItemAtPosition_IHandler()
			{
				if (cb_canDropItemAtPosition_I == null)
					cb_canDropItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDropItemAtPosition_I));
				return cb_canDropItemAtPosition_I;
			}

			static bool n_CanDropItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var __this = Java.Lang.Object.GetObject<IDragListCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.CanDropItemAtPosition(p0);
			}

			/// <summary>
			/// Same lazy lookup and call as CanDragItemAtPosition, but for canDropItemAtPosition,
			/// with its own cached ID.
			/// </summary>
			public unsafe bool CanDropItemAtPosition(int p0)
			{
				if (id_canDropItemAtPosition_I == IntPtr.Zero)
					id_canDropItemAtPosition_I = JNIEnv.GetMethodID(class_ref, "canDropItemAtPosition", "(I)Z");
				JValue* __args = stackalloc JValue[1];
				__args[0] = new JValue(p0);
				return JNIEnv.CallBooleanMethod(Handle, id_canDropItemAtPosition_I, __args);
			}
		}

		/// <summary>
		/// Deriving from this class gives a callback that passes the Java.Lang.Object cast in
		/// SetDragListCallback. Overriding a method makes Java's calls to it reach the override
		/// through the n_ handlers below.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListCallbackAdapter", DoNotGenerateAcw = true)]
		public abstract class DragListCallbackAdapter : Java.Lang.Object, IDragListCallback
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListCallbackAdapter", typeof(DragListCallbackAdapter));

			static Delegate cb_canDragItemAtPosition_I;
			static Delegate cb_canDropItemAtPosition_I;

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

			protected DragListCallbackAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			/// <summary>
			/// Creates the Java adapter with its no-argument constructor in the same two steps as
			/// the view, passing null since there is no argument block.
			/// </summary>
			[Register(".ctor", "()V", "")]
			public DragListCallbackAdapter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "()V";

				if (Handle != IntPtr.Zero)
					return;

				var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), null);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, null);
			}

			static Delegate GetCanDragItemAtPosition_IHandler()
			{
				if (cb_canDragItemAtPosition_I == null)
					cb_canDragItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDragItemAtPosition_I));
				return cb_canDragItemAtPosition_I;
			}

			/// <summary>
			/// Reached only when a managed subclass overrides CanDragItemAtPosition. It finds that
			/// subclass instance and calls the override with the position Java supplied.
			/// </summary>
			static bool n_CanDragItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int dragPosition)
			{
				var __this = Java.Lang.Object.GetObject<DragListCallbackAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.CanDragItemAtPosition(dragPosition);
			}

			/// <summary>
			/// For a subclass instance, InvokeVirtualBooleanMethod calls the Java method
			/// non-virtually. As a result, base.CanDragItemAtPosition from an override reaches
			/// Java's implementation instead of looping back into the override.
			/// </summary>
			[Register("canDragItemAtPosition", "(I)Z", "GetCanDragItemAtPosition_IHandler")]
			public virtual unsafe bool CanDragItemAtPosition(int dragPosition)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(dragPosition);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod("canDragItemAtPosition.(I)Z", this, __args);
			}

			static Delegate GetCanDropItemAtPosition_IHandler()
			{
				if (cb_canDropItemAtPosition_I == null)
					cb_canDropItemAtPosition_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_CanDropItemAtPosition_I));
				return cb_canDropItemAtPosition_I;
			}

			static bool n_CanDropItemAtPosition_I(IntPtr jnienv, IntPtr native__this, int dropPosition)
			{
				var __this = Java.Lang.Object.GetObject<DragListCallbackAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.CanDropItemAtPosition(dropPosition);
			}

			/// <summary>
			/// Same dispatch rule as CanDragItemAtPosition, with dropPosition passed as the single
			/// int.
			/// </summary>
			[Register("canDropItemAtPosition", "(I)Z", "GetCanDropItemAtPosition_IHandler")]
			public virtual unsafe bool CanDropItemAtPosition(int dropPosition)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(dropPosition);
				return _members.InstanceMethods.InvokeVirtualBooleanMethod("canDropItemAtPosition.(I)Z", this, __args);
			}
		}

		/// <summary>
		/// A concrete type the runtime can construct when Java returns a DragListCallbackAdapter
		/// with no managed subclass, since the abstract class itself cannot be instantiated.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListCallbackAdapter", DoNotGenerateAcw = true)]
		internal class DragListCallbackAdapterInvoker : DragListCallbackAdapter
		{
			/// <summary>
			/// Its own peer members make ThresholdType equal this invoker's type, so calls through
			/// it dispatch virtually to the Java object.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListCallbackAdapter", typeof(DragListCallbackAdapterInvoker));

			public DragListCallbackAdapterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}
		}

		/// <summary>
		/// Binds the Java DragListListener interface. Java objects that implement it without a
		/// managed peer are wrapped by IDragListListenerInvoker.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListListener",
			  "",
			"Com.Gartarex.Draglistview.DragListView/IDragListListenerInvoker")]
		public interface IDragListListener : IJavaObject, IDisposable, IJavaPeerable
		{
			[Register("onItemDragEnded", "(II)V", "GetOnItemDragEnded_IIHandler:Com.Gartarex.Draglistview.DragListView/IDragListListenerInvoker, DragListViewBinding")]
			void OnItemDragEnded(int p0, int p1);

			[Register("onItemDragStarted", "(I)V", "GetOnItemDragStarted_IHandler:Com.Gartarex.Draglistview.DragListView/IDragListListenerInvoker, DragListViewBinding")]
			void OnItemDragStarted(int p0);

			[Register("onItemDragging", "(IFF)V", "GetOnItemDragging_IFFHandler:Com.Gartarex.Draglistview.DragListView/IDragListListenerInvoker, DragListViewBinding")]
			void OnItemDragging(int p0, float p1, float p2);
		}

		/// <summary>
		/// Wraps a Java DragListListener for use from C#, following the same validate, global class
		/// reference and lazy method ID scheme as IDragListCallbackInvoker.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListListener", DoNotGenerateAcw = true)]
		internal class IDragListListenerInvoker : Java.Lang.Object, IDragListListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListListener", typeof(IDragListListenerInvoker));

			/// <summary>
			/// A global reference to the wrapped listener's concrete class. It is set in the
			/// constructor and deleted in Dispose.
			/// </summary>
			IntPtr class_ref;
			static Delegate cb_onItemDragEnded_II;
			IntPtr id_onItemDragEnded_II;
			static Delegate cb_onItemDragStarted_I;
			IntPtr id_onItemDragStarted_I;
			static Delegate cb_onItemDragging_IFF;
			IntPtr id_onItemDragging_IFF;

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

			public static IDragListListener GetObject(IntPtr handle, JniHandleOwnership transfer)
			{
				return Java.Lang.Object.GetObject<IDragListListener>(handle, transfer);
			}

			/// <summary>
			/// Throws InvalidCastException, naming both classes, when the handle's object does not
			/// implement DragListListener.
			/// </summary>
			static IntPtr Validate(IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
					throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance(handle), "com.gartarex.draglistview.DragListView.DragListListener"));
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
			/// Keeps a global reference to the listener's class so the later GetMethodID calls can
			/// use it after this frame ends. The local reference is freed at once.
			/// </summary>
			public IDragListListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
				class_ref = JNIEnv.NewGlobalRef(local_ref);
				JNIEnv.DeleteLocalRef(local_ref);
			}

			static Delegate GetOnItemDragEnded_IIHandler()
			{
				if (cb_onItemDragEnded_II == null)
					cb_onItemDragEnded_II = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPII_V(n_OnItemDragEnded_II));
				return cb_onItemDragEnded_II;
			}

			/// <summary>
			/// Reached from Java when a managed type implements IDragListListener. It passes both
			/// ints through unchanged.
			/// </summary>
			static void n_OnItemDragEnded_II(IntPtr jnienv, IntPtr native__this, int p0, int p1)
			{
				var __this = Java.Lang.Object.GetObject<IDragListListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragEnded(p0, p1);
			}

			/// <summary>
			/// Resolves the onItemDragEnded method ID once, packs the two ints into a two-slot
			/// JValue block, and calls the void Java method.
			/// </summary>
			public unsafe void OnItemDragEnded(int p0, int p1)
			{
				if (id_onItemDragEnded_II == IntPtr.Zero)
					id_onItemDragEnded_II = JNIEnv.GetMethodID(class_ref, "onItemDragEnded", "(II)V");
				JValue* __args = stackalloc JValue[2];
				__args[0] = new JValue(p0);
				__args[1] = new JValue(p1);
				JNIEnv.CallVoidMethod(Handle, id_onItemDragEnded_II, __args);
			}

			static Delegate GetOnItemDragStarted_IHandler()
			{
				if (cb_onItemDragStarted_I == null)
					cb_onItemDragStarted_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnItemDragStarted_I));
				return cb_onItemDragStarted_I;
			}

			static void n_OnItemDragStarted_I(IntPtr jnienv, IntPtr native__this, int p0)
			{
				var __this = Java.Lang.Object.GetObject<IDragListListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragStarted(p0);
			}

			/// <summary>
			/// Same lazy method ID scheme as OnItemDragEnded, with a single int argument.
			/// </summary>
			public unsafe void OnItemDragStarted(int p0)
			{
				if (id_onItemDragStarted_I == IntPtr.Zero)
					id_onItemDragStarted_I = JNIEnv.GetMethodID(class_ref, "onItemDragStarted", "(I)V");
				JValue* __args = stackalloc JValue[1];
				__args[0] = new JValue(p0);
				JNIEnv.CallVoidMethod(Handle, id_onItemDragStarted_I, __args);
			}

			static Delegate GetOnItemDragging_IFFHandler()
			{
				if (cb_onItemDragging_IFF == null)
					cb_onItemDragging_IFF = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPIFF_V(n_OnItemDragging_IFF));
				return cb_onItemDragging_IFF;
			}

			static void n_OnItemDragging_IFF(IntPtr jnienv, IntPtr native__this, int p0, float p1, float p2)
			{
				var __this = Java.Lang.Object.GetObject<IDragListListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragging(p0, p1, p2);
			}

			/// <summary>
			/// Packs the int and two floats into JValue slots in the (IFF) signature order.
			/// Swapping them would pass values to the wrong parameters.
			/// </summary>
			public unsafe void OnItemDragging(int p0, float p1, float p2)
			{
				if (id_onItemDragging_IFF == IntPtr.Zero)
					id_onItemDragging_IFF = JNIEnv.GetMethodID(class_ref, "onItemDragging", "(IFF)V");
				JValue* __args = stackalloc JValue[3];
				__args[0] = new JValue(p0);
				__args[1] = new JValue(p1);
				__args[2] = new JValue(p2);
				JNIEnv.CallVoidMethod(Handle, id_onItemDragging_IFF, __args);
			}
		}

		/// <summary>
		/// Has no DoNotGenerateAcw, so a Java class with the registered name is produced for it.
		/// Java's listener calls on that class run the C# methods below.
		/// </summary>
		[Register("mono/com/gartarex/draglistview/DragListView_DragListListenerImplementor")]
		internal sealed class IDragListListenerImplementor : Java.Lang.Object, IDragListListener
		{
			/// <summary>
			/// The object passed by the factory, which is the DragListView. It is reported as the
			/// sender of every event.
			/// </summary>
			object sender;

			/// <summary>
			/// These fields are public so the EventHelper lambdas in the view can add and remove
			/// handlers with += and -=.
			/// </summary>
			public EventHandler<ItemDragEndedEventArgs> OnItemDragEndedHandler;
			public EventHandler<ItemDragStartedEventArgs> OnItemDragStartedHandler;
			public EventHandler<ItemDraggingEventArgs> OnItemDraggingHandler;

			/// <summary>
			/// StartCreateInstance returns a local reference that the base takes over.
			/// FinishCreateInstance then runs the Java no-argument constructor on that handle
			/// before sender is stored.
			/// </summary>
			public IDragListListenerImplementor(object sender)
				: base(JNIEnv.StartCreateInstance("mono/com/gartarex/draglistview/DragListView_DragListListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
			{
				JNIEnv.FinishCreateInstance(Handle, "()V");
				this.sender = sender;
			}

			public void OnItemDragEnded(int p0, int p1)
			{
				// Copies the field first so that a handler removed between the null check and the
				// call cannot leave a null delegate to invoke.
				var __h = OnItemDragEndedHandler;
				// With no handler subscribed, the Java call is dropped and no event args object is
				// created.
				if (__h != null)
					__h(sender, new ItemDragEndedEventArgs(p0, p1));
			}

			public void OnItemDragStarted(int p0)
			{
				// Same copy-then-check pattern, wrapping the single int in
				// ItemDragStartedEventArgs.
				var __h = OnItemDragStartedHandler;
				if (__h != null)
					__h(sender, new ItemDragStartedEventArgs(p0));
			}

			public void OnItemDragging(int p0, float p1, float p2)
			{
				// Same pattern, forwarding the int and both floats in order to
				// ItemDraggingEventArgs.
				var __h = OnItemDraggingHandler;
				if (__h != null)
					__h(sender, new ItemDraggingEventArgs(p0, p1, p2));
			}

			/// <summary>
			/// True only when all three handler fields are null. The event remove accessors use it
			/// to decide when to detach this Implementor from Java.
			/// </summary>
			internal static bool __IsEmpty(IDragListListenerImplementor value)
			{
				return value.OnItemDragEndedHandler == null && value.OnItemDragStartedHandler == null && value.OnItemDraggingHandler == null;
			}
		}

		/// <summary>
		/// Subclass this and override only the callbacks needed, then pass it to
		/// SetDragListListener. Methods that are not overridden call the Java adapter's
		/// implementations.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListListenerAdapter", DoNotGenerateAcw = true)]
		public abstract class DragListListenerAdapter : Java.Lang.Object, IDragListListener
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListListenerAdapter", typeof(DragListListenerAdapter));

			static Delegate cb_onItemDragEnded_II;
			static Delegate cb_onItemDragStarted_I;
			static Delegate cb_onItemDragging_IFF;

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

			protected DragListListenerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			[Register(".ctor", "()V", "")]
			public DragListListenerAdapter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				const string __id = "()V";

				if (Handle != IntPtr.Zero)
					return;

				var __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), null);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, null);
			}

			static Delegate GetOnItemDragEnded_IIHandler()
			{
				if (cb_onItemDragEnded_II == null)
					cb_onItemDragEnded_II = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPII_V(n_OnItemDragEnded_II));
				return cb_onItemDragEnded_II;
			}

			/// <summary>
			/// Reached only for a managed subclass that overrides OnItemDragEnded. It passes
			/// fromPosition and toPosition to that override.
			/// </summary>
			static void n_OnItemDragEnded_II(IntPtr jnienv, IntPtr native__this, int fromPosition, int toPosition)
			{
				var __this = Java.Lang.Object.GetObject<DragListListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragEnded(fromPosition, toPosition);
			}

			/// <summary>
			/// Because InvokeVirtualVoidMethod calls Java non-virtually for subclass instances,
			/// base.OnItemDragEnded from an override runs Java's version without recursing.
			/// </summary>
			[Register("onItemDragEnded", "(II)V", "GetOnItemDragEnded_IIHandler")]
			public virtual unsafe void OnItemDragEnded(int fromPosition, int toPosition)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(fromPosition);
				__args[1] = new JniArgumentValue(toPosition);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onItemDragEnded.(II)V", this, __args);
			}

			static Delegate GetOnItemDragStarted_IHandler()
			{
				if (cb_onItemDragStarted_I == null)
					cb_onItemDragStarted_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnItemDragStarted_I));
				return cb_onItemDragStarted_I;
			}

			static void n_OnItemDragStarted_I(IntPtr jnienv, IntPtr native__this, int position)
			{
				var __this = Java.Lang.Object.GetObject<DragListListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragStarted(position);
			}

			[Register("onItemDragStarted", "(I)V", "GetOnItemDragStarted_IHandler")]
			public virtual unsafe void OnItemDragStarted(int position)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(position);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onItemDragStarted.(I)V", this, __args);
			}

			static Delegate GetOnItemDragging_IFFHandler()
			{
				if (cb_onItemDragging_IFF == null)
					cb_onItemDragging_IFF = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPIFF_V(n_OnItemDragging_IFF));
				return cb_onItemDragging_IFF;
			}

			static void n_OnItemDragging_IFF(IntPtr jnienv, IntPtr native__this, int itemPosition, float x, float y)
			{
				var __this = Java.Lang.Object.GetObject<DragListListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDragging(itemPosition, x, y);
			}

			/// <summary>
			/// Sends the position and both coordinates in (IFF) order to Java's onItemDragging.
			/// </summary>
			[Register("onItemDragging", "(IFF)V", "GetOnItemDragging_IFFHandler")]
			public virtual unsafe void OnItemDragging(int itemPosition, float x, float y)
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[3];
				__args[0] = new JniArgumentValue(itemPosition);
				__args[1] = new JniArgumentValue(x);
				__args[2] = new JniArgumentValue(y);
				_members.InstanceMethods.InvokeVirtualVoidMethod("onItemDragging.(IFF)V", this, __args);
			}
		}

		/// <summary>
		/// A concrete wrapper for a Java DragListListenerAdapter with no managed subclass, since
		/// the abstract class cannot be constructed directly.
		/// </summary>
		[Register("com/gartarex/draglistview/DragListView$DragListListenerAdapter", DoNotGenerateAcw = true)]
		internal class DragListListenerAdapterInvoker : DragListListenerAdapter
		{
			static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragListView$DragListListenerAdapter", typeof(DragListListenerAdapterInvoker));

			public DragListListenerAdapterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
			{
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public override JniPeerMembers JniPeerMembers
			{
				get { return _members; }
			}

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			protected override Type ThresholdType
			{
				get { return _members.ManagedPeerType; }
			}
		}
	}
}
