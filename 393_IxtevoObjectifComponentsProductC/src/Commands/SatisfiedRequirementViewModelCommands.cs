/*
 * Commands for the compare-file dialog's list of satisfied requirements: closing the dialog,
 * adding requirements picked in a select-elements browser, removing the selected requirement, and
 * adding one from the recently satisfied list. The add command gives the browser a preload setting
 * key and three filters. These keep packages and patterns that hold requirement-stereotyped
 * elements navigable, and they hide requirements already in the list. After a selection, the
 * command copies name, stereotype and state data onto new rows through reflection, then stores the
 * first pick under the same key. Remove and add-recent both guard against a missing selection, and
 * add-recent also guards against duplicates.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// A command to save all files to import which are loaded in the compare dialog.
    /// </summary>
    [CommandPosition(0)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class CompareFileDialogSaveCommand : ViewModelCommand<CompareFileDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(CompareFileDialogModel contextViewModel, object contextView)
        {
			// Nothing is written here; the command only closes the view, passing true.
			ViewService.CloseView(contextView, true);
        }
    }

    /// <summary>
    /// Command to add a satisfied requirement to a <see cref="CompareFileDialogModel"/>.
    /// </summary>
    [CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class CompareFileDialogAddSatisfiedRequirementCommand :
        SelectFromDialogAndProcessCmd<CompareFileDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// One key is shared by GetInputViewModel, which preloads from it, and SaveSettings, which
        /// stores under it. This lets an entity saved after one selection be preloaded the next
        /// time the browser opens.
        /// </summary>
        private const string SETTING_KEY = "CompareFileDialogAddSatisfiedRequirementSetting";

        /// <inheritdoc />
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId =>
            "QueryBrowserForSelectElements";


        /// <inheritdoc />
        protected override ViewModel GetInputViewModel(CompareFileDialogModel contextViewModel)
        {
            // The model is initialised with InitNew(null) before the preload settings are set on
            // it.
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew(null);
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            // This asks the browser to load the children of the preloaded entity as well, not just
            // the entity itself.
            inputViewModel.LoadPreloadedEntityChildren = true;
            return inputViewModel;
        }

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(CompareFileDialogModel contextViewModel)
        {
	        // The IDs are joined with "|" for the ElementHasIdIn predicate below, so existing
	        // requirements with IDs A and B give "A|B".
	        var requirementIdsInSatisfiedList = contextViewModel.SatisfiedRequirements.Select(view => view.RequirementId.Id).ToList();
	        var idString = string.Join("|", requirementIdsInSatisfiedList);

	        // A package passes only when some element in its hierarchy carries the Requirement
	        // stereotype, so branches without requirements are not offered.
	        var packageFilter = new Filter
	        {
		        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
		        CollectionName = "*",
		        Condition = new PredicateCondition
		        {
			        PredicateType = "AnyElementInHierarchyHasStereotype",
			        Param = "Requirement"
		        }
	        };

	        // Patterns get a matching stereotype filter of their own, built by
	        // GetPatternRequirementFilter.
	        var patternRequirementFilter = GetPatternRequirementFilter();

			// Filter out all Packages except those containing an element with the Requirement Stereotype & all Elements except Packages, Patterns within the hierarchy of the Owner and Requirements whose Id is not in the current list of satisfied requirements
			var elementsFilter = new Filter
	        {
		        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
		        CollectionName = "*"
	        };

	        // Each sub-condition is joined to the one before it by its
	        // CombinationOperatorToPreviousCondition. In the order added, the chain reads: is
	        // Package OR is Pattern AND in owner's pattern hierarchy OR is Requirement AND NOT id
	        // in list.
	        var combinedCondition = new CombinedCondition();
	        combinedCondition.AddSubCondition(new PredicateCondition
	        {
		        PredicateType = "IsOfType",
		        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
	        });
	        combinedCondition.AddSubCondition(new PredicateCondition
	        {
		        PredicateType = "IsOfType",
		        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
		        CombinationOperatorToPreviousCondition = Operator.OR
	        });
	        // The owner entity's ID limits patterns to those in its own hierarchy.
	        combinedCondition.AddSubCondition(new PredicateCondition
	        {
		        PredicateType = "IsElementInPatternHierarchy",
		        Param = contextViewModel.OwnerEntityId.Id,
		        CombinationOperatorToPreviousCondition = Operator.AND,
		        Negate = false
	        });
	        combinedCondition.AddSubCondition(new PredicateCondition
	        {
		        PredicateType = "IsOfType",
		        Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
		        CombinationOperatorToPreviousCondition = Operator.OR
	        });
	        // Because Negate is true, a requirement whose ID appears in idString is excluded. With
	        // "A|B", requirements A and B are not offered again.
	        combinedCondition.AddSubCondition(new PredicateCondition
	        {
		        PredicateType = "ElementHasIdIn",
		        Param = idString,
		        CombinationOperatorToPreviousCondition = Operator.AND,
		        Negate = true
	        });
	        elementsFilter.Condition = combinedCondition;

	        // All three filters are returned together: the element filter first, then the package
	        // and pattern filters.
	        return new[] { elementsFilter, packageFilter, patternRequirementFilter };
        }

        /// <summary>
        /// Patterns pass only when their hierarchy holds a requirement-stereotyped element. The
        /// filter carries an OR operator and an explicit Negate = false on its single condition.
        /// </summary>
        private Filter GetPatternRequirementFilter()
        {
	        var patternRequirementFilter = new Filter
	        {
		        ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
		        CollectionName = "*",
		        Condition = new PredicateCondition
		        {
			        PredicateType = "AnyElementInHierarchyHasStereotype",
			        Param = "Requirement",
			        CombinationOperatorToPreviousCondition = Operator.OR,
			        Negate = false
		        }
	        };
	        return patternRequirementFilter;
        }

        /// <inheritdoc />
        protected override void SetupDialog(CompareFileDialogModel contextViewModel,
            SelectElementsDialogModel dialogModel)
        {
            // When a stored setting led to a preloaded entity, the browser is expanded down to it,
            // together with its children.
            if (dialogModel.PreloadedEntityId is not null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

			// Only system-requirement view models are accepted as valid selections in the dialog.
			dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(CompareFileDialogModel contextViewModel,
            SelectElementsDialogModel dialogModel)
        {
            // An empty selection changes nothing; the method returns null on both paths.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Selections are matched by the exact full type name, so any other selected type is
            // silently skipped.
            var addedSatisfiedRequirements = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");

            foreach (var selected in addedSatisfiedRequirements)
            {
	            // Each matching selection becomes a new row in the dialog's satisfied-requirements
	            // list, linked through the selection's EntityId.
	            var satisfiedRequirement = contextViewModel.CreateItemInSatisfiedRequirements(true);
                satisfiedRequirement.RequirementId = selected.EntityId;

                // The properties are read by name from the runtime type, since the code checks
                // only the type's full name.
                var type = selected.GetType();
                satisfiedRequirement.Name = (string)type.GetProperty("Name").GetValue(selected, null);
                satisfiedRequirement.StereoTypeId =
                    (EntityId)type.GetProperty("StereoTypeId").GetValue(selected, null);
                satisfiedRequirement.StereoTypeName =
                    (string)type.GetProperty("StereoTypeName").GetValue(selected, null);
                satisfiedRequirement.StereoTypeHierarchy =
                    (string)type.GetProperty("StereoTypeHierarchy").GetValue(selected, null);

                // The "as" cast yields null when the property value is not a
                // CurrentElementStateViewModel. GetStateViewModel then returns null, and the row
                // keeps no state.
                var stateViewModel = GetStateViewModel(type.GetProperty("CurrentElementStateView").GetValue(selected, null) as CurrentElementStateViewModel);
				if (stateViewModel is not null)
                {
                    satisfiedRequirement.CurrentStateId = stateViewModel.EntityId;
                    satisfiedRequirement.CurrentStateName = stateViewModel.Name;
                    satisfiedRequirement.CurrentStateIcon = stateViewModel.Icon;
                }
            }

			// Only the first added requirement is saved. If no system requirement was selected,
			// FirstOrDefault gives null and SaveSettings does nothing.
			SaveSettings(addedSatisfiedRequirements.FirstOrDefault());

			return null;
        }

		private static StateViewModel GetStateViewModel(CurrentElementStateViewModel elementState)
		{
			// Without a current state ID there is nothing to look up, so null is returned.
			if (elementState is null || elementState.CurrentStateId is null)
			{
				return null;
			}

			// The search covers the states of every state machine available for the active
			// context. EqualsIgnoreVersion lets IDs that differ only in version match, and the
			// first match wins.
			var state = WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
				.Cast<AvailableStateMachineViewModel>().SelectMany(cur => cur.States).FirstOrDefault(state => elementState.CurrentStateId.EqualsIgnoreVersion(state.EntityId));
			return state;
		}

		private void SaveSettings(ViewModel selectedViewModel)
		{
			// The setting is saved only for a selection that has a parent view model.
			if (selectedViewModel is not null && selectedViewModel.ParentViewModel is not null)
			{
				SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
			}
		}
	}

    /// <summary>
    /// Command to remove a satisfied requirement to a <see cref="CompareFileDialogModel"/>.
    /// </summary>
    [CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class CompareFileDialogRemoveSatisfiedRequirementCommand :
	    ViewModelCommand<CompareFileDialogModel>
	{
	    /// <inheritdoc />
	    public override void Execute(CompareFileDialogModel contextViewModel, object contextView)
	    {
		    // The null check repeats CanExecute's guard, so a direct call without a selection does
		    // nothing.
		    if (contextViewModel.SelectedSatisfiedRequirement is not null)
		    {
			    contextViewModel.RemoveItemFromSatisfiedRequirements(contextViewModel
				    .SelectedSatisfiedRequirement);
		    }
	    }

	    /// <inheritdoc />
	    public override bool CanExecute(CompareFileDialogModel contextViewModel)
	    {
		    return base.CanExecute(contextViewModel) && contextViewModel is not null &&
		           contextViewModel.SelectedSatisfiedRequirement is not null;
	    }
    }

    /// <summary>
    /// Command to add a satisfied requirement to a <see cref="CompareFileDialogModel"/> from the recently satisfied ones.
    /// </summary>
    [CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class CompareFileDialogAddRecentlySatisfiedRequirementCommand :
        ViewModelCommand<CompareFileDialogModel>
    {
        /// <inheritdoc />
        public override void Execute(CompareFileDialogModel contextViewModel, object contextView)
        {
            // Execute repeats CanExecute's conditions, so a direct call can neither add a null
            // entry nor add the same requirement twice.
            if (contextViewModel.SelectedRecentlySatisfiedRequirement is null ||
                contextViewModel.SatisfiedRequirements.Contains(contextViewModel.SelectedRecentlySatisfiedRequirement))
            {
                return;
            }

            contextViewModel.AddSatisfiedRequirement(contextViewModel.SelectedRecentlySatisfiedRequirement);
        }

        /// <inheritdoc />
        public override bool CanExecute(CompareFileDialogModel contextViewModel)
        {
            // The command stays disabled while the selected recent requirement is already in the
            // satisfied list.
            return base.CanExecute(contextViewModel) && contextViewModel is not null &&
                   contextViewModel.SelectedRecentlySatisfiedRequirement is not null &&
                   !contextViewModel.SatisfiedRequirements.Contains(contextViewModel
                       .SelectedRecentlySatisfiedRequirement);
        }
    }
}
