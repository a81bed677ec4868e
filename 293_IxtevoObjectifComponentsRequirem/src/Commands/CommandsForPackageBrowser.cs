/*
 * Lets the user pick system requirements in a browser dialog and creates one requirement reference
 * for each requirement picked. QueryDialog builds a filter list, which is the element and package
 * filters from GetFilters plus two filters that exclude template organizations and template
 * projects. It passes that list to the browser service operation named by ModelServiceId and
 * OperationId, which returns the dialog model. It then limits valid selections to
 * SystemRequirementViewModel and expands the browser around the session's context entity. Execute
 * turns the selected requirements into insert requests and sends them in a single call. CanExecute
 * requires create access both on the context entity and on the RequirementReference type in the
 * workspace menu.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The attributes bind the command to IPackage entities, declare RequirementReference as the
    /// type it creates, and demand Create access.
    /// </summary>
    [CommandPosition(2500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    
    public class
        SystemPackageViewRequirementCommandsCreateRequirementReferenceCommand :
            GenericExecuteWithDialogCmd<Objectif.Components.CoreComponent.CoreViewModels.
                SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        public override SelectElementsOrActivitiesFromProjectsDialogModel QueryDialog(
            ViewModel contextViewModel)
        {
            // This list is still empty when it is passed to the browser operation as the last
            // argument.
            var contextViewModels = new List<ViewModel>();

            // The filters from GetFilters come first in the list, followed by the two template
            // exclusions.
            var contextFilters = new List<Filter>();
            contextFilters.AddRange(GetFilters());
            // Negate = true inverts IsTemplateOrganization, so template organizations are dropped
            // from ChildOrganizations rather than kept.
            contextFilters.Add(new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CollectionName = "ChildOrganizations",
                Condition = new PredicateCondition { PredicateType = "IsTemplateOrganization", Negate = true }
            });

            // Projects gets the same inversion: template projects are excluded from it.
            contextFilters.Add(new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new PredicateCondition { PredicateType = "IsTemplateProject", Negate = true }
            });

            // contextViewModel is passed twice to the operation. The direct cast requires the
            // operation to return this dialog model type, otherwise it throws
            // InvalidCastException.
            var dialogModel = (SelectElementsOrActivitiesFromProjectsDialogModel)
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    contextViewModel, contextViewModel, contextFilters, contextViewModels);

            // Only system requirements count as valid selections, which matches the OfType filter
            // in Execute.
            dialogModel.AddValidViewModelType(typeof(SystemRequirementViewModel));

            // The "as" cast yields null for any other session info type, and the null-conditional
            // then passes a null context entity id to the expansion.
            var objectifSessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel,
                objectifSessionInfo?.ContextEntityId);

            return dialogModel;
        }

        public override ViewModel Execute(ViewModel contextViewModel,
            Objectif.Components.CoreComponent.CoreViewModels.
                SelectElementsOrActivitiesFromProjectsDialogModel dialogModel, bool executeAsync)
        {
            // Each new reference is initialised with DevianceContextEntityId, so when it is null
            // nothing is created and null is returned.
            if (DevianceContextEntityId == null)
            {
                return null;
            }

            var viewModelInsertRequests = new List<RiaFramework.RiaViewModel.ViewModelInsertRequest>();

            // Selected elements of any other type are skipped. For example, picking two
            // requirements and one package yields two insert requests.
            foreach (var selectedElement in dialogModel.SelectedElements.OfType<SystemRequirementViewModel>())
            {
                var newReference =
                    new RequirementReferenceViewModel();
                // InitNew runs before the requirement id and name are set on the new reference.
                newReference.InitNew(DevianceContextEntityId);

                // The reference keeps the requirement's entity id and a copy of its name, taken at
                // the time of selection.
                newReference.RequirementId = selectedElement.EntityId;
                newReference.Name = selectedElement.Name;
                
                viewModelInsertRequests.Add(
                    new RiaFramework.RiaViewModel.ViewModelInsertRequest(newReference, typeof(RequirementReferenceViewModel)));
            }

            // With no requirements selected, the views are not updated and no insert is sent.
            // Otherwise the views are updated first and then all references are inserted in one
            // batch.
            if (viewModelInsertRequests.Count > 0)
            {
                ViewModelService.ViewService.UpdateAllViews();
                ViewModelService.InsertViewModelsAndQueryResult(viewModelInsertRequests);
            }

            // Execute returns null on both paths, whether or not anything was inserted.
            return null;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // base.CanExecute runs first even for a null context. The null check must come before
            // EntityId is read.
            return base.CanExecute(contextViewModel) &&
                   contextViewModel != null && contextViewModel.EntityId.HasCreateAccessKind() &&
                   Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.
                       HasAccessToCreateElementOfTypeOrSubStereoType(
                           "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference", null);
        }

        /// <summary>
        /// Returns two filters. The self filter applies to every collection ("*") of an IElement
        /// and keeps only organizations, projects, packages and requirements. The package filter
        /// keeps, in Packages, only those packages whose hierarchy contains an element with the
        /// stereotype "Requirement".
        /// </summary>
        private static IEnumerable<Filter> GetFilters()
        {
            var contextFilters = new List<Filter>();
            var selfFilter = new Filter();

            selfFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            selfFilter.CollectionName = "*";
            // The first sub-condition has no combination operator. Each later one is joined to its
            // predecessor with OR, which gives Organization OR Project OR IPackage OR Requirement.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
                { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization" });

            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            selfFilter.Condition = condition;

            var packageFilter = new Filter();
            packageFilter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            packageFilter.CollectionName = "Packages";
            packageFilter.Condition = new PredicateCondition
                { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement" };

            contextFilters.Add(selfFilter);
            contextFilters.Add(packageFilter);

            return contextFilters;
        }

        /// <summary>
        /// Together with OperationId, this selects the browser service operation that QueryDialog
        /// calls.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";


    }
}
