using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Common.Collections
{
	/// <summary>
	/// An observable collection whose change events can be held back during a batch of changes and
	/// replaced by one event when the batch ends.
	/// </summary>
	public class TrackedCollection<T> : ObservableCollection<T>
	{
		private int _untrackedDepth;

		public void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				Add(item);
			}
		}

		/// <summary>
		/// Until the returned handle is disposed, changes raise no events unless
		/// <paramref name="raiseInnerChanges"/> is set; on dispose <paramref name="summary"/> is raised.
		/// </summary>
		public IDisposable WithoutTracking(NotifyCollectionChangedEventArgs summary, bool raiseInnerChanges)
		{
			if (!raiseInnerChanges)
			{
				_untrackedDepth++;
			}

			return Disposable.Create(() =>
			{
				if (!raiseInnerChanges)
				{
					_untrackedDepth--;
				}

				OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
				OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
				OnCollectionChanged(summary);
			});
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (_untrackedDepth == 0)
			{
				base.OnCollectionChanged(e);
			}
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (_untrackedDepth == 0)
			{
				base.OnPropertyChanged(e);
			}
		}
	}
}
