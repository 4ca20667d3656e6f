// Stand-in for MvvmCross's MvxViewModelRequest and MvxRequestedBy: which view model to show, with its
// parameters and presentation values, as handed to the view dispatcher and presenter.
using System;
using System.Collections.Generic;

namespace MvvmCross.Core.ViewModels
{
	public class MvxViewModelRequest
	{
		public MvxViewModelRequest()
		{
		}

		public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle, MvxRequestedBy requestedBy)
		{
			ViewModelType = viewModelType;
			ParameterValues = parameterBundle?.Data;
			PresentationValues = presentationBundle?.Data;
			RequestedBy = requestedBy;
		}

		public Type ViewModelType { get; set; }
		public IDictionary<string, string> ParameterValues { get; set; }
		public IDictionary<string, string> PresentationValues { get; set; }
		public MvxRequestedBy RequestedBy { get; set; }
	}

	public enum MvxRequestedByType
	{
		Unknown,
		Bootstrap,
		UserAction
	}

	public class MvxRequestedBy
	{
		public static readonly MvxRequestedBy Unknown = new MvxRequestedBy(MvxRequestedByType.Unknown);
		public static readonly MvxRequestedBy Bootstrap = new MvxRequestedBy(MvxRequestedByType.Bootstrap);
		public static readonly MvxRequestedBy UserAction = new MvxRequestedBy(MvxRequestedByType.UserAction);

		public MvxRequestedBy(MvxRequestedByType type)
		{
			Type = type;
		}

		public MvxRequestedByType Type { get; }
	}
}
