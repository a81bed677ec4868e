/*
 * Commands for the project road map chart instance dialog: save, save-and-new, stereotype
 * selection, and two generic commands that create a hyperlink or a link mail for the instance. The
 * save and save-and-new commands expose BeginExecute, which runs Execute on a background task.
 * IsWorking is true while the task runs, and exceptions from the task are handed to ErrorProvider
 * instead of being rethrown. The stereotype command works like the organization road map one and
 * keeps the choice as a '|'-separated string in SelectedStereoTypeNames.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	[CommandRequiredAccessRightAttribute( AccessKind.Write )]
	[CommandPositionAttribute( 700 )]
	public class ProjectRoadMapChartInstanceDialogSaveCommand : ViewModelCommand<ProjectRoadMapChartInstanceDialogModel>, IAsyncViewModelCommand
	{
		public override void Execute( ProjectRoadMapChartInstanceDialogModel contextViewModel, object contextView )
		{
			// The instance, with its entire inheritance, is removed from the view model factory
			// before it is persisted.
			ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel, removeEntireInheritance: true );
			// A dialog model without an EntityId is inserted and its result queried as a
			// ProjectRoadMapChartInstanceViewModel; one with an EntityId is updated.
			if( contextViewModel.EntityId == null )
				ViewModelService.InsertViewModelAndQueryResult<ProjectRoadMapChartInstanceViewModel>( contextViewModel, copyParentUpdateCount: 0 );
			else
				ViewModelService.UpdateViewModel( contextViewModel );
			// If the insert or update throws, the remaining lines are skipped: the view stays open
			// and IsDirty stays set. BeginExecute's continuation then reports the error and resets
			// IsWorking.
			contextViewModel.IsDirty = false;
			IsWorking = false;
			ViewModelService.ViewService.CloseView( contextView );
		}

		public void BeginExecute( ViewModel contextViewModel, object contextView )
		{
			// IsWorking is set on the calling thread before the task starts.
			IsWorking = true;
			// Execute runs on a thread-pool task. A failed cast of the view model also surfaces as
			// a fault of this task.
			var updateTask = System.Threading.Tasks.Task.Factory.StartNew( () => { Execute( (ProjectRoadMapChartInstanceDialogModel)contextViewModel, contextView ); } );

			// The continuation runs whether the task succeeded or faulted, so IsWorking is reset
			// in both cases. Each inner exception of the AggregateException is added to
			// ErrorProvider.
			updateTask.ContinueWith( a =>
			{
				if( updateTask.IsFaulted && updateTask.Exception != null )
				{
					foreach( var ex in updateTask.Exception.InnerExceptions )
					{
						ErrorProvider.Instance.AddError( ex );
					}
				}
				IsWorking = false;
			} );
		}

	}



	[CommandRequiredAccessRightAttribute( AccessKind.Create )]
	[CommandPositionAttribute( 800 )]
	public class ProjectRoadMapChartInstanceDialogSaveAndNewCommand : ViewModelCommand<ProjectRoadMapChartInstanceDialogModel>, IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";

		public override void Execute( ProjectRoadMapChartInstanceDialogModel contextViewModel, object contextView )
		{
			// The dialog service creates the next dialog model from the current one. The `as` cast
			// gives null if the result has another type.
			ProjectRoadMapChartInstanceDialogModel newViewModel = ViewModelService.ExecuteOperation( ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>() ) as ProjectRoadMapChartInstanceDialogModel;

			// Static data is copied into the new model, and the window is switched to it and
			// focused. Only after that is the old model removed from the factory, once the window
			// no longer uses it.
			DialogSaveAndNewService.CopyStaticDialogData( contextViewModel, newViewModel );
			WpfViewService.PaneService.ChangeWindowDataContext( contextViewModel, newViewModel );
			WpfViewService.PaneService.FocusFirstElement( newViewModel );
			ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel, removeEntireInheritance: true );
		}

		public void BeginExecute( ViewModel contextViewModel, object contextView )
		{
			IsWorking = true;
			// Same background pattern as the save command: IsWorking stays true until the
			// continuation resets it, and faults go to ErrorProvider.
			var updateTask = System.Threading.Tasks.Task.Factory.StartNew( () => { Execute( (ProjectRoadMapChartInstanceDialogModel)contextViewModel, contextView ); } );

			updateTask.ContinueWith( a =>
			{
				if( updateTask.IsFaulted && updateTask.Exception != null )
				{
					foreach( var ex in updateTask.Exception.InnerExceptions )
					{
						ErrorProvider.Instance.AddError( ex );
					}
				}
				IsWorking = false;
			} );
		}
	}


	[CommandRequiredAccessRightAttribute( AccessKind.Read )]
	[CommandPositionAttribute( 900 )]
	public class ProjectRoadMapChartInstanceDialogSelectStereoTypesCommand : SelectFromDialogAndProcessCmd<ProjectRoadMapChartInstanceDialogModel, SelectEntityNamesDialogModel>
	{
		protected override string ModelServiceId
		{ get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RoadMapQueryService"; } }

		protected override string OperationId
		{ get { return "QueryDialogForSelectRoadMapStereoTypes"; } }

		public override IEnumerable<ViewModel> ProcessSelection( ProjectRoadMapChartInstanceDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel )
		{
			contextViewModel.SelectedStereoTypeNames = GenerateStereotypeNamesFromSelectedStereotypes( dialogModel );
			return null;
		}

		public override void Execute( ProjectRoadMapChartInstanceDialogModel contextViewModel, object contextView )
		{
			// Falls back to OwnerEntityId when EntityId is null.
			var entityType = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
			var initialViewModels = new List<ViewModel>();
			// Unlike the organization road map command, this passes the dialog model itself to the
			// operation as an input view model.
			initialViewModels.Add( contextViewModel );

			var returnViewModel = ViewModelService.ExecuteOperation(
					this.ModelServiceId,
					this.OperationId,
					contextViewModel,
					entityType,
					initialViewModels,
					new List<RiaFramework.RiaFilter.Filter>(),
					new List<ViewModel>()) as SelectEntityNamesDialogModel;

			// A null or differently typed result ends the command without showing a dialog.
			if( returnViewModel == null )
				return;

			SetupDialog( contextViewModel, returnViewModel );

			// The selection is applied only when ShowDialog returns true; cancelling leaves
			// SelectedStereoTypeNames unchanged.
			if( ViewModelService.ViewService.ShowDialog( returnViewModel, contextView, contextViewModel ) )
			{
				ProcessSelection( contextViewModel, returnViewModel );
			}
		}

		private string GenerateStereotypeNamesFromSelectedStereotypes( SelectEntityNamesDialogModel selectNamesViewModel )
		{
			var selectedStereotypes = selectNamesViewModel.EntityNames.Where( isselect => isselect.IsSelected );
			// Ticked names are joined with '|', for example "Alpha" and "Beta" become
			// "Alpha|Beta". SetupDialog splits on the same character.
			return string.Join( "|", selectedStereotypes.Select( stereotype => stereotype.Name ) );
		}

		protected override void SetupDialog( ProjectRoadMapChartInstanceDialogModel contextViewModel, SelectEntityNamesDialogModel dialogModel )
		{
			dialogModel.DialogTitleLocalizationKey = "SelectEntityNamesDialog_Title_RoadMap";

			List<EntityNameViewModel> stereotypeViewModels = new List<EntityNameViewModel>( dialogModel.EntityNames );
			if( contextViewModel.SelectedStereoTypeNames != null )
			{
				// Each name in the dialog that equals a split part by case-sensitive string.Equals
				// is ticked, and existing ticks are never cleared. Because the list copy shares
				// its items, the ticks show in the dialog model.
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
	}

	[CommandPositionAttribute( 0 )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance" )]
	[CommandRequiredAccessRightAttribute( AccessKind.Create )]
	public class ProjectRoadMapChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
	{
		public override void Execute( ViewModel contextViewModel, object contextView )
		{
			// Passes the view model and the inherited DevianceContextEntityId to
			// LinkCreatorService; any result of the Try call is not used here.
			LinkCreatorService.TrySaveArtefactAsHyperlink( contextViewModel, DevianceContextEntityId );
		}
	}

	[CommandPositionAttribute( 100 )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance" )]
	[CommandRequiredAccessRightAttribute( AccessKind.Create )]
	public class ProjectRoadMapChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute( ViewModel contextViewModel, object contextView )
		{
			// Same inputs as the hyperlink command, but LinkCreatorService creates a link mail;
			// any result is not used here.
			LinkCreatorService.TryCreateLinkMail( contextViewModel, DevianceContextEntityId );
		}

	}
}
