// Stands in for MvvmCross.Binding's enumerable helpers (MvvmCross.Binding.ExtensionMethods): count, index and
// position lookups on a non-generic items source, as the list adapters use them.
using System.Collections;

namespace MvvmCross.Binding.ExtensionMethods
{
	public static class MvxEnumerableExtensions
	{
		public static int Count(this IEnumerable source)
		{
			if (source == null)
				return 0;
			if (source is ICollection collection)
				return collection.Count;
			var count = 0;
			foreach (var unused in source)
				count++;
			return count;
		}

		public static object ElementAt(this IEnumerable source, int position)
		{
			if (source is IList list)
				return list[position];
			var index = 0;
			foreach (var item in source)
			{
				if (index++ == position)
					return item;
			}

			throw new System.ArgumentOutOfRangeException(nameof(position));
		}

		public static int GetPosition(this IEnumerable source, object item)
		{
			if (source == null)
				return -1;
			if (source is IList list)
				return list.IndexOf(item);
			var index = 0;
			foreach (var candidate in source)
			{
				if (Equals(candidate, item))
					return index;
				index++;
			}

			return -1;
		}
	}
}
