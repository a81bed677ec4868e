/*
 * Lets the user choose the target stereotype of an artifact relationship stereotype through a
 * selection dialog. It matches the source command except that it passes false to the selection
 * helper for both building the dialog and processing the choice.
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


	[CommandPosition(3000)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewSelectRshTargetStereoTypeCommand : SelectFromDialogAndProcessCmd<StereoTypeDetailViewModel, SelectStereoTypeDialogModel>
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
		    // False selects target handling in the helper; the source command passes true here.
		    ArtifactStereotypeSelectionHelper.ProcessRshStereotypeSelectionDialog(contextViewModel, dialogModel, false);
		    // Null is returned; the helper call above does the processing.
		    return null;
		}

		public override SelectStereoTypeDialogModel QueryDialog(StereoTypeDetailViewModel contextViewModel)
		{
			return ArtifactStereotypeSelectionHelper.QueryRshStereotypeSelectionDialog(contextViewModel, 
				ModelServiceId, OperationId, false);
		}

		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
		{
			// The enable rule matches the source command. base.CanExecute is not consulted, and
			// the view model must be non-null, unused, not built in (BuildIn equal to 0) and an
			// artifact relationship.
			return contextViewModel != null
			       && !contextViewModel.IsStereotypeUsed
			       && contextViewModel.BuildIn == 0
				   && contextViewModel.IsArtifactRelationship;
		}
	}
}
