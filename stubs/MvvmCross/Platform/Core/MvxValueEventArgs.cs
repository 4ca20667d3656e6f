// Stand-in for MvvmCross's MvxValueEventArgs<T>: event args carrying one value.
using System;

namespace MvvmCross.Platform.Core
{
	public class MvxValueEventArgs<T> : EventArgs
	{
		public MvxValueEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}
}
