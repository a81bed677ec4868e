/*
 * Default open command for QueryInstance entities, which shows the query's result grid (a
 * QueryGridViewModel) in the document content host. IsViewModelCommandRedirected can hand the
 * action over to the forms open-query command when a default query form exists for the entity.
 * Execute wraps the base proceed-to-view flow in a forced wait cursor. QueryViewModelToProceed
 * supplies the grid, reusing and refreshing one that already exists, and ShowView opens it.
 */
#region Using

using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceCommandsOpenCommand
    /// </summary>
    [CommandPosition(300), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance"), IsSessionContextIndependent, CommandRequiredAccessRight(AccessKind.Write), DefaultCommand]

    public class QueryInstanceCommandsOpenCommand : GenericProceedToNextViewCmd<QueryGridViewModel>
    {
        /// <summary>
        /// Returns true with redirectionCommand set only when three things hold: no modifier key is
        /// pressed, the workspace menu has a default query form for DevianceContextEntityId, and
        /// that form's commands include the open-query command. In every other case the out value
        /// stays null and false is returned.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            redirectionCommand = null;
            // Holding a modifier key skips the form lookup, so the plain grid is opened instead.
            if (areModifierKeysPressed)
            {
                return false;
            }

            var defaultForm = ApplicationService.WorkspaceMenu.GetDefaultQueryForm(DevianceContextEntityId);
            if (defaultForm == null)
            {
                return false;
            }

            // This throwaway EntityContextViewModel, initialised with the default form, is used
            // only to ask CommandService which commands that form offers.
            var tempForm = new EntityContextViewModel();
            tempForm.Init(defaultForm);
            // The command is matched by its full type name as a string. If that class is renamed
            // or moved, FirstOrDefault returns null and no redirection happens.
            redirectionCommand =
                CommandService.GetGenericViewModelCommands(tempForm, true).FirstOrDefault(
                    cmd => cmd.GetType().FullName == "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.FormCommandsOpenQueryCommand");
            return redirectionCommand != null;
        }
        
        /// <summary>
        /// Executes this under an forced wait cursor
        /// </summary>
        /// <param name="contextViewModel">The context View Model</param>
        /// <param name="contextView">The context View</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // outer-most, therefore unstoppable wait cursor
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            // The finally block resets the strong override even when the base execution throws, so
            // the wait cursor is not left in place.
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Open in document host.
        /// </summary>
        /// <param name="viewModelToShow">The view model to be shown</param>
        protected override void ShowView(QueryGridViewModel viewModelToShow)
        {
            // A null grid from the query step means nothing is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        /// <summary>
        /// Executes the "Query" operation from the QueryingService.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <returns>The result.</returns>
        public override QueryGridViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            QueryGridViewModel queryGridViewModel;
            // The existing grid is looked up by a view data id built from the grid view data type
            // and the entity id. If one is found, it is refreshed with all loaded children and
            // reused, so no second grid is built for the same query.
            if (ViewModelFactory.TryGetViewModel(null, new ViewDataId(typeof(QueryGridViewData), DevianceContextEntityId), out queryGridViewModel))
            {
                ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { queryGridViewModel }, true);
                return queryGridViewModel;
            }

            // No grid exists yet, so the base builds a new one.
            return base.QueryViewModelToProceed(contextViewModel);
        }
    }
}
