/*
 * Removes the selected non-reference property type from a stereotype detail view.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	using System;


	[CommandPosition(1600)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class StereoTypeDetailViewRemovePropertyTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
	{
		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			contextViewModel.RemoveItemFromPropertyTypes(contextViewModel.SelectedPropertyType);
		}

		public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
		{
			// Requires a selection that is not built in and whose type is not a reference
			// property. Reference property types go through the separate reference remove command,
			// which reads SelectedReferencePropertyType instead.
			return base.CanExecute(contextViewModel)
			       && contextViewModel.SelectedPropertyType != null
			       && !contextViewModel.SelectedPropertyType.IsBuildIn
			       && contextViewModel.SelectedPropertyType.Type.IsNotReferenceProperty();
		}  
	}
}
