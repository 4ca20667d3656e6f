// Stand-in for MvvmCross's MvxTrace (static tracing through the registered IMvxTrace) and its default
// sink: warnings and errors go to standard error, diagnostics to System.Diagnostics.Debug.
using System;

namespace MvvmCross.Platform.Platform
{
	public static class MvxTrace
	{
		const string Tag = "mvx";

		public static void Trace(string format, params object[] args)
		{
			Write(MvxTraceLevel.Diagnostic, format, args);
		}

		public static void Warning(string format, params object[] args)
		{
			Write(MvxTraceLevel.Warning, format, args);
		}

		public static void Error(string format, params object[] args)
		{
			Write(MvxTraceLevel.Error, format, args);
		}

		static void Write(MvxTraceLevel level, string format, object[] args)
		{
			var message = args == null || args.Length == 0 ? format : string.Format(format, args);
			IMvxTrace trace;
			if (!Mvx.TryResolve(out trace))
				trace = MvxDefaultTrace.Instance;
			trace.Trace(level, Tag, message);
		}
	}

	public class MvxDefaultTrace : IMvxTrace
	{
		public static readonly MvxDefaultTrace Instance = new MvxDefaultTrace();

		public void Trace(MvxTraceLevel level, string tag, string message)
		{
			var line = tag + ":" + level + ": " + message;
			if (level == MvxTraceLevel.Diagnostic)
				System.Diagnostics.Debug.WriteLine(line);
			else
				Console.Error.WriteLine(line);
		}
	}
}
