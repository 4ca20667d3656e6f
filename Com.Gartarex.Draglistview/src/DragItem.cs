/*
 * Wraps the Java class com/gartarex/draglistview/DragItem so C# code can create it, call its four
 * drag-view hooks and override them. Outgoing calls go through the shared _members table: each
 * public virtual method packs its views into JNI arguments and invokes the Java method by name and
 * signature. Incoming calls use the Register attributes, whose third argument names a static
 * getter that builds and caches a delegate. The runtime binds that delegate to the Java method,
 * and its n_ target finds the managed peer and calls the virtual method, so a C# override runs
 * when Java calls the hook.
 */
using System;

using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
    // Metadata.xml XPath class reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']"
    [global::Android.Runtime.Register ("com/gartarex/draglistview/DragItem", DoNotGenerateAcw=true)]
    public class DragItem : global::Java.Lang.Object
    {

		// Metadata.xml XPath field reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/field[@name='ANIMATION_DURATION']"
		[global::Android.Runtime.Register ("ANIMATION_DURATION")]
		protected const int AnimationDuration = 250;

		/// <summary>
		/// JNI class reference for the Java DragItem class, taken from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, reports the Java class and managed type this wrapper is
		/// bound to. The Java.Interop runtime compares these with an instance's actual type when it
		/// decides how to dispatch calls.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java DragItem or subclass instance; transfer
		/// states whether this peer takes ownership of javaReference.
		/// </summary>
		protected DragItem (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// One member table shared by every instance and subclass. It resolves the Java class once
		/// and caches the constructor and method IDs looked up by the name-and-signature strings
		/// used below.
		/// </summary>
		static readonly JniPeerMembers _members =      new XAPeerMembers ("com/gartarex/draglistview/DragItem", typeof (global::Com.Gartarex.Draglistview.DragItem));
        // Metadata.xml XPath constructor reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/constructor[@name='DragItem' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
        public unsafe DragItem (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The handle is already set when the runtime builds this peer for an existing Java
            // object, and returning here avoids creating a second Java instance.
            if (Handle != IntPtr.Zero)
                return;

            try {
                // The argument buffer lives on the stack only for this call; a null context is
                // passed to Java as null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : context.Handle);
                // Passing GetType() means that, for a managed subclass, the new Java object has
                // the subclass's Java type rather than plain DragItem.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", GetType (), __args);
                // The peer takes over the local reference and owns a handle before
                // FinishCreateInstance runs the Java constructor, so a callback into managed code
                // during that constructor can find this peer.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
            } finally {
                // Keeps context reachable until the JNI calls return, so its handle is not
                // released while Java is still using the argument.
                global::System.GC.KeepAlive (context);
            }
        }

        // Metadata.xml XPath constructor reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/constructor[@name='DragItem' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int']]"
        [global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;I)V", "")]
        public unsafe DragItem (global::Android.Content.Context context, int layoutId) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Follows the same construction sequence as the single-argument constructor; layoutId
            // is passed unchecked as a Java int.
            if (Handle != IntPtr.Zero)
                return;

            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : context.Handle);
                __args [1] = new JniArgumentValue (layoutId);
                var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;I)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;I)V", this, __args);
            } finally {
                global::System.GC.KeepAlive (context);
            }
        }

        /// <summary>
        /// Cached callback delegate for onBindDragView. Holding it in a static field keeps it from
        /// being collected while Java can still call it.
        /// </summary>
        static Delegate cb_onBindDragView_Landroid_view_View_Landroid_view_View_;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on OnBindDragView, so the runtime calls it when binding
        /// that Java method to managed code. It creates the delegate on first use and returns the
        /// same one afterwards.
        /// </summary>
        static Delegate GetOnBindDragView_Landroid_view_View_Landroid_view_View_Handler ()
        {
            if (cb_onBindDragView_Landroid_view_View_Landroid_view_View_ == null)
                cb_onBindDragView_Landroid_view_View_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBindDragView_Landroid_view_View_Landroid_view_View_);
            return cb_onBindDragView_Landroid_view_View_Landroid_view_View_;
        }

        /// <summary>
        /// Entry point for calls from Java: it receives the JNI environment, the Java object the
        /// hook was called on, and the two view references.
        /// </summary>
        static void n_OnBindDragView_Landroid_view_View_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clickedView, IntPtr native_dragView)
        {
            // DoNotTransfer is used because these references belong to the Java caller, so peers
            // are looked up or created without taking ownership; a null reference yields a null
            // view.
            global::Com.Gartarex.Draglistview.DragItem __this = global::Java.Lang.Object.GetObject<global::Com.Gartarex.Draglistview.DragItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View clickedView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_clickedView, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View dragView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_dragView, JniHandleOwnership.DoNotTransfer);
            // The virtual call means a C# override of OnBindDragView handles the Java call.
            __this.OnBindDragView (clickedView, dragView);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/method[@name='onBindDragView' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.view.View']]"
        [global::Android.Runtime.Register ("onBindDragView", "(Landroid/view/View;Landroid/view/View;)V", "GetOnBindDragView_Landroid_view_View_Landroid_view_View_Handler")]
        public virtual unsafe void OnBindDragView (global::Android.Views.View clickedView, global::Android.Views.View dragView)
        {
            try {
                // A null view is passed to Java as null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((clickedView == null) ? IntPtr.Zero : clickedView.Handle);

                __args [1] = new JniArgumentValue ((dragView == null) ? IntPtr.Zero : dragView.Handle);

                // Calls Java onBindDragView through _members. When a managed subclass overrides
                // this method and calls base, the runtime uses the instance's type to reach the
                // Java implementation instead of the override again.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("onBindDragView.(Landroid/view/View;Landroid/view/View;)V", this, __args);
            } finally {
                // Both views stay reachable until the Java call returns, so their handles stay
                // valid for its whole duration.
                global::System.GC.KeepAlive (clickedView);
                global::System.GC.KeepAlive (dragView);
            }
        }

        /// <summary>
        /// Cached delegate for the one-view onEndDragAnimation hook, kept alive by this static
        /// field in the same way as the onBindDragView callback.
        /// </summary>
        static Delegate cb_onEndDragAnimation_Landroid_view_View_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on OnEndDragAnimation; it builds the delegate once and
        /// reuses it.
        /// </summary>
        static Delegate GetOnEndDragAnimation_Landroid_view_View_Handler ()
        {
            if (cb_onEndDragAnimation_Landroid_view_View_ == null)
                cb_onEndDragAnimation_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnEndDragAnimation_Landroid_view_View_);
            return cb_onEndDragAnimation_Landroid_view_View_;
        }

        /// <summary>
        /// Java-to-managed entry for onEndDragAnimation: it resolves the DragItem and the view
        /// without taking ownership, then calls the virtual method.
        /// </summary>
        static void n_OnEndDragAnimation_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dragView)
        {
            global::Com.Gartarex.Draglistview.DragItem __this = global::Java.Lang.Object.GetObject<global::Com.Gartarex.Draglistview.DragItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View dragView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_dragView, JniHandleOwnership.DoNotTransfer);
            __this.OnEndDragAnimation (dragView);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/method[@name='onEndDragAnimation' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
        [global::Android.Runtime.Register ("onEndDragAnimation", "(Landroid/view/View;)V", "GetOnEndDragAnimation_Landroid_view_View_Handler")]
        public virtual unsafe void OnEndDragAnimation (global::Android.Views.View dragView)
        {
            // A null dragView is passed to Java as null, and the finally block keeps the view's
            // handle valid until the call returns.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((dragView == null) ? IntPtr.Zero : dragView.Handle);

                // Invokes Java onEndDragAnimation with the instance's type deciding virtual or
                // base dispatch, as in OnBindDragView.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("onEndDragAnimation.(Landroid/view/View;)V", this, __args);
            } finally {
                global::System.GC.KeepAlive (dragView);
            }
        }

        /// <summary>
        /// Cached delegate for onMeasureDragView, which takes the same two views as onBindDragView
        /// and so uses the same marshal type.
        /// </summary>
        static Delegate cb_onMeasureDragView_Landroid_view_View_Landroid_view_View_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on OnMeasureDragView; it builds the delegate on first
        /// use and then reuses it.
        /// </summary>
        static Delegate GetOnMeasureDragView_Landroid_view_View_Landroid_view_View_Handler ()
        {
            if (cb_onMeasureDragView_Landroid_view_View_Landroid_view_View_ == null)
                cb_onMeasureDragView_Landroid_view_View_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnMeasureDragView_Landroid_view_View_Landroid_view_View_);
            return cb_onMeasureDragView_Landroid_view_View_Landroid_view_View_;
        }

        /// <summary>
        /// Java-to-managed entry for onMeasureDragView: it resolves the DragItem and both views
        /// without taking ownership, then calls the virtual method so an override runs.
        /// </summary>
        static void n_OnMeasureDragView_Landroid_view_View_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_clickedView, IntPtr native_dragView)
        {
            global::Com.Gartarex.Draglistview.DragItem __this = global::Java.Lang.Object.GetObject<global::Com.Gartarex.Draglistview.DragItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View clickedView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_clickedView, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View dragView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_dragView, JniHandleOwnership.DoNotTransfer);
            __this.OnMeasureDragView (clickedView, dragView);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/method[@name='onMeasureDragView' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.view.View']]"
        [global::Android.Runtime.Register ("onMeasureDragView", "(Landroid/view/View;Landroid/view/View;)V", "GetOnMeasureDragView_Landroid_view_View_Landroid_view_View_Handler")]
        public virtual unsafe void OnMeasureDragView (global::Android.Views.View clickedView, global::Android.Views.View dragView)
        {
            // The two views are packed in the order of the Java signature, clicked view first and
            // drag view second; swapping them would pass each view to the wrong parameter.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((clickedView == null) ? IntPtr.Zero : clickedView.Handle);

                __args [1] = new JniArgumentValue ((dragView == null) ? IntPtr.Zero : dragView.Handle);

                // Invokes Java onMeasureDragView through _members, with the same dispatch rule as
                // the other hooks.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("onMeasureDragView.(Landroid/view/View;Landroid/view/View;)V", this, __args);
            } finally {
                // Both views stay reachable until the Java call returns.
                global::System.GC.KeepAlive (clickedView);
                global::System.GC.KeepAlive (dragView);
            }
        }

        /// <summary>
        /// Cached delegate for the one-view onStartDragAnimation hook, kept alive by this static
        /// field.
        /// </summary>
        static Delegate cb_onStartDragAnimation_Landroid_view_View_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on OnStartDragAnimation; it builds the delegate once and
        /// reuses it.
        /// </summary>
        static Delegate GetOnStartDragAnimation_Landroid_view_View_Handler ()
        {
            if (cb_onStartDragAnimation_Landroid_view_View_ == null)
                cb_onStartDragAnimation_Landroid_view_View_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnStartDragAnimation_Landroid_view_View_);
            return cb_onStartDragAnimation_Landroid_view_View_;
        }

        /// <summary>
        /// Java-to-managed entry for onStartDragAnimation: it resolves the DragItem and the view
        /// without taking ownership, then calls the virtual method.
        /// </summary>
        static void n_OnStartDragAnimation_Landroid_view_View_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dragView)
        {
            global::Com.Gartarex.Draglistview.DragItem __this = global::Java.Lang.Object.GetObject<global::Com.Gartarex.Draglistview.DragItem> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Android.Views.View dragView = global::Java.Lang.Object.GetObject<global::Android.Views.View> (native_dragView, JniHandleOwnership.DoNotTransfer);
            __this.OnStartDragAnimation (dragView);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/package[@name='com.gartarex.draglistview']/class[@name='DragItem']/method[@name='onStartDragAnimation' and count(parameter)=1 and parameter[1][@type='android.view.View']]"
        [global::Android.Runtime.Register ("onStartDragAnimation", "(Landroid/view/View;)V", "GetOnStartDragAnimation_Landroid_view_View_Handler")]
        public virtual unsafe void OnStartDragAnimation (global::Android.Views.View dragView)
        {
            // A null dragView is passed to Java as null, and the finally block keeps the view's
            // handle valid until the call returns.
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((dragView == null) ? IntPtr.Zero : dragView.Handle);

                // Invokes Java onStartDragAnimation through _members, with the same dispatch rule
                // as the other hooks.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("onStartDragAnimation.(Landroid/view/View;)V", this, __args);
            } finally {
                global::System.GC.KeepAlive (dragView);
            }
        }

    }
}
