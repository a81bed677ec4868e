/*
 * Lets a spec hierarchy dialog choose a requirement in a browser dialog and stores that choice on
 * the dialog. SetupDialog limits what can be picked to requirement view models and disables reset.
 * GetFilters decides which elements the browser lists, and ProcessSelection writes the chosen
 * requirement's name and id back into the context model. The command is enabled only while the
 * dialog is editable.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Select requirement from dialog
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(800)]
    public class SpecHierarchyDialogSelectRequirementCommand : SelectFromDialogAndProcessCmd<SpecHierarchyDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Gets the model service id
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Gets opertion id
        /// </summary>
        protected override string OperationId => "QueryBrowser";

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(SpecHierarchyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // An empty selection clears the requirement, leaving an empty name and a null id.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.RequirementName = string.Empty;
                contextViewModel.RequirementId = null;
            }
            else
            {
                // A selection that is not a SystemRequirementViewModel leaves the current name and
                // id unchanged. An empty selection, by contrast, clears them.
                var requirement = dialogModel.SelectedElement as SystemRequirementViewModel;
                if (requirement != null)
                {
                    contextViewModel.RequirementName = requirement.Name;
                    contextViewModel.RequirementId = requirement.EntityId;
                }
            }

            // No view models are returned; the selection only changes fields on the context model.
            return null;
        }

        /// <inheritdoc />
        protected override void SetupDialog(SpecHierarchyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only requirement view models can be picked, even though the filters below also list
            // packages.
            dialogModel.AddValidViewModelType(typeof(SystemRequirementViewModel));
            dialogModel.IsResetDisabled = true;
        }

        /// <inheritdoc />
        public override void Execute(SpecHierarchyDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(SpecHierarchyDialogModel contextViewModel)
        {
            // Applies to each package's Packages collection and keeps only those that pass the
            // AnyElementInHierarchyHasStereotype predicate with the parameter Requirement.
            var filterPackage = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                { 
                    PredicateType = "AnyElementInHierarchyHasStereotype", 
                    Param = "Requirement" 
                }
            };

            // The two type checks are joined with OR, so an element in any collection passes if it
            // is either a package or a requirement. A package passes the first check, a
            // requirement passes the second, and anything else fails both.
            var requirementCondition = new CombinedCondition();
            requirementCondition.AddSubCondition(
                new PredicateCondition
                { 
                    PredicateType = "IsOfType", 
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" 
                });
            requirementCondition.AddSubCondition(
                new PredicateCondition
                { 
                    PredicateType = "IsOfType", 
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", 
                    CombinationOperatorToPreviousCondition = Operator.OR 
                });

            var filterRequirement = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = requirementCondition
            };

            // Both filters are returned together, with the requirement filter listed first.
            return new[] { filterRequirement, filterPackage };
        }

        /// <inheritdoc/>
        public override bool CanExecute(SpecHierarchyDialogModel contextViewModel)
        {
            // Besides the base checks, a dialog that is not editable disables the command, so a
            // stored requirement cannot be replaced through it.
            return base.CanExecute(contextViewModel) && contextViewModel.IsEditable;
        }
    }
}
