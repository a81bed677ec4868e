/*
 * Adds correlation-from relationships to a stakeholder dialog through a select-elements browser,
 * and requires write access. It mirrors the child correlation-to command but works on
 * CorrelationFromStakeholderRships and the CorrelationFromStakeholder end. The filter hides
 * non-stakeholders, the stakeholders already linked and the dialog's own element. Each chosen
 * stakeholder becomes a new item, which is removed again if its lookup throws. The first selection
 * is then saved under SETTING_KEY.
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
    [CommandPosition(2900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderDialogAddCorrelationFromStakeholderRshipCommand : SelectFromDialogAndProcessCmd<StakeholderDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The selection of this command is saved under this key, separate from the child
        /// correlation-to key.
        /// </summary>
        public string SETTING_KEY
        {
            get { return "CorrelationFromStakeholderRships"; }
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
            // Keeps only elements whose hierarchy carries the "Stakeholder" stereotype.
            subTypeFilter.AddSubCondition(new PredicateCondition{PredicateType = PredicateType.AnyElementInHierarchyHasStereotype, Param = "Stakeholder"});

            // Takes the source stakeholder ids of existing relationships plus the dialog's own Id.
            // Sources X and Y with dialog Id D give the Param "X|Y|D".
            List<string> correlationFromStakeholders = contextViewModel.CorrelationFromStakeholderRships.Select(rship => rship.CorrelationFromStakeholder.Id).ToList();
            correlationFromStakeholders.Add(contextViewModel.Id);                   
            
            // This condition is negated and ANDed with the stereotype test, which hides every
            // listed id so no stakeholder is linked twice or to itself.
            subTypeFilter.AddSubCondition(new PredicateCondition
            {
                CombinationOperatorToPreviousCondition = Ixtevo.RiaFramework.RiaFilter.Operator.AND,
                PredicateType = PredicateType.ElementHasIdInPredicate,
                Param = string.Join("|", correlationFromStakeholders),
                Negate = true
            });
            // One filter over IElement in all collections carries the combined condition.
            var subTypeFilters = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = subTypeFilter
            };
            yield return subTypeFilters;
        }

        protected override void SetupDialog(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // StakeholderViewModel becomes a valid selection type after the base setup.
            dialogModel.AddValidViewModelType(typeof (StakeholderViewModel));
        }

        public override IEnumerable<ViewModel> ProcessSelection(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // No dialog or no selection means no change and a null result.
            if (dialogModel == null || dialogModel.SelectedElements == null || !dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Non-stakeholder selections are skipped by OfType. The lazy query runs once in the
            // loop and again in FirstOrDefault.
            var selectedViewmodels = dialogModel.SelectedElements.OfType<StakeholderViewModel>();

            foreach (var selectViewmodel in selectedViewmodels)
            {
                // The new relationship item exists before its source is set.
                StakeholderCorrelationFromRshipViewModel newItem = contextViewModel.CreateItemInCorrelationFromStakeholderRships(true);
                try
                {
                    // The source is the dialog-specific stakeholder view model queried by
                    // EntityId.
                    var vm = ViewModelService.QueryViewModel<StakeholderDialogStakeholderViewModel>(selectViewmodel.EntityId);
                    newItem.CorrelationFromStakeholder = vm;
                }
                catch (Exception)
                {
                    // On failure only this iteration's item is removed before rethrowing. Earlier
                    // items remain.
                    contextViewModel.RemoveItemFromCorrelationFromStakeholderRships(newItem);
                    throw;
                }
            }

            // Saves just the first stakeholder selected, or nothing when no stakeholder was
            // chosen.
            SaveSettings(selectedViewmodels.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Saving requires both a selection and its parent view model.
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
