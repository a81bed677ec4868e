/*
 * Creates a new task configuration from an organization task configurations pane by opening the
 * task configuration dialog, initialized from that pane.
 */
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
	[CommandPosition(200)]
	public class OrganizationTaskConfigurationsPaneCreateTaskCommand : 
		CreateViewWithDialogCmd<OrganizationTaskConfigurationsPaneModel, ObjectifTaskConfigurationDialogModel, ObjectifTaskConfigurationViewModel>
	{
		/// <summary>
		/// Passes the name of the collection property that new task configurations belong to.
		/// </summary>
		public OrganizationTaskConfigurationsPaneCreateTaskCommand() : base("ObjectifTaskConfigurations"){}

		public override void Execute(OrganizationTaskConfigurationsPaneModel contextViewModel, object contextView)
		{
			// Builds and shows the dialog here without calling base.Execute; DialogModelQueryDepth
			// is the depth passed to InitViewModel.
			var dialogViewModel = ViewModelService.InitViewModel<ObjectifTaskConfigurationDialogModel>(contextViewModel, DialogModelQueryDepth);
			ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
		}
	}
}
