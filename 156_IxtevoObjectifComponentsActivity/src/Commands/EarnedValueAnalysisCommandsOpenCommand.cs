/*
 * Default command for an EarnedValueAnalysis, at position 300 with a Write access right. It runs
 * CalculateAgileEarnedValuePane on the model service and opens the returned
 * AgileEarnedValuePaneModel in the document content host. It fills the QueryViewModelToProceed and
 * ShowView hooks of GenericProceedToNextViewCmd. Unlike the burnup chart open command, it does not
 * override Execute and does not force a wait cursor while the pane is computed.
 */
#pragma warning disable 0105

using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
#pragma warning restore 0105

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(300)]    [DefaultCommand]    public partial class EarnedValueAnalysisCommandsOpenCommand : GenericProceedToNextViewCmd<AgileEarnedValuePaneModel>
	{
		protected string ModelServiceId
		{
			get
			{
				// The same service id is used by the burnup chart open command. Only OperationId
				// tells the two calls apart.
				return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService";
			}
		}
		protected string OperationId
		{
			get
			{
				return "CalculateAgileEarnedValuePane";
			}
		}
		/// <summary>
		/// An exception from ExecuteOperation propagates directly. No cursor override was set, so
		/// there is nothing to reset.
		/// </summary>
		public override AgileEarnedValuePaneModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			IEnumerable<ViewModel> otherViewModels = Enumerable.Empty<ViewModel>();
			// The as-cast gives null when the operation returns nothing or another type. ShowView
			// then opens no pane.
			return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, this.DevianceContextEntityId, contextViewModel, otherViewModels) as AgileEarnedValuePaneModel;
		}
		protected override void ShowView(AgileEarnedValuePaneModel viewModelToShow)
		{
			// A null result from the query is skipped without any message.
			if (viewModelToShow != null)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
			}
		}
	}
}
