/*
 * Small extension helpers over sequences: membership tests, flattening a sequence of sequences,
 * eager iteration, wrapping one item, and treating null as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Collections
{
	public static class CollectionHelper
	{
		public static bool In<T>(this T value, params T[] values) => values.Contains(value);

		public static bool In<T>(this T value, IEnumerable<T> values) => values.Contains(value);

		public static IEnumerable<T> Concat<T>(this IEnumerable<IEnumerable<T>> sequences) => sequences.SelectMany(s => s);

		/// <summary>
		/// Replaces the list's content with the given items.
		/// </summary>
		public static void Set<T>(List<T> list, List<T> items)
		{
			// The items argument must not be the list itself, because Clear runs first and the
			// same list would end up empty.
			list.Clear();
			list.AddRange(items);
		}

		public static void ForEach<T>(this IEnumerable<T> sequence, Action<T> action)
		{
			// This runs at once, unlike deferred LINQ queries, and stops at the first exception
			// that the action throws.
			foreach (T item in sequence)
			{
				action(item);
			}
		}

		public static IEnumerable<T> AsSequence<T>(this T item)
		{
			yield return item;
		}

		public static IEnumerable<T> ToEnumerableIfNull<T>(this IEnumerable<T> sequence) => sequence ?? Enumerable.Empty<T>();
	}
}
