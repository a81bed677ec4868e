/*
 * Opens the use case slicing pane as a floating pane while a wait cursor is forced. The pane model
 * is queried, the story matching the context entity is preselected, and then the pane opens.
 * Multi-user conflicts go to the error provider, and the finally block resets the cursor in every
 * case.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Places the command at position 1200 for IUseCase entities and requires read access.
    /// </summary>
    [CommandPosition(1200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseCommandsOpenSlicingPaneCommand : GenericProceedToNextViewCmd<UseCaseSlicingPaneModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(UseCaseViewModel));
            try
            {
                var paneModel = QueryViewModelToProceed(contextViewModel);
                try
                {
                    // && binds tighter than ||, so a story matches when the non-null context
                    // EntityId equals its id ignoring version, or when any deviance context id
                    // does. For example, a context with a null EntityId can still match through
                    // the second test.
                    var sliceStory = paneModel.UseCaseStories.FirstOrDefault(story =>
                        contextViewModel.EntityId != null && contextViewModel.EntityId.EqualsIgnoreVersion(story.EntityId) ||
                        contextViewModel.DevianceCommandContextEntityIds.Any(id => id.EqualsIgnoreVersion(story.EntityId)));
                    // When no story matches, the pane opens with nothing preselected.
                    if (sliceStory != null)
                    {
                        // Both the pane's selection and the story's own IsSelected flag are set.
                        paneModel.SelectedUseCaseStory = sliceStory;
                        sliceStory.IsSelected = true;
                    }
                }
                catch (Exception) { }

                // Any exception during matching or selection is swallowed by the inner catch, so
                // the pane still opens.
                WpfViewService.PaneService.OpenFloatingPane(paneModel);
            }
            catch (MultiUserException multiUserException)
            {
                // Only MultiUserException is handled. Other exceptions propagate after the cursor
                // is reset.
                ErrorProvider.Instance.AddError(multiUserException);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
