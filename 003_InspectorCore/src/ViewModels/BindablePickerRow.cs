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
		/// Appends " (1)", " (2)"… to repeated labels, leaving the first unchanged: three "Room"
		/// rows become "Room", "Room (1)", "Room (2)".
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
				var id = 0;
				foreach (var grouping in @group)
				{
					if (id == 0)
						yield return grouping;
					else
					{
						// Mutates the rows themselves, so enumerating twice adds suffixes again.
						grouping.StringView += string.Format(" ({0})", id);
						yield return grouping;
					}
					id++;
				}
			}
		}

		public abstract bool IsEmpty { get; }
	}
}
