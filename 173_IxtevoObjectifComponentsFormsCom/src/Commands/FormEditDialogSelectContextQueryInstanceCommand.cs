/*
 * Lets the user choose the context query instance of a form edit dialog. Execute first builds a
 * selection dialog through BrowserService QueryBrowser, passing input view models and two filters,
 * and shows the dialog modally. The dialog is removed from the factory whether it is confirmed or
 * cancelled. On confirmation, ProcessSelection writes the selected element's id and name back to
 * the form edit dialog. When an id is already set, a QueryBrowserInfoModel carries it as the
 * preloaded entity, and SetupDialog expands the browser to the preloaded id. The filters admit
 * packages whose hierarchy holds a QueryInstance stereotype, and elements of the accepted types
 * restricted to the owner's pattern hierarchy.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight]
    [CommandPosition(2600)]
    public class FormEditDialogSelectContextQueryInstanceCommand : ViewModelCommand<FormEditDialogModel>
    {
        private string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string OperationId => "QueryBrowser";

        private IEnumerable<ViewModel> GetInputViewModels(FormEditDialogModel contextViewModel)
        {
            // With no current id, null is returned and the browser is called with no input view
            // models.
            if (contextViewModel.ContextQueryInstanceId != null)
            {
                var queryBrowserInfoViewModels = new List<ViewModel>
                {
                    new QueryBrowserInfoModel
                    {
                        PreLoadedEntityId = contextViewModel.ContextQueryInstanceId
                    }
                };

                // The info model is initialised with InitNew(null) before it is handed to the
                // service.
                queryBrowserInfoViewModels.First().InitNew(null);
                return queryBrowserInfoViewModels;
            }

            return null;
        }

        public override void Execute(FormEditDialogModel contextViewModel, object contextView)
        {
            var queryInstanceDialog = QueryDialog(contextViewModel);

            // A null dialog model ends the command without showing anything.
            if (queryInstanceDialog == null)
            {
                return;
            }

            // In both branches the dialog is removed from the factory. On confirmation the removal
            // happens before ProcessSelection reads the dialog's selection.
            if (ViewModelService.ViewService.ShowDialog(queryInstanceDialog, contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(queryInstanceDialog, true);
                ProcessSelection(contextViewModel, queryInstanceDialog);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(queryInstanceDialog, true);
            }
        }

        private SelectElementDialogModel QueryDialog(FormEditDialogModel contextViewModel)
        {
            var inputVMs = GetInputViewModels(contextViewModel);
            var filters = GetFilters(contextViewModel);

            var dialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                inputVMs,
                filters,
                Enumerable.Empty<ViewModel>());
            SetupDialog(contextViewModel, dialogModel);

            return dialogModel;
        }

        public IEnumerable<ViewModel> ProcessSelection(
            FormEditDialogModel contextViewModel,
            SelectElementDialogModel dialogModel)
        {
            // Confirming with no selected element clears both the id and the name.
            var vm = dialogModel.SelectedElement;
            if (vm != null)
            {
                // An invalid selection returns early and leaves the existing id and name
                // untouched.
                if (!dialogModel.SelectionIsValid)
                {
                    return null;
                }

                contextViewModel.ContextQueryInstanceId = vm.EntityId;
                contextViewModel.ContextQueryInstanceName = vm.TryGetName();
            }
            else
            {
                contextViewModel.ContextQueryInstanceId = null;
                contextViewModel.ContextQueryInstanceName = null;
            }
            // Every path returns null, and Execute ignores the return value.
            return null;
        }

        private void SetupDialog(FormEditDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // SystemQueryViewModel is added to the dialog's valid view model types.
            dialogModel.AddValidViewModelType(typeof(SystemQueryViewModel));
            // When the dialog carries a preloaded id, the browser is expanded to that entity.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        private IEnumerable<Filter> GetFilters(FormEditDialogModel contextViewModel)
        {
            // This filter applies to the Packages collection of IPackage contexts, using the
            // AnyElementInHierarchyHasStereotypeIn predicate with QueryInstance.
            var isPackageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = "QueryInstance"
                }
            };

            // The sub-conditions are added in this order: IPackage, then QueryInstance with OR,
            // then Pattern with OR, then the pattern hierarchy check with AND. How these operators
            // group is left to CombinedCondition.
            var queryInstanceCondition = new CombinedCondition();
            queryInstanceCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            queryInstanceCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            queryInstanceCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            queryInstanceCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });

            // The combined condition is set on IElement contexts, with CollectionName set to an
            // asterisk.
            var queryInstanceFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = queryInstanceCondition
            };

            // The element filter comes first and the package filter second, in the order passed to
            // the browser operation.
            return new[] { queryInstanceFilter, isPackageFilter };
        }
    }
}
