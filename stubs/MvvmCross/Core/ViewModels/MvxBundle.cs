// Stand-in for MvvmCross's IMvxBundle/MvxBundle: string values by name, the form navigation parameters
// and saved state travel in.
using System.Collections.Generic;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxBundle
	{
		IDictionary<string, string> Data { get; }
	}

	public class MvxBundle : IMvxBundle
	{
		public MvxBundle(IDictionary<string, string> data = null)
		{
			Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
		}

		public IDictionary<string, string> Data { get; }
	}
}
