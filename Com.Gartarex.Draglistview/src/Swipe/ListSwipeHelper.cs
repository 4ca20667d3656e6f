/*
 * Lets C# code drive a Java swipe helper for RecyclerView rows by forwarding each call across JNI
 * to the Java object behind this wrapper, and lets Java calls reach managed overrides. Most public
 * methods pack their arguments into a stack buffer of JNI values, invoke the Java method by its
 * signature string through the shared _members table, and keep the managed arguments reachable
 * until the call returns. In the other direction, each Get...Handler connector builds and caches a
 * delegate to an n_ method on first request. That n_ method finds the managed wrapper for a raw
 * JNI handle and calls the virtual method, so a managed override runs. Swipe notifications reach
 * C# in one of three ways: an IOnSwipeListener passed in, a subclass of OnSwipeListenerAdapter, or
 * the three events. The events share one implementor object, which is installed with
 * SetSwipeListener and cleared once its last handler is removed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Com.Gartarex.Draglistview.Swipe;
using Java.Interop;

namespace Com.Gartarex.Draglistview.Swipe
{
    /// <summary>
    /// Maps this type to the named Java class; DoNotGenerateAcw = true marks it as a wrapper over
    /// an existing Java class, so no Java callable wrapper is produced for it.
    /// </summary>
    [Register("com/gartarex/draglistview/swipe/ListSwipeHelper", DoNotGenerateAcw = true)]
    public class ListSwipeHelper : RecyclerView.OnScrollListener, RecyclerView.IOnItemTouchListener
    {
        /// <summary>
        /// Shared member table for the Java class, keyed by the signature strings used below, so
        /// all instances resolve Java methods through one lookup.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/swipe/ListSwipeHelper", typeof(ListSwipeHelper));

        /// <summary>
        /// Connector delegates, one per overridable Java method; each starts null, is built on
        /// first request by its Get...Handler method and is reused from then on.
        /// </summary>
        static Delegate cb_attachToRecyclerView_Landroid_support_v7_widget_RecyclerView_;
        static Delegate cb_detachFromRecyclerView;
        static Delegate cb_onInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_;
        static Delegate cb_onRequestDisallowInterceptTouchEvent_Z;
        static Delegate cb_onTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_;
        static Delegate cb_resetSwipedViews_Landroid_view_View_;
        static Delegate cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_;

        /// <summary>
        /// Holds the single IOnSwipeListenerImplementor shared by ItemSwipeEnded, ItemSwipeStarted
        /// and ItemSwipeStarted's sibling ItemSwiping; being a weak reference, it does not by
        /// itself keep that implementor alive.
        /// </summary>
        WeakReference weak_implementor_SetSwipeListener;

        /// <summary>
        /// JNI handle of the bound Java class, read through _members.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Returns the shared member table so base-class JNI calls resolve against this Java class
        /// rather than a parent's.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Reports the Java class this wrapper binds; the base class uses it as the reference point
        /// for its JNI calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Managed type paired with the bound Java class in _members.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists; transfer says whether
        /// this wrapper takes over the given reference or leaves it with the caller.
        /// </summary>
        protected ListSwipeHelper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates the Java helper from a context and an optional listener; a null for either one
        /// reaches Java as a null reference.
        /// </summary>
        [Register(".ctor", "(Landroid/content/Context;Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V", "")]
        public unsafe ListSwipeHelper(Context applicationContext, IOnSwipeListener listener) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // JNI constructor signature: a Context, then an OnSwipeListener, returning void.
            const string id = "(Landroid/content/Context;Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V";

            // A non-zero Handle means a Java object is already bound to this wrapper, as when Java
            // constructed it and the runtime is activating the managed side, so creating a second
            // one must be skipped.
            if (Handle != IntPtr.Zero)
                return;

            try
            {
                // Two slots, matching the two parameters in id; stackalloc keeps the buffer on the
                // stack for this call only.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(applicationContext == null ? IntPtr.Zero : applicationContext.Handle);
                // The listener is cast to Java.Lang.Object to reach its Handle, so any listener
                // passed here must be a Java-backed object or the cast throws.
                args[1] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                // GetType() is passed so that, for a managed subclass, the runtime constructs that
                // subclass's Java peer instead of the base Java class.
                var reference = _members.InstanceMethods.StartCreateInstance(id, GetType(), args);
                // TransferLocalRef hands the new local reference to this wrapper, which takes over
                // releasing it.
                SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
                // The Java constructor runs only after the handle is set, so callbacks into
                // managed code during construction already find this wrapper bound.
                _members.InstanceMethods.FinishCreateInstance(id, this, args);
            }
            finally
            {
                // Keeps both arguments reachable until the JNI call returns; otherwise the
                // collector could finalize a wrapper and release its Java reference while Java is
                // still using the raw handle copied into args.
                GC.KeepAlive(applicationContext);
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Connector named in the Register attribute of AttachToRecyclerView; the runtime asks it
        /// for the delegate it binds to the Java method, so a Java call can reach a managed
        /// override.
        /// </summary>
        static Delegate GetAttachToRecyclerView_Landroid_support_v7_widget_RecyclerView_Handler()
        {
            // Built only on the first request; JNINativeWrapper.CreateDelegate wraps the n_ method
            // so it can be registered as a native callback.
            if (cb_attachToRecyclerView_Landroid_support_v7_widget_RecyclerView_ == null)
                cb_attachToRecyclerView_Landroid_support_v7_widget_RecyclerView_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_AttachToRecyclerView_Landroid_support_v7_widget_RecyclerView_));
            return cb_attachToRecyclerView_Landroid_support_v7_widget_RecyclerView_;
        }

        /// <summary>
        /// Entry point from Java: maps the raw handles back to managed wrappers without taking
        /// ownership of the references (DoNotTransfer), then calls the virtual method so a managed
        /// override runs.
        /// </summary>
        static void n_AttachToRecyclerView_Landroid_support_v7_widget_RecyclerView_(IntPtr jnienv, IntPtr native__this, IntPtr native_recyclerView)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var recyclerView = Java.Lang.Object.GetObject<RecyclerView>(native_recyclerView, JniHandleOwnership.DoNotTransfer);
            self.AttachToRecyclerView(recyclerView);
        }

        /// <summary>
        /// Forwards to the Java attachToRecyclerView; a null view is sent as a null reference and
        /// its handling is left to Java.
        /// </summary>
        [Register("attachToRecyclerView", "(Landroid/support/v7/widget/RecyclerView;)V", "GetAttachToRecyclerView_Landroid_support_v7_widget_RecyclerView_Handler")]
        public virtual unsafe void AttachToRecyclerView(RecyclerView recyclerView)
        {
            const string id = "attachToRecyclerView.(Landroid/support/v7/widget/RecyclerView;)V";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(recyclerView == null ? IntPtr.Zero : recyclerView.Handle);
                // Resolves the method by id through _members and calls it on this object's Java
                // peer.
                _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
            }
            finally
            {
                // Keeps the view wrapper reachable until Java has returned.
                GC.KeepAlive(recyclerView);
            }
        }

        /// <summary>
        /// Connector for detachFromRecyclerView, with the same lazy caching as the other handlers.
        /// </summary>
        static Delegate GetDetachFromRecyclerViewHandler()
        {
            if (cb_detachFromRecyclerView == null)
                cb_detachFromRecyclerView = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_DetachFromRecyclerView));
            return cb_detachFromRecyclerView;
        }

        static void n_DetachFromRecyclerView(IntPtr jnienv, IntPtr native__this)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.DetachFromRecyclerView();
        }

        [Register("detachFromRecyclerView", "()V", "GetDetachFromRecyclerViewHandler")]
        public virtual unsafe void DetachFromRecyclerView()
        {
            const string id = "detachFromRecyclerView.()V";
            // The method has no parameters, so null is passed instead of an argument buffer and
            // nothing needs keeping alive.
            _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, null);
        }

        /// <summary>
        /// Connector for onInterceptTouchEvent; its delegate returns a bool, unlike the void
        /// handlers.
        /// </summary>
        static Delegate GetOnInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_Handler()
        {
            if (cb_onInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_ == null)
                cb_onInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_Z(n_OnInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_));
            return cb_onInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_;
        }

        /// <summary>
        /// Java-to-managed entry for touch interception; the bool from the managed method goes back
        /// to Java as the call's result.
        /// </summary>
        static bool n_OnInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_(IntPtr jnienv, IntPtr native__this, IntPtr native_rv, IntPtr native_e)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var rv = Java.Lang.Object.GetObject<RecyclerView>(native_rv, JniHandleOwnership.DoNotTransfer);
            var e = Java.Lang.Object.GetObject<MotionEvent>(native_e, JniHandleOwnership.DoNotTransfer);
            return self.OnInterceptTouchEvent(rv, e);
        }

        /// <summary>
        /// Returns what the Java onInterceptTouchEvent returns; for an item touch listener on
        /// RecyclerView, true takes over the gesture so the following events go to OnTouchEvent.
        /// </summary>
        [Register("onInterceptTouchEvent", "(Landroid/support/v7/widget/RecyclerView;Landroid/view/MotionEvent;)Z", "GetOnInterceptTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_Handler")]
        public virtual unsafe bool OnInterceptTouchEvent(RecyclerView rv, MotionEvent e)
        {
            const string id = "onInterceptTouchEvent.(Landroid/support/v7/widget/RecyclerView;Landroid/view/MotionEvent;)Z";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(rv == null ? IntPtr.Zero : rv.Handle);
                args[1] = new JniArgumentValue(e == null ? IntPtr.Zero : e.Handle);
                return _members.InstanceMethods.InvokeVirtualBooleanMethod(id, this, args);
            }
            finally
            {
                // Both the view wrapper and the event wrapper stay reachable until Java returns.
                GC.KeepAlive(rv);
                GC.KeepAlive(e);
            }
        }

        /// <summary>
        /// Connector for onRequestDisallowInterceptTouchEvent, whose only argument is a bool.
        /// </summary>
        static Delegate GetOnRequestDisallowInterceptTouchEvent_ZHandler()
        {
            if (cb_onRequestDisallowInterceptTouchEvent_Z == null)
                cb_onRequestDisallowInterceptTouchEvent_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_OnRequestDisallowInterceptTouchEvent_Z));
            return cb_onRequestDisallowInterceptTouchEvent_Z;
        }

        /// <summary>
        /// The bool arrives by value, so only the target object needs looking up.
        /// </summary>
        static void n_OnRequestDisallowInterceptTouchEvent_Z(IntPtr jnienv, IntPtr native__this, bool disallowIntercept)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.OnRequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        /// <summary>
        /// Forwards the flag to Java; there is no try/finally because a bool has no managed wrapper
        /// that must be kept alive.
        /// </summary>
        [Register("onRequestDisallowInterceptTouchEvent", "(Z)V", "GetOnRequestDisallowInterceptTouchEvent_ZHandler")]
        public virtual unsafe void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            const string id = "onRequestDisallowInterceptTouchEvent.(Z)V";
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(disallowIntercept);
            _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
        }

        /// <summary>
        /// Connector for onTouchEvent; same lazy build and cache as the others.
        /// </summary>
        static Delegate GetOnTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_Handler()
        {
            if (cb_onTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_ == null)
                cb_onTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_));
            return cb_onTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_;
        }

        /// <summary>
        /// Entry from Java for each touch event routed to this listener; the view and event handles
        /// are wrapped without taking ownership.
        /// </summary>
        static void n_OnTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_(IntPtr jnienv, IntPtr native__this, IntPtr native_rv, IntPtr native_e)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var rv = Java.Lang.Object.GetObject<RecyclerView>(native_rv, JniHandleOwnership.DoNotTransfer);
            var e = Java.Lang.Object.GetObject<MotionEvent>(native_e, JniHandleOwnership.DoNotTransfer);
            self.OnTouchEvent(rv, e);
        }

        /// <summary>
        /// Forwards one touch event to the Java onTouchEvent; there is no result to return.
        /// </summary>
        [Register("onTouchEvent", "(Landroid/support/v7/widget/RecyclerView;Landroid/view/MotionEvent;)V", "GetOnTouchEvent_Landroid_support_v7_widget_RecyclerView_Landroid_view_MotionEvent_Handler")]
        public virtual unsafe void OnTouchEvent(RecyclerView rv, MotionEvent e)
        {
            const string id = "onTouchEvent.(Landroid/support/v7/widget/RecyclerView;Landroid/view/MotionEvent;)V";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(rv == null ? IntPtr.Zero : rv.Handle);
                args[1] = new JniArgumentValue(e == null ? IntPtr.Zero : e.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
            }
            finally
            {
                GC.KeepAlive(rv);
                GC.KeepAlive(e);
            }
        }

        /// <summary>
        /// Connector for resetSwipedViews.
        /// </summary>
        static Delegate GetResetSwipedViews_Landroid_view_View_Handler()
        {
            if (cb_resetSwipedViews_Landroid_view_View_ == null)
                cb_resetSwipedViews_Landroid_view_View_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_ResetSwipedViews_Landroid_view_View_));
            return cb_resetSwipedViews_Landroid_view_View_;
        }

        /// <summary>
        /// Entry from Java; a zero exceptionView handle yields a null View, which is passed on
        /// unchanged.
        /// </summary>
        static void n_ResetSwipedViews_Landroid_view_View_(IntPtr jnienv, IntPtr native__this, IntPtr native_exceptionView)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var exceptionView = Java.Lang.Object.GetObject<View>(native_exceptionView, JniHandleOwnership.DoNotTransfer);
            self.ResetSwipedViews(exceptionView);
        }

        /// <summary>
        /// Passes exceptionView to the Java resetSwipedViews; a null view is sent as a null
        /// reference.
        /// </summary>
        [Register("resetSwipedViews", "(Landroid/view/View;)V", "GetResetSwipedViews_Landroid_view_View_Handler")]
        public virtual unsafe void ResetSwipedViews(View exceptionView)
        {
            const string id = "resetSwipedViews.(Landroid/view/View;)V";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(exceptionView == null ? IntPtr.Zero : exceptionView.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
            }
            finally
            {
                GC.KeepAlive(exceptionView);
            }
        }

        /// <summary>
        /// Connector for setSwipeListener.
        /// </summary>
        static Delegate GetSetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_Handler()
        {
            if (cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_ == null)
                cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_));
            return cb_setSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_;
        }

        /// <summary>
        /// Maps the listener handle to an IOnSwipeListener; a Java object with no managed class of
        /// its own is wrapped by IOnSwipeListenerInvoker, the type named in the interface's
        /// Register attribute.
        /// </summary>
        static void n_SetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_listener)
        {
            var self = Java.Lang.Object.GetObject<ListSwipeHelper>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var listener = Java.Lang.Object.GetObject<IOnSwipeListener>(native_listener, JniHandleOwnership.DoNotTransfer);
            self.SetSwipeListener(listener);
        }

        /// <summary>
        /// Hands the listener to the Java setSwipeListener; the event accessors below call this
        /// same method, so a direct call and the events both go through one Java setter.
        /// </summary>
        [Register("setSwipeListener", "(Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V", "GetSetSwipeListener_Lcom_gartarex_draglistview_swipe_ListSwipeHelper_OnSwipeListener_Handler")]
        public virtual unsafe void SetSwipeListener(IOnSwipeListener listener)
        {
            const string id = "setSwipeListener.(Lcom/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener;)V";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                // Same cast as in the constructor: a non-null listener must derive from
                // Java.Lang.Object.
                args[0] = new JniArgumentValue(listener == null ? IntPtr.Zero : ((Java.Lang.Object)listener).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
            }
            finally
            {
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Raised for each onItemSwipeEnded callback once a handler is attached.
        /// </summary>
        public event EventHandler<ItemSwipeEndedEventArgs> ItemSwipeEnded
        {
            add
            {
                // On the first handler added to any of the three events, EventHelper creates the
                // implementor, keeps it in weak_implementor_SetSwipeListener and passes it to
                // SetSwipeListener; later handlers are attached to that same implementor.
                EventHelper.AddEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    __CreateIOnSwipeListenerImplementor,
                    SetSwipeListener,
                    implementor => implementor.OnItemSwipeEndedHandler += value);
            }
            // Detaches the handler; once __IsEmpty reports all three handler fields null,
            // SetSwipeListener(null) clears the Java listener.
            remove
            {
                EventHelper.RemoveEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    IOnSwipeListenerImplementor.__IsEmpty,
                    listener => SetSwipeListener(null),
                    implementor => implementor.OnItemSwipeEndedHandler -= value);
            }
        }

        /// <summary>
        /// Raised for each onItemSwipeStarted callback; it shares the implementor with the other
        /// two events, and only the handler field differs.
        /// </summary>
        public event EventHandler<ItemSwipeStartedEventArgs> ItemSwipeStarted
        {
            add
            {
                EventHelper.AddEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    __CreateIOnSwipeListenerImplementor,
                    SetSwipeListener,
                    implementor => implementor.OnItemSwipeStartedHandler += value);
            }
            // Same removal rule as ItemSwipeEnded: the Java listener is cleared only when no
            // handler remains on any of the three events.
            remove
            {
                EventHelper.RemoveEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    IOnSwipeListenerImplementor.__IsEmpty,
                    listener => SetSwipeListener(null),
                    implementor => implementor.OnItemSwipeStartedHandler -= value);
            }
        }

        /// <summary>
        /// Raised for each onItemSwiping callback with the item and the float from Java; it uses
        /// the same shared implementor.
        /// </summary>
        public event EventHandler<ItemSwipingEventArgs> ItemSwiping
        {
            add
            {
                EventHelper.AddEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    __CreateIOnSwipeListenerImplementor,
                    SetSwipeListener,
                    implementor => implementor.OnItemSwipingHandler += value);
            }
            // Removing the last of all three events' handlers clears the Java listener.
            remove
            {
                EventHelper.RemoveEventHandler<IOnSwipeListener, IOnSwipeListenerImplementor>(
                    ref weak_implementor_SetSwipeListener,
                    IOnSwipeListenerImplementor.__IsEmpty,
                    listener => SetSwipeListener(null),
                    implementor => implementor.OnItemSwipingHandler -= value);
            }
        }

        /// <summary>
        /// Factory passed to EventHelper; passing this makes the helper the sender that event
        /// handlers receive.
        /// </summary>
        IOnSwipeListenerImplementor __CreateIOnSwipeListenerImplementor()
        {
            return new IOnSwipeListenerImplementor(this);
        }

        /// <summary>
        /// Managed form of the Java OnSwipeListener interface; the Register attribute names
        /// IOnSwipeListenerInvoker as the wrapper for Java objects that implement it.
        /// </summary>
        [Register("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener", "", "Com.Gartarex.Draglistview.Swipe.ListSwipeHelper/IOnSwipeListenerInvoker")]
        public interface IOnSwipeListener : IJavaObject, IDisposable, IJavaPeerable
        {
            /// <summary>
            /// Each Register here names a connector on IOnSwipeListenerInvoker, used when a managed
            /// class implements this interface and Java calls the method on its peer.
            /// </summary>
            [Register("onItemSwipeEnded", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;Lcom/gartarex/draglistview/swipe/ListSwipeItem$SwipeDirection;)V", "GetOnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_Handler:Com.Gartarex.Draglistview.Swipe.ListSwipeHelper/IOnSwipeListenerInvoker, DragListViewBinding")]
            void OnItemSwipeEnded(ListSwipeItem p0, ListSwipeItem.SwipeDirection p1);

            /// <summary>
            /// The item alone is reported when a swipe starts.
            /// </summary>
            [Register("onItemSwipeStarted", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;)V", "GetOnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Handler:Com.Gartarex.Draglistview.Swipe.ListSwipeHelper/IOnSwipeListenerInvoker, DragListViewBinding")]
            void OnItemSwipeStarted(ListSwipeItem p0);

            /// <summary>
            /// Reports the item with a float per call; p1 is passed through exactly as Java sends
            /// it.
            /// </summary>
            [Register("onItemSwiping", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;F)V", "GetOnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_FHandler:Com.Gartarex.Draglistview.Swipe.ListSwipeHelper/IOnSwipeListenerInvoker, DragListViewBinding")]
            void OnItemSwiping(ListSwipeItem p0, float p1);
        }

        /// <summary>
        /// Wraps a Java object that implements OnSwipeListener but has no managed class of its own,
        /// and forwards each interface call to Java by method ID.
        /// </summary>
        [Register("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener", DoNotGenerateAcw = true)]
        internal class IOnSwipeListenerInvoker : Java.Lang.Object, IOnSwipeListener
        {
            /// <summary>
            /// Member table for the interface class, separate from the helper's.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListener", typeof(IOnSwipeListenerInvoker));

            /// <summary>
            /// Connector delegates for the three interface methods, cached the same way as the
            /// helper's.
            /// </summary>
            static Delegate cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_;
            static Delegate cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_;
            static Delegate cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F;

            /// <summary>
            /// Global reference to this object's own Java class, created in the constructor and
            /// released in Dispose; method IDs are looked up against it.
            /// </summary>
            IntPtr class_ref;
            /// <summary>
            /// Method IDs cached per instance; zero means not yet looked up.
            /// </summary>
            IntPtr id_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_;
            IntPtr id_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_;
            IntPtr id_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F;

            /// <summary>
            /// Class handle of the interface itself, used by Validate to test instances.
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
                // Returns the object's runtime class, not the interface class.
                get { return class_ref; }
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            protected override Type ThresholdType
            {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Returns the managed wrapper for the handle, reusing one that already exists or
            /// creating a new one.
            /// </summary>
            public static IOnSwipeListener GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return Java.Lang.Object.GetObject<IOnSwipeListener>(handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor and throws InvalidCastException, naming both types,
            /// when the object behind the handle does not implement the interface.
            /// </summary>
            static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.gartarex.draglistview.swipe.ListSwipeHelper.OnSwipeListener"));
                return handle;
            }

            /// <summary>
            /// Deletes the global class reference and zeroes it, so a second Dispose does not
            /// delete it twice, before the base releases the object reference.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// Validate runs first through the base initializer, so an incompatible handle throws
            /// before any field is set.
            /// </summary>
            public IOnSwipeListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                // GetObjectClass returns a local reference that is valid only in the current
                // native frame; it is promoted to a global one so class_ref stays usable in later
                // calls, and the local is freed right away.
                IntPtr localRef = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(localRef);
                JNIEnv.DeleteLocalRef(localRef);
            }

            /// <summary>
            /// Connector for onItemSwipeEnded, reached when a managed implementor of
            /// IOnSwipeListener is called from Java.
            /// </summary>
            static Delegate GetOnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_Handler()
            {
                if (cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ == null)
                    cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_));
                return cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_;
            }

            /// <summary>
            /// Resolves the target and both arguments from their handles without taking ownership,
            /// then calls the interface method on the managed implementor.
            /// </summary>
            static void n_OnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
            {
                var self = Java.Lang.Object.GetObject<IOnSwipeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var p0 = Java.Lang.Object.GetObject<ListSwipeItem>(native_p0, JniHandleOwnership.DoNotTransfer);
                // SwipeDirection is handled as a wrapped Java object, not a C# enum, so it is
                // looked up by handle like the item.
                var p1 = Java.Lang.Object.GetObject<ListSwipeItem.SwipeDirection>(native_p1, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwipeEnded(p0, p1);
            }

            /// <summary>
            /// Looks up the method ID on the object's own class the first time, then calls it with
            /// the item and direction handles; a null for either goes as a null reference.
            /// </summary>
            public unsafe void OnItemSwipeEnded(ListSwipeItem p0, ListSwipeItem.SwipeDirection p1)
            {
                if (id_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ == IntPtr.Zero)
                    id_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ = JNIEnv.GetMethodID(class_ref, "onItemSwipeEnded", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;Lcom/gartarex/draglistview/swipe/ListSwipeItem$SwipeDirection;)V");
                // Two JValue slots in signature order: item, then direction.
                JValue* args = stackalloc JValue[2];
                args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
                args[1] = new JValue(p1 == null ? IntPtr.Zero : p1.Handle);
                JNIEnv.CallVoidMethod(Handle, id_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_, args);
            }

            /// <summary>
            /// Connector for onItemSwipeStarted, one object argument.
            /// </summary>
            static Delegate GetOnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Handler()
            {
                if (cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ == null)
                    cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_OnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_));
                return cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_;
            }

            /// <summary>
            /// Entry from Java for onItemSwipeStarted; wraps the item and calls the managed
            /// implementation.
            /// </summary>
            static void n_OnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
            {
                var self = Java.Lang.Object.GetObject<IOnSwipeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var p0 = Java.Lang.Object.GetObject<ListSwipeItem>(native_p0, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwipeStarted(p0);
            }

            /// <summary>
            /// Same lazy ID lookup as OnItemSwipeEnded, with a single argument.
            /// </summary>
            public unsafe void OnItemSwipeStarted(ListSwipeItem p0)
            {
                if (id_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ == IntPtr.Zero)
                    id_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ = JNIEnv.GetMethodID(class_ref, "onItemSwipeStarted", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;)V");
                JValue* args = stackalloc JValue[1];
                args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
                JNIEnv.CallVoidMethod(Handle, id_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_, args);
            }

            /// <summary>
            /// Connector for onItemSwiping, whose delegate takes an object and a float.
            /// </summary>
            static Delegate GetOnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_FHandler()
            {
                if (cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F == null)
                    cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLF_V(n_OnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F));
                return cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F;
            }

            /// <summary>
            /// The float arrives by value and is passed on unchanged.
            /// </summary>
            static void n_OnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, float p1)
            {
                var self = Java.Lang.Object.GetObject<IOnSwipeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var p0 = Java.Lang.Object.GetObject<ListSwipeItem>(native_p0, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwiping(p0, p1);
            }

            /// <summary>
            /// Caches the onItemSwiping ID on first use, then calls it with the item handle and the
            /// float.
            /// </summary>
            public unsafe void OnItemSwiping(ListSwipeItem p0, float p1)
            {
                if (id_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F == IntPtr.Zero)
                    id_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F = JNIEnv.GetMethodID(class_ref, "onItemSwiping", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;F)V");
                JValue* args = stackalloc JValue[2];
                args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
                // A float fits directly in a JValue slot, with no handle or keep-alive needed.
                args[1] = new JValue(p1);
                JNIEnv.CallVoidMethod(Handle, id_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F, args);
            }
        }

        /// <summary>
        /// Carries the onItemSwipeEnded arguments to ItemSwipeEnded handlers; the values are set
        /// once in the constructor and only read afterwards.
        /// </summary>
        public class ItemSwipeEndedEventArgs : EventArgs
        {
            ListSwipeItem p0;
            ListSwipeItem.SwipeDirection p1;

            public ItemSwipeEndedEventArgs(ListSwipeItem p0, ListSwipeItem.SwipeDirection p1)
            {
                this.p0 = p0;
                this.p1 = p1;
            }

            public ListSwipeItem P0
            {
                get { return p0; }
            }

            public ListSwipeItem.SwipeDirection P1
            {
                get { return p1; }
            }
        }

        /// <summary>
        /// Carries the item from onItemSwipeStarted to ItemSwipeStarted handlers.
        /// </summary>
        public class ItemSwipeStartedEventArgs : EventArgs
        {
            ListSwipeItem p0;

            public ItemSwipeStartedEventArgs(ListSwipeItem p0)
            {
                this.p0 = p0;
            }

            public ListSwipeItem P0
            {
                get { return p0; }
            }
        }

        /// <summary>
        /// Carries the item and float from onItemSwiping to ItemSwiping handlers, unchanged.
        /// </summary>
        public class ItemSwipingEventArgs : EventArgs
        {
            ListSwipeItem p0;
            float p1;

            public ItemSwipingEventArgs(ListSwipeItem p0, float p1)
            {
                this.p0 = p0;
                this.p1 = p1;
            }

            public ListSwipeItem P0
            {
                get { return p0; }
            }

            public float P1
            {
                get { return p1; }
            }
        }

        /// <summary>
        /// Java peer class with the mono/-prefixed name; it turns each Java listener callback into
        /// a call of the matching managed handler field.
        /// </summary>
        [Register("mono/com/gartarex/draglistview/swipe/ListSwipeHelper_OnSwipeListenerImplementor")]
        internal sealed class IOnSwipeListenerImplementor : Java.Lang.Object, IOnSwipeListener
        {
            /// <summary>
            /// Passed as sender to every handler; it is the ListSwipeHelper when created through
            /// __CreateIOnSwipeListenerImplementor.
            /// </summary>
            object sender;

            /// <summary>
            /// Multicast delegates combined and removed by the ListSwipeHelper event accessors;
            /// null means no handler for that callback.
            /// </summary>
            public EventHandler<ItemSwipeEndedEventArgs> OnItemSwipeEndedHandler;
            public EventHandler<ItemSwipeStartedEventArgs> OnItemSwipeStartedHandler;
            public EventHandler<ItemSwipingEventArgs> OnItemSwipingHandler;

            /// <summary>
            /// The base initializer creates the Java instance with its no-argument constructor, and
            /// the local reference is handed to this wrapper.
            /// </summary>
            public IOnSwipeListenerImplementor(object sender)
                : base(JNIEnv.StartCreateInstance("mono/com/gartarex/draglistview/swipe/ListSwipeHelper_OnSwipeListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
            {
                // Completes Java construction once Handle is set.
                JNIEnv.FinishCreateInstance(Handle, "()V");
                this.sender = sender;
            }

            public void OnItemSwipeEnded(ListSwipeItem p0, ListSwipeItem.SwipeDirection p1)
            {
                // Copies the delegate to a local so that a handler removed on another thread
                // between the check and the call cannot cause a null invocation.
                var handler = OnItemSwipeEndedHandler;
                // With no handler the callback does nothing, and no event args are allocated.
                if (handler != null)
                    handler(sender, new ItemSwipeEndedEventArgs(p0, p1));
            }

            public void OnItemSwipeStarted(ListSwipeItem p0)
            {
                // Same copy-then-check pattern as OnItemSwipeEnded.
                var handler = OnItemSwipeStartedHandler;
                if (handler != null)
                    handler(sender, new ItemSwipeStartedEventArgs(p0));
            }

            public void OnItemSwiping(ListSwipeItem p0, float p1)
            {
                // Same copy-then-check pattern, for the swiping callback.
                var handler = OnItemSwipingHandler;
                if (handler != null)
                    handler(sender, new ItemSwipingEventArgs(p0, p1));
            }

            /// <summary>
            /// Used by the remove accessors: it returns true only when all three handler fields are
            /// null, which is the point at which the Java listener gets cleared.
            /// </summary>
            internal static bool __IsEmpty(IOnSwipeListenerImplementor value)
            {
                return value.OnItemSwipeEndedHandler == null && value.OnItemSwipeStartedHandler == null && value.OnItemSwipingHandler == null;
            }
        }

        /// <summary>
        /// Managed wrapper for the Java adapter class; a managed subclass overrides only the
        /// callbacks it needs, and the rest call into the Java adapter.
        /// </summary>
        [Register("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListenerAdapter", DoNotGenerateAcw = true)]
        public abstract class OnSwipeListenerAdapter : Java.Lang.Object, IOnSwipeListener
        {
            /// <summary>
            /// Member table for the adapter class, used by its base calls and constructor.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListenerAdapter", typeof(OnSwipeListenerAdapter));

            static Delegate cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_;
            static Delegate cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_;
            static Delegate cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F;

            /// <summary>
            /// JNI handle of the adapter's Java class.
            /// </summary>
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

            /// <summary>
            /// Used when the runtime wraps an existing Java adapter object.
            /// </summary>
            protected OnSwipeListenerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Creates the Java adapter object; from a managed subclass, GetType() makes the
            /// runtime construct that subclass's Java peer, so Java calls reach the overrides.
            /// </summary>
            [Register(".ctor", "()V", "")]
            public unsafe OnSwipeListenerAdapter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                const string id = "()V";

                // Skips creation when a Java object is already bound, as in the helper's
                // constructor.
                if (Handle != IntPtr.Zero)
                    return;

                // No arguments, so null is passed in place of a buffer.
                var reference = _members.InstanceMethods.StartCreateInstance(id, GetType(), null);
                SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(id, this, null);
            }

            /// <summary>
            /// Connector named by the Register attribute on OnItemSwipeEnded; the runtime uses it
            /// for subclasses that override the method.
            /// </summary>
            static Delegate GetOnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_Handler()
            {
                if (cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ == null)
                    cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLL_V(n_OnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_));
                return cb_onItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_;
            }

            /// <summary>
            /// Entry from Java into a managed subclass's OnItemSwipeEnded override; the item and
            /// direction are wrapped without taking ownership.
            /// </summary>
            static void n_OnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_(IntPtr jnienv, IntPtr native__this, IntPtr native_item, IntPtr native_swipedDirection)
            {
                var self = Java.Lang.Object.GetObject<OnSwipeListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var item = Java.Lang.Object.GetObject<ListSwipeItem>(native_item, JniHandleOwnership.DoNotTransfer);
                var swipedDirection = Java.Lang.Object.GetObject<ListSwipeItem.SwipeDirection>(native_swipedDirection, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwipeEnded(item, swipedDirection);
            }

            /// <summary>
            /// The base implementation calls the Java adapter's method, so an override that calls
            /// base reaches it here.
            /// </summary>
            [Register("onItemSwipeEnded", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;Lcom/gartarex/draglistview/swipe/ListSwipeItem$SwipeDirection;)V", "GetOnItemSwipeEnded_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Lcom_gartarex_draglistview_swipe_ListSwipeItem_SwipeDirection_Handler")]
            public virtual unsafe void OnItemSwipeEnded(ListSwipeItem item, ListSwipeItem.SwipeDirection swipedDirection)
            {
                const string id = "onItemSwipeEnded.(Lcom/gartarex/draglistview/swipe/ListSwipeItem;Lcom/gartarex/draglistview/swipe/ListSwipeItem$SwipeDirection;)V";
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[2];
                    args[0] = new JniArgumentValue(item == null ? IntPtr.Zero : item.Handle);
                    // A null direction is sent as a null reference.
                    args[1] = new JniArgumentValue(swipedDirection == null ? IntPtr.Zero : swipedDirection.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
                }
                finally
                {
                    GC.KeepAlive(item);
                    // Both arguments stay reachable until the Java call returns.
                    GC.KeepAlive(swipedDirection);
                }
            }

            /// <summary>
            /// Connector for onItemSwipeStarted on the adapter.
            /// </summary>
            static Delegate GetOnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Handler()
            {
                if (cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ == null)
                    cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_OnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_));
                return cb_onItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_;
            }

            /// <summary>
            /// Entry from Java into a managed override of OnItemSwipeStarted.
            /// </summary>
            static void n_OnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_(IntPtr jnienv, IntPtr native__this, IntPtr native_item)
            {
                var self = Java.Lang.Object.GetObject<OnSwipeListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var item = Java.Lang.Object.GetObject<ListSwipeItem>(native_item, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwipeStarted(item);
            }

            /// <summary>
            /// Base implementation forwards the item to the Java adapter.
            /// </summary>
            [Register("onItemSwipeStarted", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;)V", "GetOnItemSwipeStarted_Lcom_gartarex_draglistview_swipe_ListSwipeItem_Handler")]
            public virtual unsafe void OnItemSwipeStarted(ListSwipeItem item)
            {
                const string id = "onItemSwipeStarted.(Lcom/gartarex/draglistview/swipe/ListSwipeItem;)V";
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    args[0] = new JniArgumentValue(item == null ? IntPtr.Zero : item.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
                }
                finally
                {
                    GC.KeepAlive(item);
                }
            }

            /// <summary>
            /// Connector for onItemSwiping on the adapter.
            /// </summary>
            static Delegate GetOnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_FHandler()
            {
                if (cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F == null)
                    cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLF_V(n_OnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F));
                return cb_onItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F;
            }

            /// <summary>
            /// swipedDistanceX arrives by value and is passed through to the override.
            /// </summary>
            static void n_OnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_F(IntPtr jnienv, IntPtr native__this, IntPtr native_item, float swipedDistanceX)
            {
                var self = Java.Lang.Object.GetObject<OnSwipeListenerAdapter>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                var item = Java.Lang.Object.GetObject<ListSwipeItem>(native_item, JniHandleOwnership.DoNotTransfer);
                self.OnItemSwiping(item, swipedDistanceX);
            }

            /// <summary>
            /// Forwards the item and distance to the Java adapter's onItemSwiping.
            /// </summary>
            [Register("onItemSwiping", "(Lcom/gartarex/draglistview/swipe/ListSwipeItem;F)V", "GetOnItemSwiping_Lcom_gartarex_draglistview_swipe_ListSwipeItem_FHandler")]
            public virtual unsafe void OnItemSwiping(ListSwipeItem item, float swipedDistanceX)
            {
                const string id = "onItemSwiping.(Lcom/gartarex/draglistview/swipe/ListSwipeItem;F)V";
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[2];
                    args[0] = new JniArgumentValue(item == null ? IntPtr.Zero : item.Handle);
                    // The float needs no keep-alive; only the item is held in finally.
                    args[1] = new JniArgumentValue(swipedDistanceX);
                    _members.InstanceMethods.InvokeVirtualVoidMethod(id, this, args);
                }
                finally
                {
                    GC.KeepAlive(item);
                }
            }
        }

        /// <summary>
        /// Concrete subclass the runtime can create when Java hands over an adapter object that has
        /// no managed subclass, because OnSwipeListenerAdapter is abstract.
        /// </summary>
        [Register("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListenerAdapter", DoNotGenerateAcw = true)]
        internal class OnSwipeListenerAdapterInvoker : OnSwipeListenerAdapter
        {
            /// <summary>
            /// Keyed to the same Java class as the adapter but to this managed type, so
            /// ThresholdType reports the invoker.
            /// </summary>
            static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/swipe/ListSwipeHelper$OnSwipeListenerAdapter", typeof(OnSwipeListenerAdapterInvoker));

            /// <summary>
            /// Wraps the given handle; transfer decides who releases the reference.
            /// </summary>
            public OnSwipeListenerAdapterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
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
