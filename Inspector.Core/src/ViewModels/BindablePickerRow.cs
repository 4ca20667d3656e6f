/*
 * Base for picker rows whose display text is StringView, which ToString also returns;
 * SetIndexForDuplicates makes those texts distinct.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Inspector.Core.ViewModels
{
	public abstract class BindablePickerRow
	{
		public string StringView { get; protected set; }

		public override string ToString()
		{
			return StringView;
		}

		/// <summary>
		/// Lazy: it yields rows group by group. With three "A" rows, the first stays "A" and the
		/// others become "A (1)" and "A (2)", and each row changes as enumeration reaches it.
		/// </summary>
		public static IEnumerable<T> SetIndexForDuplicates<T>(IEnumerable<T> list) where T : BindablePickerRow
		{
			// ReSharper disable once LoopCanBeConvertedToQuery
			foreach (var @group in list.GroupBy(i => i.StringView))
			{
				if (@group.Count() == 1)
				{
					yield return @group.Single();
					continue;
				}
				var index = 0;
				foreach (var row in @group)
				{
					if (index == 0)
						yield return row;
					else
					{
						row.StringView += string.Format(" ({0})", index);
						yield return row;
					}
					index++;
				}
			}
		}

		public abstract bool IsEmpty { get; }
	}
}
