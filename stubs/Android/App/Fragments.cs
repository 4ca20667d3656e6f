// Stand-in for the fragments of Xamarin.Android (Android.App.Fragment, DialogFragment, FragmentManager,
// FragmentTransaction; the Android.Support.V4.App ones share this core): a transaction runs when committed
// (or when its container exists), fragments follow their activity's lifecycle, and the back stack reverses
// a transaction.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum FragmentState
	{
		Initializing = 0,
		Created = 1,
		ActivityCreated = 2,
		Started = 3,
		Resumed = 4,
	}

	/// <summary>What Android.App.Fragment and Android.Support.V4.App.Fragment have in common.</summary>
	public abstract class FragmentBase : Java.Lang.Object
	{
		protected FragmentBase()
		{
		}

		protected FragmentBase(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal FragmentManagerBase Manager { get; set; }

		internal FragmentState LifeState { get; private set; }

		internal int ContainerId { get; set; }

		internal Activity HostActivity { get; set; }

		public Bundle Arguments { get; set; }

		public string Tag { get; internal set; }

		public View View { get; private set; }

		public bool IsAdded => Manager != null && LifeState >= FragmentState.Created && !IsRemoving;

		public bool IsRemoving { get; internal set; }

		public bool IsVisible => IsAdded && View != null;

		public virtual void OnAttach(Activity activity)
		{
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnViewCreated(View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnActivityCreated(Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnDetach()
		{
		}

		internal virtual void BeforeCreateView()
		{
		}

		internal virtual void AfterActivityCreated()
		{
		}

		internal virtual void AfterStart()
		{
		}

		internal virtual void BeforeStop()
		{
		}

		internal virtual void BeforeDestroyView()
		{
		}

		internal void MoveToState(FragmentState target)
		{
			while (LifeState < target)
			{
				switch (LifeState)
				{
					case FragmentState.Initializing:
						OnAttach(HostActivity);
						// Saved state is always null in this stub, which saves none; Android
						// passes the saved bundle to OnCreate, OnViewCreated and OnActivityCreated
						// when a fragment is recreated.
						OnCreate(null);
						LifeState = FragmentState.Created;
						break;
					case FragmentState.Created:
						ViewGroup container = null;
						if (ContainerId != 0)
						{
							container = HostActivity.FindViewById(ContainerId) as ViewGroup;
							if (container == null)
							{
								throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + ContainerId.ToString("x")
									+ " (" + ResourceTable.Lookup(ContainerId)?.Value + ") for fragment " + GetType().Name);
							}
						}

						BeforeCreateView();
						View = OnCreateView(HostActivity.LayoutInflater, container, null);
						if (View != null)
						{
							if (container != null)
							{
								if (View.Parent is ViewGroup old)
								{
									old.RemoveView(View);
								}

								container.AddView(View);
							}

							OnViewCreated(View, null);
						}

						OnActivityCreated(null);
						LifeState = FragmentState.ActivityCreated;
						AfterActivityCreated();
						break;
					case FragmentState.ActivityCreated:
						OnStart();
						LifeState = FragmentState.Started;
						AfterStart();
						break;
					default:
						OnResume();
						LifeState = FragmentState.Resumed;
						break;
				}
			}

			while (LifeState > target)
			{
				switch (LifeState)
				{
					case FragmentState.Resumed:
						OnPause();
						LifeState = FragmentState.Started;
						break;
					case FragmentState.Started:
						BeforeStop();
						OnStop();
						LifeState = FragmentState.ActivityCreated;
						break;
					case FragmentState.ActivityCreated:
						BeforeDestroyView();
						OnDestroyView();
						if (View?.Parent is ViewGroup parent)
						{
							parent.RemoveView(View);
						}

						View = null;
						LifeState = FragmentState.Created;
						break;
					default:
						OnDestroy();
						OnDetach();
						LifeState = FragmentState.Initializing;
						break;
				}
			}
		}

		public override string ToString() => GetType().Name + (Tag != null ? "{" + Tag + "}" : string.Empty);
	}

	/// <summary>What the two fragment managers have in common: the added fragments and the back stack.</summary>
	public abstract class FragmentManagerBase : Java.Lang.Object
	{
		internal enum Op
		{
			Add,
			Remove,
		}

		internal sealed class Operation
		{
			public Op Kind;
			public FragmentBase Fragment;
			public int ContainerId;
			public string Tag;
		}

		internal sealed class Record
		{
			public string Name;
			public readonly List<Operation> Applied = new List<Operation>();
		}

		readonly List<FragmentBase> added = new List<FragmentBase>();
		readonly List<Record> backStack = new List<Record>();
		readonly List<Tuple<List<Operation>, bool, string>> pending = new List<Tuple<List<Operation>, bool, string>>();
		FragmentState hostState = FragmentState.Initializing;
		bool executing;

		internal FragmentManagerBase(Activity host)
		{
			Host = host;
			hostState = StateFor(host.State);
		}

		public Activity Host { get; }

		internal IReadOnlyList<FragmentBase> Added => added;

		public int BackStackEntryCount => backStack.Count;

		static FragmentState StateFor(ActivityState state)
		{
			switch (state)
			{
				case ActivityState.Created:
				case ActivityState.Stopped:
					return FragmentState.ActivityCreated;
				case ActivityState.Started:
				case ActivityState.Paused:
					return FragmentState.Started;
				case ActivityState.Resumed:
					return FragmentState.Resumed;
				default:
					return FragmentState.Initializing;
			}
		}

		internal FragmentBase FindById(int id)
		{
			for (var i = added.Count - 1; i >= 0; i--)
			{
				var fragment = added[i];
				if (fragment.ContainerId == id || fragment.View?.Id == id)
				{
					return fragment;
				}
			}

			return null;
		}

		internal void Enqueue(List<Operation> operations, bool addToBackStack, string name)
		{
			pending.Add(Tuple.Create(operations, addToBackStack, name));
			ExecutePendingTransactions();
		}

		/// <summary>Runs the committed transactions whose containers exist now.</summary>
		public bool ExecutePendingTransactions()
		{
			if (executing)
			{
				return false;
			}

			var ran = false;
			executing = true;
			try
			{
				while (pending.Count > 0)
				{
					var next = pending[0];
					var containerMissing = next.Item1.Any(o => o.Kind == Op.Add && o.ContainerId != 0 && Host.FindViewById(o.ContainerId) == null);
					if (containerMissing)
					{
						break;
					}

					pending.RemoveAt(0);
					Apply(next.Item1, next.Item2, next.Item3);
					ran = true;
				}
			}
			finally
			{
				executing = false;
			}

			return ran;
		}

		void Apply(List<Operation> operations, bool addToBackStack, string name)
		{
			var record = addToBackStack ? new Record { Name = name } : null;
			foreach (var operation in operations)
			{
				var fragment = operation.Fragment;
				switch (operation.Kind)
				{
					case Op.Add:
						AddFragment(fragment, operation.ContainerId, operation.Tag);
						record?.Applied.Add(operation);
						break;
					case Op.Remove:
						if (operation.ContainerId != 0 && fragment == null)
						{
							foreach (var old in added.Where(f => f.ContainerId == operation.ContainerId).ToList())
							{
								RemoveFragment(old, record != null);
								record?.Applied.Add(new Operation { Kind = Op.Remove, Fragment = old, ContainerId = old.ContainerId, Tag = old.Tag });
							}
						}
						else if (fragment != null && added.Contains(fragment))
						{
							record?.Applied.Add(new Operation { Kind = Op.Remove, Fragment = fragment, ContainerId = fragment.ContainerId, Tag = fragment.Tag });
							RemoveFragment(fragment, record != null);
						}

						break;
				}
			}

			if (record != null)
			{
				backStack.Add(record);
			}
		}

		void AddFragment(FragmentBase fragment, int containerId, string tag)
		{
			fragment.Manager = this;
			fragment.HostActivity = Host;
			fragment.ContainerId = containerId;
			fragment.Tag = tag ?? fragment.Tag;
			fragment.IsRemoving = false;
			if (!added.Contains(fragment))
			{
				added.Add(fragment);
			}

			fragment.MoveToState(hostState);
		}

		void RemoveFragment(FragmentBase fragment, bool keepInstance)
		{
			fragment.IsRemoving = true;
			added.Remove(fragment);
			fragment.MoveToState(keepInstance ? FragmentState.Created : FragmentState.Initializing);
			if (!keepInstance)
			{
				fragment.Manager = null;
			}
		}

		/// <summary>Reverses the last back stack transaction; false when the stack is empty.</summary>
		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (backStack.Count == 0)
			{
				return false;
			}

			var record = backStack[backStack.Count - 1];
			backStack.RemoveAt(backStack.Count - 1);
			for (var i = record.Applied.Count - 1; i >= 0; i--)
			{
				var operation = record.Applied[i];
				switch (operation.Kind)
				{
					case Op.Add:
						RemoveFragment(operation.Fragment, false);
						break;
					case Op.Remove:
						AddFragment(operation.Fragment, operation.ContainerId, operation.Tag);
						break;
				}
			}

			return true;
		}

		internal void DispatchState(FragmentState state)
		{
			hostState = state;
			foreach (var fragment in added.ToList())
			{
				fragment.MoveToState(state);
			}

			ExecutePendingTransactions();
		}
	}

	/// <summary>
	/// The fragment transaction of both fragment APIs (android.app and support.v4): the operations in order,
	/// each call returning the transaction of its own API.
	/// </summary>
	public abstract class FragmentTransactionBase<TSelf, TFragment> : Java.Lang.Object
		where TSelf : FragmentTransactionBase<TSelf, TFragment>
		where TFragment : FragmentBase
	{
		internal readonly List<FragmentManagerBase.Operation> Operations = new List<FragmentManagerBase.Operation>();
		readonly FragmentManagerBase manager;
		bool addToBackStack;
		string backStackName;
		bool committed;

		internal FragmentTransactionBase(FragmentManagerBase manager)
		{
			this.manager = manager;
		}

		TSelf Op(FragmentManagerBase.Op kind, FragmentBase fragment, int containerId, string tag)
		{
			Operations.Add(new FragmentManagerBase.Operation { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
			return (TSelf)this;
		}

		public TSelf Add(TFragment fragment, string tag) => Op(FragmentManagerBase.Op.Add, fragment, 0, tag);

		public TSelf Add(int containerViewId, TFragment fragment) => Op(FragmentManagerBase.Op.Add, fragment, containerViewId, null);

		public TSelf Replace(int containerViewId, TFragment fragment, string tag)
		{
			Op(FragmentManagerBase.Op.Remove, null, containerViewId, null);
			return Op(FragmentManagerBase.Op.Add, fragment, containerViewId, tag);
		}

		public TSelf Remove(TFragment fragment) => Op(FragmentManagerBase.Op.Remove, fragment, 0, null);

		public TSelf AddToBackStack(string name)
		{
			addToBackStack = true;
			backStackName = name;
			return (TSelf)this;
		}

		/// <summary>
		/// Both animations are ignored in this stub; Android plays them when the transaction runs.
		/// </summary>
		public TSelf SetCustomAnimations(int enter, int exit) => (TSelf)this;

		public int Commit()
		{
			if (committed)
			{
				throw new Java.Lang.IllegalStateException("commit already called");
			}

			committed = true;
			// Android only schedules a committed transaction on the main thread; this stub runs it
			// at once, unless the container view of one of its Add operations is not found yet.
			manager.Enqueue(Operations.ToList(), addToBackStack, backStackName);
			return addToBackStack ? manager.BackStackEntryCount - 1 : -1;
		}

		/// <summary>
		/// Same as Commit in this stub, which has no saved-state check; Android's Commit throws
		/// after the activity has saved its state, and this call skips that check.
		/// </summary>
		public int CommitAllowingStateLoss() => Commit();
	}

	[Register("android/app/Fragment", DoNotGenerateAcw = true)]
	public class Fragment : FragmentBase
	{
		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Activity Activity => HostActivity;
	}

	[Register("android/app/FragmentManager", DoNotGenerateAcw = true)]
	public class FragmentManager : FragmentManagerBase
	{
		internal FragmentManager(Activity host) : base(host)
		{
		}

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
	}

	[Register("android/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public class FragmentTransaction : FragmentTransactionBase<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction(FragmentManager manager) : base(manager)
		{
		}
	}

	[Register("android/app/DialogFragment", DoNotGenerateAcw = true)]
	public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
	{
		bool dismissed;
		bool viewDestroyed;

		public DialogFragment()
		{
		}

		protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Dialog Dialog { get; private set; }

		/// <summary>
		/// Both this and ShowsDialog are fixed at true in this stub, with no setters; Android's
		/// DialogFragment changes them through SetCancelable and SetShowsDialog.
		/// </summary>
		public bool Cancelable { get; } = true;

		public bool ShowsDialog { get; } = true;

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

		public virtual void Dismiss() => DismissInternal();

		void DismissInternal()
		{
			if (dismissed)
			{
				return;
			}

			dismissed = true;
			Dialog?.Dismiss();
			if (Manager is FragmentManager manager && manager.Added.Contains(this))
			{
				manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
			}
		}

		public virtual void OnDismiss(IDialogInterface dialog)
		{
			if (!viewDestroyed)
			{
				DismissInternal();
			}
		}

		public virtual void OnCancel(IDialogInterface dialog)
		{
		}

		internal override void BeforeCreateView()
		{
			viewDestroyed = false;
			if (ShowsDialog)
			{
				Dialog = OnCreateDialog(null);
			}
		}

		internal override void AfterActivityCreated()
		{
			if (Dialog == null)
			{
				return;
			}

			if (View != null)
			{
				Dialog.SetContentView(View);
			}

			Dialog.SetCancelable(Cancelable);
			Dialog.SetOnDismissListener(this);
			Dialog.SetOnCancelListener(this);
		}

		internal override void AfterStart() => Dialog?.Show();

		internal override void BeforeStop() => Dialog?.Hide();

		internal override void BeforeDestroyView()
		{
			viewDestroyed = true;
			if (Dialog != null)
			{
				Dialog.Dismiss();
				Dialog = null;
			}
		}
	}
}
