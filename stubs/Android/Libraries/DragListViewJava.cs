// Stand-in for the Java side of the drag-and-drop list library that Com.Gartarex.Draglistview binds
// (com.gartarex.draglistview): a DragListView holds a DragItemRecyclerView child that shows its adapter, and a
// host can drag an item from one position to another, which asks the callback, moves the item in the adapter and
// tells the listener, as a finger drag would.
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Java.Interop;

namespace Java.Interop
{
	/// <summary>The Java-side bodies of bound Java libraries, registered in the handle table.</summary>
	internal static class JavaLibraries
	{
		public static void Register(IDictionary<string, JavaClass> classes)
		{
			classes["com/gartarex/draglistview/DragListView"] = Com.Gartarex.Draglistview.DragListViewJava.Class();
		}
	}
}

namespace Com.Gartarex.Draglistview
{
	public static class DragListViewJava
	{
		const string RecyclerKey = "RecyclerView";

		internal static JavaClass Class()
		{
			var body = new JavaClass
			{
				Constructor = call =>
				{
					var view = (ViewGroup)call.Self;
					var recycler = (RecyclerView)JavaPeers.NewObject("com/gartarex/draglistview/DragItemRecyclerView", typeof(RecyclerView));
					recycler.Context = view.Context;
					recycler.VerticalScrollBarEnabled = false;
					view.AddView(recycler, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
					call.Fields[RecyclerKey] = recycler;
					call.Fields["DragEnabled"] = true;
					call.Fields["Dragging"] = false;
				},
			};

			body.Methods["setAdapter"] = call =>
			{
				var recycler = (RecyclerView)call.Fields[RecyclerKey];
				call.Fields["Adapter"] = call.Args[0];
				recycler.SetHasFixedSize((bool)call.Args[1]);
				recycler.SetAdapter(call.Args[0] as RecyclerView.Adapter);
				return null;
			};
			body.Methods["setLayoutManager"] = call =>
			{
				((RecyclerView)call.Fields[RecyclerKey]).SetLayoutManager(call.Args[0] as RecyclerView.LayoutManager);
				return null;
			};
			body.Methods["resetSwipedViews"] = call => null;
			return body;
		}

		/// <summary>
		/// Host entry: drags the item at fromPosition and drops it at toPosition. The list's callback may
		/// refuse the drag or the drop (then the item goes back); the adapter moves the item; the listener
		/// hears drag started and drag ended (from, to). False when no drag could start.
		/// </summary>
		public static bool Drag(View dragListView, int fromPosition, int toPosition)
		{
			var fields = JavaPeers.Fields(dragListView);
			fields.TryGetValue("Adapter", out var adapter);
			fields.TryGetValue("DragListCallback", out var callback);
			fields.TryGetValue("DragListListener", out var listener);
			if (!(fields.TryGetValue("DragEnabled", out var enabled) && enabled is bool on && on) || !(adapter is RecyclerView.Adapter list))
			{
				return false;
			}

			if (fromPosition < 0 || fromPosition >= list.ItemCount || toPosition < 0 || toPosition >= list.ItemCount)
			{
				return false;
			}

			if (callback != null && JavaPeers.CallManaged(callback, "canDragItemAtPosition", fromPosition) is bool canDrag && !canDrag)
			{
				return false;
			}

			fields["Dragging"] = true;
			JavaPeers.CallManaged(adapter, "setDragItemId", list.GetItemId(fromPosition));
			JavaPeers.CallManaged(listener, "onItemDragStarted", fromPosition);
			JavaPeers.CallManaged(listener, "onItemDragging", fromPosition, 0f, 0f);
			if (callback != null && JavaPeers.CallManaged(callback, "canDropItemAtPosition", toPosition) is bool canDrop && !canDrop)
			{
				toPosition = fromPosition;
			}

			if (toPosition != fromPosition)
			{
				JavaPeers.CallManaged(adapter, "changeItemPosition", fromPosition, toPosition);
			}

			JavaPeers.CallManaged(adapter, "setDragItemId", -1L);
			fields["Dragging"] = false;
			list.NotifyDataSetChanged();
			JavaPeers.CallManaged(listener, "onItemDragEnded", fromPosition, toPosition);
			return true;
		}
	}
}
