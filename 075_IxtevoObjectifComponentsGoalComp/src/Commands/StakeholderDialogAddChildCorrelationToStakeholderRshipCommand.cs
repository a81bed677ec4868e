/*
 * Adds child correlation-to relationships to a stakeholder dialog by letting the user pick other
 * stakeholders in a select-elements browser, and requires write access. GetFilters limits the
 * browser to stakeholder-stereotyped elements that are neither already targeted nor the dialog's
 * own element. SetupDialog accepts StakeholderViewModel selections. ProcessSelection turns each
 * chosen stakeholder into a new relationship item and undoes the current item if its lookup fails.
 * It then saves the first selection under SETTING_KEY.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderDialogAddChildCorrelationToStakeholderRshipCommand : SelectFromDialogAndProcessCmd<StakeholderDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// Key under which the first selected element is saved by SelectElementSettingsService.
        /// </summary>
        public string SETTING_KEY
        {
            get { return "ChildCorrelationToStakeholderRships"; }
        }

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        protected override IEnumerable<Filter> GetFilters(StakeholderDialogModel contextViewModel)
        {
            CombinedCondition subTypeFilter = new CombinedCondition();
            // The first condition keeps elements where any element in the hierarchy carries the
            // "Stakeholder" stereotype.
            subTypeFilter.AddSubCondition(new PredicateCondition{PredicateType = PredicateType.AnyElementInHierarchyHasStereotype, Param = "Stakeholder"});

            // Collects the ids of stakeholders already targeted and adds the dialog's own Id. For
            // example, with existing targets A and B and dialog Id D, Param becomes "A|B|D".
            List<string> correlationToStakeholders = contextViewModel.ChildCorrelationToStakeholderRships.Select(rship => rship.CorrelationToStakeholder.Id).ToList();
            correlationToStakeholders.Add(contextViewModel.Id);                   
            
            // This condition is ANDed with the stereotype test and negated, so every id in the
            // joined list is excluded from the browser.
            subTypeFilter.AddSubCondition(new PredicateCondition
            {
                CombinationOperatorToPreviousCondition = Ixtevo.RiaFramework.RiaFilter.Operator.AND,
                PredicateType = PredicateType.ElementHasIdInPredicate,
                Param = string.Join("|", correlationToStakeholders),
                Negate = true
            });
            // The filter applies to IElement in every collection ("*").
            var subTypeFilters = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = subTypeFilter
            };
            // Exactly one filter is yielded.
            yield return subTypeFilters;
        }

        protected override void SetupDialog(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // The base setup runs first, then StakeholderViewModel is added as a selectable type.
            dialogModel.AddValidViewModelType(typeof (StakeholderViewModel));
        }

        public override IEnumerable<ViewModel> ProcessSelection(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // A missing dialog, a null selection or an empty selection returns null without
            // touching the relationships.
            if (dialogModel == null || dialogModel.SelectedElements == null || !dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // OfType drops selections of other types. The query is lazy and is enumerated again by
            // FirstOrDefault below.
            var selectedViewmodels = dialogModel.SelectedElements.OfType<StakeholderViewModel>();

            foreach (var selectViewmodel in selectedViewmodels)
            {
                // The item is created before the stakeholder lookup, so a failed lookup leaves an
                // item that must be removed.
                StakeholderCorrelationToRshipViewModel newItem = contextViewModel.CreateItemInChildCorrelationToStakeholderRships(true);
                try
                {
                    // Looks up the dialog-specific stakeholder view model by the selected
                    // element's EntityId and assigns it as the target.
                    var vm = ViewModelService.QueryViewModel<StakeholderDialogStakeholderViewModel>(selectViewmodel.EntityId);
                    newItem.CorrelationToStakeholder = vm;
                }
                catch (Exception)
                {
                    // Only the item of the failing iteration is removed, and items added in
                    // earlier iterations stay. The exception is then rethrown.
                    contextViewModel.RemoveItemFromChildCorrelationToStakeholderRships(newItem);
                    throw;
                }
            }

            // Only the first selected stakeholder is saved. If none matched StakeholderViewModel,
            // FirstOrDefault yields null and nothing is saved.
            SaveSettings(selectedViewmodels.FirstOrDefault());
            // The method returns null on every path, including after items were added.
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // A selection without a parent view model is not saved.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
