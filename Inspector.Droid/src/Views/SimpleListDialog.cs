/*
 * Shows a titled pick list from an id-to-label dictionary and reports the id of the tapped row. As
 * in the alert dialog, the title, items and callback are static, so the latest NewInstance call
 * decides what any instance shows.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Common.Collections;
using Inspector.Core;
using MvvmCross;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Inspector.Droid.Views
{
	[Activity]
	public sealed class SimpleListDialog
		: DialogFragment
	{
		private static string title;
		private static Dictionary<int, string> items;
		private static Action<int> onSelected;

		public static SimpleListDialog NewInstance(string newTitle, Dictionary<int, string> newItems, Action<int> newOnSelected)
		{
			var frag = new SimpleListDialog();
			title = newTitle;
			items = newItems;
			onSelected = newOnSelected;
			return frag;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Recreated by the system after the process was killed, the dialog has lost its static
			// items and callback, so it closes.
			if (items == null)
			{
				Dismiss();
				return base.OnCreateDialog(savedInstanceState);
			}

			var topActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			AlertDialog.Builder builder = new AlertDialog.Builder(topActivity);

			if (title != null)
			{
				builder.SetTitle(title);
			}

			// Rows follow the dictionary's Values order, and GetByIndex maps the tapped position
			// back to its key, so both rely on the same enumeration order.
			builder.SetItems(items.Values.ToArray(), (sender, args) =>
			{
				// Out-of-range positions, such as -1 or 2 with two items, close the dialog without
				// a callback.
				if (args.Which >= items.Count || args.Which < 0)
				{
					this.Dismiss();
					return;
				}

				var index = items.GetByIndex(args.Which).Key;
				// onSelected must be non-null because, unlike items, it is not checked. The
				// callback runs before the dialog is dismissed.
				onSelected.Invoke(index);
				this.Dismiss();
			});

			return builder.Create();
		}
	}
}
