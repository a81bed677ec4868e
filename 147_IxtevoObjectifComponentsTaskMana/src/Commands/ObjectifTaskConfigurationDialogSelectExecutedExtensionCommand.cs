/*
 * Lets the user pick the extension a task configuration runs, using an element browser dialog.
 * GetInputViewModels preloads the currently set extension, if there is one. GetFilters limits the
 * browser to extensions and to packages that lead to them, and narrows it to extensions that
 * support the context element's stereotype when one is set. SetupDialog accepts only extension
 * view models and expands the tree to the preloaded entity. ProcessSelection stores the chosen
 * extension and fills in the configuration's name when that name is still empty.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ObjectifTaskConfigurationDialogSelectExecutedExtensionCommand :
        SelectFromDialogAndProcessCmd<ObjectifTaskConfigurationDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowser";

        protected override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            // With no extension set yet, no input model is yielded, so the browser opens without a
            // preloaded entity.
            if (contextViewModel.ExecutedExtension == null)
            {
                yield break;
            }
            
            var queryBrowserInfoModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.ExecutedExtension.EntityId };
            // The model is initialised as new after PreLoadedEntityId has been assigned.
            queryBrowserInfoModel.InitNew();
            yield return queryBrowserInfoModel;
        }

        protected override void SetupDialog(ObjectifTaskConfigurationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Packages get past the filter so the tree can be walked, but only ExtensionViewModel
            // elements are valid picks.
            dialogModel.AddValidViewModelType(typeof(ExtensionViewModel));

            // The browser tree is expanded down to the preloaded entity only when the dialog
            // carries one.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ObjectifTaskConfigurationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Confirming with nothing selected removes the executed extension.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.ExecutedExtension = null;
            }
            else
            {
                // The selected element is loaded again as an
                // ObjectifTaskConfigurationExtensionViewModel, which is then assigned to the
                // configuration.
                ObjectifTaskConfigurationExtensionViewModel selectedExtension =
                    ViewModelService.QueryViewModel<ObjectifTaskConfigurationExtensionViewModel>(dialogModel.SelectedElement);
                contextViewModel.ExecutedExtension = selectedExtension;

                // A name the user has already entered is kept. For example, a blank name with
                // extension "Report" selected becomes "Report".
                if (string.IsNullOrEmpty(contextViewModel.Name))
                {
                    contextViewModel.Name = selectedExtension.Name;
                }
            }
            // The return value carries nothing; the result is the change made to contextViewModel.
            return null;
        }
        
        protected override IEnumerable<Filter> GetFilters(ObjectifTaskConfigurationDialogModel contextViewModel)
        {
            // This filter is always yielded first; the stereotype filter is only added on top of
            // it.
            yield return CreateIsPackageOrExtensionTypeFilter();

            if (contextViewModel.ContextElementId != null)
            {
                // The context element's stereotype id is turned into a hierarchical id through the
                // workspace menu cache, because the extension predicate expects that form.
                var entityContext = ViewModelService.QueryViewModel<EntityContextWithNameViewModel>(contextViewModel.ContextElementId);
                string stereoTypeHierarchicalId =
                    ApplicationService.WorkspaceMenu.GetStereoTypeHierarchicalIdFormCache(entityContext.StereoTypeId.Id);
                yield return CreateExtensionStereoTypeFilter(stereoTypeHierarchicalId);
            }
        }

        private Filter CreateIsPackageOrExtensionTypeFilter()
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            var condition = new CombinedCondition();
            // Whether the operators bind left to right or AND first, this gives (package AND some
            // element in its hierarchy is an Extension) OR is an Extension.
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyIsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", CombinationOperatorToPreviousCondition = Operator.AND});
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", CombinationOperatorToPreviousCondition = Operator.OR });

            filter.Condition = condition;

            return filter;
        }

        private Filter CreateExtensionStereoTypeFilter(string stereoTypeHierarchicalId)
        {
            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension",
                CollectionName = "*"
            };

            var condition = new CombinedCondition();
            // Only extensions whose ExtensionSupportsStereoType predicate accepts the given
            // hierarchical id remain.
            condition.AddSubCondition(new PredicateCondition { PredicateType = "ExtensionSupportsStereoType", Param = stereoTypeHierarchicalId });

            filter.Condition = condition;

            return filter;
        }
    }
}
