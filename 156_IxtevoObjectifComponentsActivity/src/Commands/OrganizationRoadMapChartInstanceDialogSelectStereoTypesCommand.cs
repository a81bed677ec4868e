/*
 * Lets the user choose stereotype names for an organization road map chart instance and stores
 * them as one '|'-separated string in SelectedStereoTypeNames. Execute and QueryDialog both run
 * the road map query service to get a name-selection dialog, then call SetupDialog, which ticks
 * the names found in the stored string. ProcessSelection writes the ticked names back in the same
 * format. Execute shows the dialog itself and processes the selection only when the dialog returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandRequiredAccessRightAttribute( AccessKind.Read )]
	[CommandPositionAttribute( 900 )]
	public class OrganizationRoadMapChartInstanceDialogSelectStereoTypesCommand : SelectFromDialogAndProcessCmd<OrganizationRoadMapChartInstanceDialogModel, SelectEntityNamesDialogModel>
	{
		protected override string ModelServiceId
		{ get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RoadMapQueryService"; } }

		protected override string OperationId
		{ get { return "QueryDialogForSelectRoadMapStereoTypes"; } }

		public override IEnumerable<ViewModel> ProcessSelection( OrganizationRoadMapChartInstanceDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel )
		{
			// The stored string is fully replaced, so names that were unticked in the dialog are
			// dropped.
			contextViewModel.SelectedStereoTypeNames = GenerateStereotypeNamesFromSelectedStereotypes( dialogModel );
			return null;
		}

		public override void Execute( OrganizationRoadMapChartInstanceDialogModel contextViewModel, object contextView )
		{
			// When this instance has no EntityId, the operation runs against the parent view model
			// instead.
			ViewModel viewModelToOperateOn = contextViewModel.EntityId != null ? contextViewModel : contextViewModel.ParentViewModel;

			var returnViewModel = ViewModelService.ExecuteOperation(
					this.ModelServiceId,
					this.OperationId,
					viewModelToOperateOn,
					new List<ViewModel>(),
					new List<RiaFramework.RiaFilter.Filter>(),
					new List<ViewModel>(),
					false ) as SelectEntityNamesDialogModel;

			// A null or differently typed result ends the command without showing a dialog.
			if( returnViewModel == null )
				return;

			SetupDialog( contextViewModel, returnViewModel );

			// The selection is written back only when ShowDialog returns true; otherwise
			// SelectedStereoTypeNames stays as it was.
			if( ViewModelService.ViewService.ShowDialog( returnViewModel, contextView, contextViewModel ) )
			{
				ProcessSelection( contextViewModel, returnViewModel );
			}
		}

		private string GenerateStereotypeNamesFromSelectedStereotypes( SelectEntityNamesDialogModel selectNamesViewModel )
		{
			var selectedStereotypes = selectNamesViewModel.EntityNames.Where( stereotype => stereotype.IsSelected );
			// Names are joined with '|', the separator SetupDialog splits on. For example, ticked
			// "Alpha" and "Beta" become "Alpha|Beta".
			return string.Join( "|", selectedStereotypes.Select( stereotype => stereotype.Name ) );
		}

		protected override void SetupDialog( OrganizationRoadMapChartInstanceDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel )
		{
			dialogModel.DialogTitleLocalizationKey = "SelectEntityNamesDialog_Title_RoadMap";

			// The copied list holds the same item objects, so setting IsSelected here ticks them
			// in the dialog model.
			List<EntityNameViewModel> stereotypeViewModels = new List<EntityNameViewModel>( dialogModel.EntityNames );
			if( contextViewModel.SelectedStereoTypeNames != null )
			{
				// "Alpha|Beta" splits into "Alpha" and "Beta". Each entity name equal to one of
				// them by string.Equals, which is case-sensitive, is ticked. Ticks that are
				// already set are never cleared.
				string[] selectedStereotypeNames = contextViewModel.SelectedStereoTypeNames.Split( '|' );
				foreach( var currentViewModel in stereotypeViewModels )
				{
					foreach( var isSelectedStereotypeName in selectedStereotypeNames )
					{
						if( currentViewModel.Name.Equals( isSelectedStereotypeName ) )
							currentViewModel.IsSelected = true;
					}
				}
			}
		}

		public override SelectEntityNamesDialogModel QueryDialog( OrganizationRoadMapChartInstanceDialogModel contextViewModel )
		{
			// Falls back to OwnerEntityId when EntityId is null.
			var entityType = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
			var returnViewModel = ViewModelService.ExecuteOperation(
					ModelServiceId,
					OperationId,
					contextViewModel,
					entityType,
					new List<ViewModel>(),
					new List<RiaFramework.RiaFilter.Filter>(),
					new List<ViewModel>()) as SelectEntityNamesDialogModel;

			if( returnViewModel == null )
				return null;

			SetupDialog( contextViewModel, returnViewModel );
			return returnViewModel;
		}
	}
}
