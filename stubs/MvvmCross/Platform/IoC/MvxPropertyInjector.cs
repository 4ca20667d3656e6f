// Stand-in for MvvmCross's MvxPropertyInjector: only referenced (constructed) by 004's LinkerPleaseInclude.
namespace MvvmCross.Platform.IoC
{
	public class MvxPropertyInjector
	{
	}
}
