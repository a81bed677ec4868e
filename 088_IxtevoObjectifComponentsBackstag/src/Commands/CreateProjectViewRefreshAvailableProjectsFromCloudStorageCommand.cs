/*
 * Fetches the cloud-storage project templates for the dialog's target stereotype and adds them to
 * the CreateProjectViewModel. BeginExecute sets IsWorking and runs Execute on a task-pool thread.
 * Execute queries off the view thread, then hands the add step to AsyncDispatch so the collection
 * changes on the view thread. Faults from the task go to ErrorProvider, and IsWorking is cleared
 * in either case.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(2400)]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class CreateProjectViewRefreshAvailableProjectsFromCloudStorageCommand : ViewModelCommand<CreateProjectViewModel>, IAsyncViewModelCommand
    {
        public override void Execute(CreateProjectViewModel contextViewModel, object? contextView)
        {
            // When started from BeginExecute this runs on a background thread, so the query does
            // not block the UI.
            var availableTemplates = QueryAvailableProjectTemplates(contextViewModel);
            ViewModelService.ViewService.AsyncDispatch(new Action(() =>
            {
                AddProjectTemplates(contextViewModel, availableTemplates);
            }));
        }

        public IEnumerable<AvailableProjectFromCloudStorageViewModel> QueryAvailableProjectTemplates(CreateProjectViewModel contextViewModel)
        {
            // Delegates to the menu import command's static query, passing
            // ProjectKind.TemplateProject and the stereotype's ToString name.
            return CreateMenuViewImportProjectTemplateFromCloudStorageCommand.QueryAvailableProjects(ProjectKind.TemplateProject, contextViewModel.TargetStereoType.ToString());
        }

        public void AddProjectTemplates(CreateProjectViewModel contextViewModel, IEnumerable<AvailableProjectFromCloudStorageViewModel> availableTemplates)
        {
            // Items are added one at a time and nothing is cleared first. Whether a repeated
            // refresh duplicates entries depends on AddItemToAvailableProjectsFromCloudStorage.
            foreach (var availableProject in availableTemplates)
            {
                contextViewModel.AddItemToAvailableProjectsFromCloudStorage(availableProject);
            }
        }

        #region AsyncCommands

        public void BeginExecute(ViewModel contextViewModel, object? contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((CreateProjectViewModel)contextViewModel, contextView);
            });

            // The continuation runs whether the task succeeds or faults. Each inner exception of
            // the AggregateException is reported separately.
            task.ContinueWith(t =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }

        #endregion AsyncCommands
    }
}
