/*
 * Reschedules the project that holds the current selection in an organization plan, using the
 * scheduler service's RescheduleProject operation, then refreshes the plan view. BeginExecute runs
 * Execute on a background task and sets IsWorking while it runs. Errors go to ErrorProvider
 * instead of being thrown, whether they come from inside Execute or fault the task.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// A command that reschedules a Project.
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Delete)]

    public class OrganizationPlanViewRescheduleProjectCommand : ExecuteCmd<OrganizationPlanViewModel>, IAsyncViewModelCommand
    {
        #region ExecuteCmd

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
        protected override string OperationId => "RescheduleProject";

        protected override List<ViewModel> GetViewModelsToRefresh(OrganizationPlanViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(OrganizationPlanViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(OrganizationPlanViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (System.Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        #endregion

        #region IAsyncViewModelCommand

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(
                () => this.Execute((OrganizationPlanViewModel)contextViewModel, contextView));

            // The continuation runs whether the task succeeds or faults, so IsWorking is always
            // cleared. Execute catches its own exceptions, so a fault here comes from outside that
            // try block, such as the cast of contextViewModel.
            task.ContinueWith((Task a) =>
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

        #endregion

        #region Base

        protected override IEnumerable<ViewModel> GetInputViewModels(OrganizationPlanViewModel contextViewModel)
        {
            // Picks the first root project that is selected itself or has selected children as
            // returned by GetSelectedChildren(true). With none, nothing is yielded and the
            // operation gets an empty input sequence.
            var root = contextViewModel.RootProjects.FirstOrDefault(project =>
                project.IsSelected || project.GetSelectedChildren(true).Any());

            if (root == null)
            {
                yield break;
            }

            yield return root;
        }

        #endregion
    }
}
