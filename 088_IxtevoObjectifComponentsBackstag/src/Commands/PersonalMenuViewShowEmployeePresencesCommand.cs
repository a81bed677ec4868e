/*
 * Opens the employee presence recording view from the personal menu in the workspace document
 * area. The view model comes from the QueryEmployeePresences operation of the presence service,
 * run with the personal menu as context. It is then cached and shown after the workspace is made
 * visible. CanExecute, Execute and QueryViewModelToProceed each check for an active user: without
 * one the command is disabled, Execute returns early, and the query returns null.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewShowEmployeePresencesCommand : ExecuteAndProceedCmd<PersonalMenuViewModel, EmployeePresenceRecordingViewModel>
    {
        /// <summary>
        /// QueryViewModelToProceed passes ModelServiceId and OperationId to ExecuteOperation to
        /// name the operation it runs.
        /// </summary>
        [NotNull]
        protected override string ModelServiceId
            => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.EmployeePresenceService";

        /// <inheritdoc />
        [NotNull]
        protected override string OperationId
            => "QueryEmployeePresences";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(PersonalMenuViewModel contextViewModel)
            => new List<ViewModel> { contextViewModel };

        /// <inheritdoc />
        protected override bool GetExecuteAsync(PersonalMenuViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(PersonalMenuViewModel contextViewModel, object contextView)
        {
            if (ApplicationService.ActiveUser == null)
            {
                return;
            }
            base.Execute(contextViewModel, contextView);
        } 

        /// <inheritdoc />
        protected override void ShowViewToProceed(EmployeePresenceRecordingViewModel viewModelToProceed)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
        }

        /// <inheritdoc />
        public override EmployeePresenceRecordingViewModel QueryViewModelToProceed(PersonalMenuViewModel contextViewModel)
        {
            try
            {
                if (ApplicationService.ActiveUser == null)
                {
                    return null;
                }
                // The wait cursor is forced for the duration of the query, and the finally block
                // resets it even if the operation throws or the cast fails.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PersonalMenuViewModel));
                // The direct cast throws InvalidCastException if the operation returns another
                // view model type.
                var queryViewModel = (EmployeePresenceRecordingViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, Enumerable.Empty<ViewModel>());
                // The result is registered in the view model cache before it is handed back to be
                // shown.
                ViewModelCache.CacheViewModel(queryViewModel);
                return queryViewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(PersonalMenuViewModel contextViewModel)
        {
            if (null == contextViewModel) { return false; }
            return ApplicationService.ActiveUser != null;
        }
    }
}
