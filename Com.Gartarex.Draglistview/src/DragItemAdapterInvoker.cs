/*
 * Wraps an existing Java DragItemAdapter handle in a concrete managed type. Its two overrides pass
 * the view-holder callbacks to the Java object's own onBindViewHolder and onCreateViewHolder
 * through JNI, using peer members of its own.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.gartarex.draglistview']/class[@name='DragItemAdapter']"
	[global::Android.Runtime.RegisterAttribute("com/gartarex/draglistview/DragItemAdapter", DoNotGenerateAcw=true)]
	internal class DragItemAdapterInvoker : DragItemAdapter
	{
		/// <summary>
		/// Takes an existing Java reference; no new Java object is created here.
		/// </summary>
		public DragItemAdapterInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers => _members;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override System.Type ThresholdType => _members.ManagedPeerType;

		[Register("onBindViewHolder", "(Landroid/support/v7/widget/RecyclerView$ViewHolder;I)V", "GetOnBindViewHolder_Landroid_support_v7_widget_RecyclerView_ViewHolder_IHandler")]
		public unsafe override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			try
			{
				// Two argument slots on the stack, in the order of the JNI signature: holder
				// handle, then position.
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				// A null holder is passed to Java as a null reference.
				__args[0] = new JniArgumentValue(holder == null ? IntPtr.Zero : holder.Handle);
				__args[1] = new JniArgumentValue(position);
				_members.InstanceMethods.InvokeAbstractVoidMethod("onBindViewHolder.(Landroid/support/v7/widget/RecyclerView$ViewHolder;I)V", this, __args);
			}
			finally
			{
				// Keeps holder reachable until the Java call returns, so its handle stays valid
				// during the call.
				GC.KeepAlive(holder);
			}
		}

		[Register("onCreateViewHolder", "(Landroid/view/ViewGroup;I)Landroid/support/v7/widget/RecyclerView$ViewHolder;", "GetOnCreateViewHolder_Landroid_view_ViewGroup_IHandler")]
		public unsafe override RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
		{
			try
			{
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(parent == null ? IntPtr.Zero : parent.Handle);
				__args[1] = new JniArgumentValue(viewType);
				JniObjectReference jniObjectReference = _members.InstanceMethods.InvokeAbstractObjectMethod("onCreateViewHolder.(Landroid/view/ViewGroup;I)Landroid/support/v7/widget/RecyclerView$ViewHolder;", this, __args);
				// TransferLocalRef gives the returned local reference to the managed wrapper,
				// which then owns it.
				return Java.Lang.Object.GetObject<RecyclerView.ViewHolder>(jniObjectReference.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				GC.KeepAlive(parent);
			}
		}

		/// <summary>
		/// Keyed to the invoker type, so ThresholdType reports DragItemAdapterInvoker, not the base
		/// class.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragItemAdapter", typeof(DragItemAdapterInvoker));
	}
}
