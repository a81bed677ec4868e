/*
 * Removes the selected reference property type from a stereotype detail view. It calls the same
 * removal method as for plain property types but passes the reference selection.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using System;


	[CommandPosition(3400)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewRemoveReferencePropertyTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
	{
		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			contextViewModel.RemoveItemFromPropertyTypes(contextViewModel.SelectedReferencePropertyType);
		}

		public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
		{
			// Enabled only when a reference selection exists, is not built in and has a reference
			// property type. This mirrors the non-reference test in the plain remove command.
			return base.CanExecute(contextViewModel)
			       && contextViewModel.SelectedReferencePropertyType != null
			       && !contextViewModel.SelectedReferencePropertyType.IsBuildIn
			       && (contextViewModel.SelectedReferencePropertyType.Type.IsReferenceProperty());
		}
	}
}
