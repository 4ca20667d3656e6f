using System.Collections.Generic;
using System.Linq;

namespace Common.Collections
{
	public static class SequenceExtentions
	{
		public static bool NotIn<T>(this T value, params T[] values) => !values.Contains(value);

		/// <summary>
		/// Replaces the list's content with the given items.
		/// </summary>
		public static void Set<T>(this List<T> list, IEnumerable<T> items)
		{
			var newItems = items.ToList();
			list.Clear();
			list.AddRange(newItems);
		}

		/// <summary>
		/// The element at the given position of the sequence.
		/// </summary>
		public static T GetByIndex<T>(this IEnumerable<T> sequence, int index) => sequence.ElementAt(index);

		/// <summary>
		/// Position of the first element equal to item, or -1 when there is none.
		/// </summary>
		public static int Index<T>(this IEnumerable<T> sequence, T item)
		{
			int index = 0;
			foreach (T element in sequence)
			{
				if (EqualityComparer<T>.Default.Equals(element, item))
				{
					return index;
				}

				index++;
			}

			return -1;
		}

		/// <summary>
		/// Removes each of the given items; the items are copied first, so they may come from the
		/// collection itself.
		/// </summary>
		public static void Remove<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items.ToList())
			{
				collection.Remove(item);
			}
		}
	}
}
