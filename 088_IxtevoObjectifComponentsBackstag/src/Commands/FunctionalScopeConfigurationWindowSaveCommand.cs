/*
 * Saves the functional scope configuration window and rebuilds its stereotype tree while reopening
 * the nodes that were expanded. UpdateViewModel sets IsLoading and records the hierarchy of each
 * expanded stereotype node. It then sends the update and takes the returned model. Next it
 * regenerates command views for the returned stereotype configurations and re-expands matching
 * nodes. At the end it clears the dirty flags. CanExecute blocks the command while loading or
 * opening. BeginExecute runs Execute on a background task and reports its exceptions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FunctionalScopeConfigurationWindowSaveCommand : UpdateViewCmd<FunctionalScopeConfigurationWindowModel>, IAsyncViewModelCommand
    {
        public override void UpdateViewModel(FunctionalScopeConfigurationWindowModel contextViewModel, bool executeAsync)
        {
            contextViewModel.IsLoading = true;
            try
            {
                // Expanded nodes are remembered by their StereoTypeHierarchy value. This lets them
                // be matched against the configurations of the model returned by the update, not
                // only by object identity.
                var wasExpanded = GetExpandedViewModelsRecursive(contextViewModel.StereotypeConfigurations)
                    .Select(vm => vm.StereoTypeHierarchy)
                    .ToArray();

                FunctionalScopeConfigurationWindowModel updatedViewModel = ViewModelService.UpdateViewModelAndQueryResult(
                    contextViewModel,
                    contextViewModel) as FunctionalScopeConfigurationWindowModel;

                // This is set whether or not the update returned a configuration model.
                contextViewModel.AreNewStereoTypesConfirmed = true;

                // When the result is not a FunctionalScopeConfigurationWindowModel, command views
                // and expansion are not restored. Loading and dirty flags are still reset.
                if (updatedViewModel != null)
                {
                    var culture = LocalizationService.GetCurrentCulture();
                    new FunctionalScopeCommandsOpenCommand { DevianceContextEntityId = updatedViewModel.EntityId };
                    // The current culture's IETF tag is passed, or null when no current culture is
                    // set.
                    FunctionalScopeUtil.FindCommandsAndCreateViews(
                            updatedViewModel.StereotypeConfigurations,
                            culture == null ? null : culture.IetfLanguageTag,
                            false);

                    // This loop visits only the top-level configurations of the returned model.
                    foreach (var updatedViewModelStereotypeConfiguration in updatedViewModel.StereotypeConfigurations)
                    {
                        if (wasExpanded.Contains(updatedViewModelStereotypeConfiguration.StereoTypeHierarchy))
                        {
                            updatedViewModelStereotypeConfiguration.IsExpanded = true;
                        }
                    }
                }
            }
            finally
            {
                // The finally clears IsLoading even when the update throws, so CanExecute allows
                // another attempt. ResetIsDirtyRecursive below runs only when no exception
                // escaped.
                contextViewModel.IsLoading = false;
            }

            contextViewModel.ResetIsDirtyRecursive();
        }

        /// <summary>
        /// A node's children are searched only when the node itself is expanded. For example, an
        /// expanded child under a collapsed parent is not returned. Each parent comes before its
        /// expanded descendants.
        /// </summary>
        private IEnumerable<FunctionalScopeConfigurationStereoTypeViewModel> GetExpandedViewModelsRecursive(
            IEnumerable<FunctionalScopeConfigurationStereoTypeViewModel> candidates)
        {
            return candidates
                    .Where(c => c.IsExpanded)
                    .SelectMany(c => new[] {c}
                        .Concat(GetExpandedViewModelsRecursive(c.SubStereoTypes)));
        }

        public override bool CanExecute(FunctionalScopeConfigurationWindowModel contextViewModel)
        {
            return !contextViewModel.IsLoading && !contextViewModel.IsOpening;
        }

        /// <summary>
        /// IsWorking stays true until the task ends. If the task faulted, each of its inner
        /// exceptions is reported. IsWorking is cleared in either case.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = Task.Factory.StartNew(() => this.Execute((FunctionalScopeConfigurationWindowModel) contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception t in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(t);
                    }
                }

                this.IsWorking = false;
            });
        }

    }
}
