/*
 * Creates a new task configuration from a project task configurations pane in the same way, by
 * opening the task configuration dialog, initialized from that pane.
 */
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
	[CommandPosition(200)]
	public class ProjectTaskConfigurationsPaneCreateTaskCommand : 
		CreateViewWithDialogCmd<ProjectTaskConfigurationsPaneModel, ObjectifTaskConfigurationDialogModel, ObjectifTaskConfigurationViewModel>
	{
		/// <summary>
		/// Names the collection property that new task configurations go into.
		/// </summary>
		public ProjectTaskConfigurationsPaneCreateTaskCommand() : base("ObjectifTaskConfigurations"){}

		public override void Execute(ProjectTaskConfigurationsPaneModel contextViewModel, object contextView)
		{
			// The dialog is built with the pane as its context and shown over contextView;
			// base.Execute is not called.
			var dialogViewModel = ViewModelService.InitViewModel<ObjectifTaskConfigurationDialogModel>(contextViewModel, DialogModelQueryDepth);
			ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);
		}
	}
}
