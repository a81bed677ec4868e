/*
 * Lets a query instance dialog pick the existing element under which new entities will be created.
 * It does this by opening an element browser and writing the choice back to the dialog model.
 * Execute first asks the query instance service which stereotypes, types and sub-stereotypes are
 * valid targets for the current property selection, and stores them in fields. SetupDialog and
 * GetFilters read those fields, so the fields are only filled once Execute has run.
 * ProcessSelection copies the chosen element's id and name, or clears both when nothing was
 * chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(3600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryInstanceDialogSelectToCreateEntityTargetCommand : SelectFromDialogAndProcessCmd<QueryInstanceDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// These fields are filled by Execute and kept on the command instance between calls.
        /// SetupDialog and GetFilters read them, so they stay null until Execute has run.
        /// </summary>
        private IEnumerable<string> _entityTargetStereoTypes;
        private IEnumerable<string> _entityTargetTypes;
        private IEnumerable<string> _entityTargetSubStereoTpes;

        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowser";
            }
        }

        public override IEnumerable<RiaFramework.RiaViewModel.ViewModel> ProcessSelection(QueryInstanceDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Without a selection, both id and name are cleared, so any earlier choice is removed
            // rather than kept.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.ToCreateEntityTargetId = null;
                contextViewModel.ToCreateEntityTargetName = null;
            }
            else
            {
                var selectedViewModel = dialogModel.SelectedElement;
                contextViewModel.ToCreateEntityTargetId = selectedViewModel.EntityId;
                contextViewModel.ToCreateEntityTargetName = selectedViewModel.TryGetName();
            }
            // No view models are returned; the outcome is stored only on contextViewModel.
            return null;
        }

        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            // The service receives both the dialog's QueryTypePropertySelectionView and the dialog
            // model itself to work out the valid target types.
            var toCreateEntityTargetStereoTypesViewModel = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryInstanceService", "QueryToCreateEntityTargetTypes",
                contextViewModel.QueryTypePropertySelectionView, contextViewModel) as ToCreateEntityTargetTypesViewModel;

            if (toCreateEntityTargetStereoTypesViewModel == null)
            {
                throw new System.Exception("not supported");
            }

            // If either the stereotype list or the type list is empty, there is nothing valid to
            // browse, so the command stops before the browser opens. The sub-stereotype list is
            // not checked and may be empty.
            if (!toCreateEntityTargetStereoTypesViewModel.EntityTargetStereoTypes.Any() ||
                !toCreateEntityTargetStereoTypesViewModel.EntityTargetTypes.Any())
            {
                throw new System.Exception("QueryInstanceDialog_InlineEditing_Exception_StereoTypeHasNoOwner"); 
            }
            _entityTargetStereoTypes = toCreateEntityTargetStereoTypesViewModel.EntityTargetStereoTypes;
            _entityTargetTypes = toCreateEntityTargetStereoTypesViewModel.EntityTargetTypes;
            _entityTargetSubStereoTpes = toCreateEntityTargetStereoTypesViewModel.EntityTargetSubStereoTypes;

            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(QueryInstanceDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // When a target was chosen earlier, the browser is expanded to that element so the
            // current choice is visible.
            if (contextViewModel.ToCreateEntityTargetId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ToCreateEntityTargetId);
            }

            // Stereotypes and sub-stereotypes are both accepted. For example, stereotypes {A} with
            // sub-stereotypes {B, C} register A, B and C as valid.
            foreach (var stereoType in _entityTargetStereoTypes.Concat(_entityTargetSubStereoTpes))
            {
                dialogModel.AddValidStereoTypeName(stereoType);
            }

        }

        protected override IEnumerable<Filter> GetFilters(QueryInstanceDialogModel contextViewModel)
        {
            // The result holds two filters. One matches packages whose hierarchy contains a valid
            // stereotype. The other matches elements that are packages or of a target type.
            var result = new List<Filter>();
            //select Package or Workspace (all what can have members)
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
            };
            var packagePrediate = new CombinedCondition();

            // The first non-empty stereotype gets no combination operator, and later ones are
            // joined with OR. For example, {"", "S1", "S2"} skips the empty entry, starts with S1
            // and ORs S2, giving S1 OR S2.
            bool first = true;
            foreach (var stereoType in _entityTargetStereoTypes)
            {
                if (string.IsNullOrEmpty(stereoType))
                    continue;

                if (first)
                {
                    first = false;
                    packagePrediate.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = stereoType });
                }
                else
                {
                    packagePrediate.AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = stereoType, CombinationOperatorToPreviousCondition = Operator.OR });
                }
            }

            packageFilter.Condition = packagePrediate;
            result.Add(packageFilter);

            var entityTargetFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            var entityConditionCombined = new CombinedCondition();
            // The IPackage type test comes first, so packages always pass alongside the targets.
            // Each non-empty target type is ORed on; for example, {T1, "", T2} gives IPackage OR
            // T1 OR T2.
            entityConditionCombined.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });

            foreach (var entityTargetType in _entityTargetTypes)
            {
                if (string.IsNullOrEmpty(entityTargetType))
                    continue;

                entityConditionCombined.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = entityTargetType, CombinationOperatorToPreviousCondition = Operator.OR });
            }

            entityTargetFilter.Condition = entityConditionCombined;
            result.Add(entityTargetFilter);

            return result;
        }
    }
}
