// Stand-in for MvvmCross's main-thread dispatcher contract.
using System;

namespace MvvmCross.Platform.Core
{
	public interface IMvxMainThreadDispatcher
	{
		bool RequestMainThreadAction(Action action, bool maskExceptions = true);
	}
}
