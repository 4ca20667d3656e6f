// Stand-in for MvvmCross's IMvxTrace and MvxTraceLevel: the trace sink view models get injected.
namespace MvvmCross.Platform.Platform
{
	public enum MvxTraceLevel
	{
		Diagnostic,
		Warning,
		Error
	}

	public interface IMvxTrace
	{
		void Trace(MvxTraceLevel level, string tag, string message);
	}
}
