/*
 * Lets the user pick use cases that an activity diagram refines. GetInputViewModel prepares a
 * browser query that starts at the diagram's owner, and GetFilters limits the browser to packages
 * and to use cases that are not yet linked. SetupDialog expands the preloaded entry and accepts
 * only use case view models, and ProcessSelection turns each chosen use case into a new refinement
 * relationship on the diagram. The first chosen use case is saved under SETTING_KEY, which the
 * next query reads to decide what to preload.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
	[CommandPosition(100)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class ActivityDiagramDialogAddRefiningUseCasesCommand : SelectFromDialogAndProcessCmd<ActivityDiagramDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// One key is shared by saving the last selection and by preloading it in the browser
        /// query, so the two must match.
        /// </summary>
        public const string SETTING_KEY = "ActivityDiagramDialogAddRefiningUseCasesSetting";
        
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElements";

        protected override ViewModel GetInputViewModel(ActivityDiagramDialogModel contextViewModel)
        {
            var result = new QueryBrowserInfoModel();
            result.InitNew();
            // The browser starts at the diagram owner's entity and also loads its children; the
            // setting key lets a previously saved entry be preloaded instead.
            result.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            result.EntityToPreloadSettingKey = SETTING_KEY;
            result.LoadPreloadedEntityChildren = true;
            return result;
        }

        protected override IEnumerable<Filter> GetFilters(ActivityDiagramDialogModel contextViewModel)
        {
            // Collects the ids of use cases the diagram already refines. For ids a and b, the
            // filter parameter is "a|b" and the package expression is "UseCase?a|b".
            var UseCaseIds = contextViewModel.ChildActDiagramRefinesUseCaseRshps.Select(view => view.TargetUseCaseId.Id).ToList();
            var UseCaseFilterIds = string.Join("|", UseCaseIds);
            var UseCaseFilterIdsExpression = $"UseCase?{UseCaseFilterIds}";
            // Two filters are returned. The second applies to a package's Packages collection: it
            // keeps packages that have a UseCase stereotype somewhere in their hierarchy, and
            // drops those whose children already contain every linked id, so packages with nothing
            // left to pick are hidden.
            return new List<Filter>
            {
                new Filter
                {
                    // The first filter applies to elements in any collection. It keeps packages or
                    // use cases, and a negated ElementHasIdIn, joined with AND, leaves out use
                    // cases that are already linked.
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new CombinedCondition()
                        .AddSubCondition( new PredicateCondition()
                        {
                            PredicateType = "IsOfType",
                            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                        } )
                        .AddSubCondition( new PredicateCondition()
                        {
                            PredicateType = "IsOfType",
                            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
                            CombinationOperatorToPreviousCondition = Operator.OR
                        } )
                        .AddSubCondition( new PredicateCondition()
                        {
                            PredicateType = "ElementHasIdIn",
                            Param = UseCaseFilterIds,
                            CombinationOperatorToPreviousCondition = Operator.AND,
                            Negate = true
                        } )
                },
                new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    CollectionName = "Packages",
                    Condition = new CombinedCondition()
                        .AddSubCondition( new PredicateCondition()
                        {
                            PredicateType = "AnyElementInHierarchyHasStereotype",
                            Param = "UseCase"
                        } )
                        .AddSubCondition( new PredicateCondition()
                        {
                            PredicateType = "ElementChildrenContainsAllIdsIn",
                            Param = UseCaseFilterIdsExpression,
                            CombinationOperatorToPreviousCondition = Operator.AND,
                            Negate = true
                        } )
                }

            };
        }

        protected override void SetupDialog(ActivityDiagramDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expands the browser at the preloaded entity only when one was set.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Only UseCaseViewModel instances count as valid selections in the dialog.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(ActivityDiagramDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // An empty selection adds nothing; the method returns null both here and after
            // processing.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // The selection is narrowed by full type name, so any other element types picked in
            // the dialog are ignored.
            var childs = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseViewModel");

            foreach (var inputViewModel in childs)
            {
                // Each selected use case gets its own new relationship item, with the diagram as
                // client and the use case as target.
                var newClassArchure = contextViewModel.CreateItemInChildActDiagramRefinesUseCaseRshps(true);
                newClassArchure.ClientElementId = contextViewModel.EntityId;
                newClassArchure.TargetUseCaseId = inputViewModel.EntityId;
                // Name and StereoTypeHierarchy are read through reflection, because the selected
                // items are typed only as ViewModel.
                newClassArchure.SetTargetUseCaseName((string)inputViewModel.GetType().GetProperty("Name").GetValue(inputViewModel, null));
                newClassArchure.TargetUseCaseStereoTypeHierarchy =
                    (string)inputViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(inputViewModel, null);
            }

            // Only the first chosen use case is remembered; when no use case was chosen, null is
            // passed and nothing is saved.
            SaveSettings(childs.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Elements without a parent view model are not saved as a setting.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
