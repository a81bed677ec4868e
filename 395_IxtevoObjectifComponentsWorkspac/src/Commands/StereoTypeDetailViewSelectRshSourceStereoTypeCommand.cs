/*
 * Lets the user choose the source stereotype of an artifact relationship stereotype through a
 * selection dialog. Building the dialog and processing the choice are both delegated to the
 * selection helper with the flag true. The target command makes the same calls with false and uses
 * the same browser service and operation ids.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
using System.Collections.Generic;


	[CommandPosition(2900)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewSelectRshSourceStereoTypeCommand : SelectFromDialogAndProcessCmd<StereoTypeDetailViewModel, SelectStereoTypeDialogModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryStereotypeBrowserAndPreloadFirstInput"; }
		}

		public override IEnumerable<ViewModel> ProcessSelection(StereoTypeDetailViewModel contextViewModel,
			SelectStereoTypeDialogModel dialogModel)
		{
			// The flag true selects source handling in the helper, for both processing and dialog
			// building.
			ArtifactStereotypeSelectionHelper.ProcessRshStereotypeSelectionDialog(contextViewModel, dialogModel, true);			
			// Null is returned instead of a list; the work is done by the helper call above.
			return null;
		}

		public override SelectStereoTypeDialogModel QueryDialog(StereoTypeDetailViewModel contextViewModel)
		{
			return ArtifactStereotypeSelectionHelper.QueryRshStereotypeSelectionDialog(contextViewModel, 
				ModelServiceId, OperationId, true);
		}

		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
		{
			// This does not call base.CanExecute. It requires a non-null view model for a
			// stereotype that is an artifact relationship, is not in use and has BuildIn equal to
			// 0. Once the stereotype is used, the source can no longer be picked.
			return contextViewModel != null
			       && !contextViewModel.IsStereotypeUsed
			       && contextViewModel.BuildIn == 0
				   && contextViewModel.IsArtifactRelationship;
		}
	}
}
