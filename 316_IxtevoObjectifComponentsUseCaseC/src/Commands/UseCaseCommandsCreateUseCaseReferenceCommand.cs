/*
 * Creates a use case reference from a use case by letting the user pick a target package. Execute
 * unwraps a diagram node to its use case and builds a select-target dialog through the setting
 * service, limited to packages. If the dialog is confirmed, it passes the chosen target to the use
 * case service's CreateUseCaseReference operation. Exceptions from this sequence are reported
 * through ErrorProvider instead of propagating.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Print = Ixtevo.RiaFramework.RiaViewData.Print;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [GenericeCommandForEntityType(typeof(IUseCase))]
    [CommandPosition(2400)]
    [CommandCreatingTypes(typeof(UseCaseReference))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseCommandsCreateUseCaseReferenceCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Service and operation identifiers resolved by name through
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.UseCaseService";
        private const string OperationId = "CreateUseCaseReference";
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";

        /// <summary>
        /// Queries the select-target dialog for the reference type, with a wait cursor held during
        /// the service call.
        /// </summary>
        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
            // Build setting view model for dialog

            SelectTargetDialogModel selectTarget;
            try
            {
                // A fresh setting view model named after the UseCaseReference type id tells the
                // setting service which target settings to load.
                SelectTargetSettingViewModel settingViewModel = new SelectTargetSettingViewModel();
                settingViewModel.InitNew(null);
                settingViewModel.Name = Print.Id(typeof(UseCaseReference));
                // The result is cast; a different return type throws, and the finally block still
                // resets the cursor.
                selectTarget = (SelectTargetDialogModel)
                    ViewModelService.ExecuteOperation(
                                                      SettingServiceId
                                                      , QuerySelectTargetOperationId
                                                      , contextViewModel
                                                      , DevianceContextEntityId
                                                      , settingViewModel
                                                      , Enumerable.Empty<Filter>()
                                                      , Enumerable.Empty<ViewModel>()
                                                      );

                // The target filter replaces whatever filter the service returned, so only
                // packages can be chosen.
                selectTarget.SelectTargetFilter = GetTypeFilter();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            return selectTarget;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // On a use case diagram node, the wrapped use case becomes the context for both
                // the dialog and the creation call.
                if (contextViewModel is UseCaseDiagramUseCaseNodeViewModel node)
                {
                    contextViewModel = node.UseCase;
                }
                SelectTargetDialogModel selectTargetDialog = InitSelectTarget(contextViewModel);
                // ShowDialog returns false when the dialog is cancelled, and in that case nothing
                // is created.
                if (ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView))
                {
                    ProcessSelection(contextViewModel, selectTargetDialog);
                }
            }
            catch (System.Exception e)
            {
                // Any failure, whether in the dialog query, the cast or the creation, is recorded
                // here rather than thrown to the caller.
                ErrorProvider.Instance.AddError(e);
            }
        }

        public void ProcessSelection(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // Looks up the setting element whose TargetId matches the selected id; if none
            // matches, null is passed to the operation.
            SelectTargetDialogSettingElementViewModel selectedTarget = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);

            // The use case service receives the context view model, the context entity id, the
            // selected target and an empty view model list.
            ViewModelService.ExecuteOperation(
                                              ModelServiceId
                                              , OperationId
                                              , contextViewModel
                                              , DevianceContextEntityId
                                              , selectedTarget
                                              , new List<ViewModel>()
                                              );
        }

        /// <summary>
        /// Builds one filter over all element collections with a single IsOfType IPackage
        /// condition.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            Filter result = new Filter {ContextType = Print.Type(typeof(IElement)), CollectionName = Filter.All};
            CombinedCondition condition;
            result.Condition = condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = PredicateCondition.PredicateKind.IsOfType,
                Param = Print.Type(typeof(IPackage))
            });
            return result;
        }
    }
}
