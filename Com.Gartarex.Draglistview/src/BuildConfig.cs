/*
 * Exposes the Java class com/gartarex/draglistview/BuildConfig to C#. Its build settings are
 * copied in as C# consts. The static _members table ties this managed type to the Java class, so
 * instances can be wrapped or created through JNI.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
    [global::Android.Runtime.Register ("com/gartarex/draglistview/BuildConfig", DoNotGenerateAcw=true)]
    public sealed class BuildConfig : global::Java.Lang.Object
    {
        /// <summary>
        ///   <para>Fully-qualified application ID. </para>
        /// </summary>
        [global::Android.Runtime.Register ("APPLICATION_ID")]
        public const string ApplicationId = "com.gartarex.draglistview";

        /// <summary>
        ///   <para>Build type, e.g. &quot;debug&quot;, &quot;release&quot;. </para>
        /// </summary>
        [global::Android.Runtime.Register ("BUILD_TYPE")]
        public const string BuildType = "release";

        /// <summary>
        /// Like the other consts here, Debug is inlined into calling C# code at compile time, so
        /// callers keep the value false until they are recompiled against a changed wrapper.
        /// </summary>
        [global::Android.Runtime.Register ("DEBUG")]
        public const bool Debug = false;

        [global::Android.Runtime.Register ("FLAVOR")]
        public const string Flavor = "";

        [global::Android.Runtime.Register ("VERSION_CODE")]
        public const int VersionCode = 1;

        [global::Android.Runtime.Register ("VERSION_NAME")]
        public const string VersionName = "1.0";

        /// <summary>
        /// Raw JNI class reference, resolved through _members, for code that needs the Java class
        /// handle directly.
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
        /// Used by the runtime to wrap an existing Java object; transfer states whether this peer
        /// takes over javaReference.
        /// </summary>
        internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        static readonly JniPeerMembers _members = new XAPeerMembers ("com/gartarex/draglistview/BuildConfig", typeof (BuildConfig));

        [global::Android.Runtime.Register (".ctor", "()V", "")]
        public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The handle is already set when the runtime builds this peer for an existing Java
            // object, and returning here avoids creating a second Java instance.
            if (Handle != IntPtr.Zero)
                return;

            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            // The peer takes over the local reference from StartCreateInstance and must hold it
            // before FinishCreateInstance runs the Java constructor.
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }
    }
}
