/*
 * Lets the user create use case references inside a package by picking use cases in a project
 * browser dialog. InitDialog asks the browser service for a selection dialog limited by GetFilters
 * and expands it below the session's context entity. After the user confirms, InsertDialogModel
 * turns each selected use case into a new reference view model under DevianceContextEntityId and
 * inserts them all in one call. CanExecute requires create access both on the context entity and
 * in the workspace menu for the reference type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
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
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandPosition(100)]
    [CommandCreatingTypes(typeof(UseCaseReference))]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class SystemPackageViewUseCaseCmdExtCreateUseCaseReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        /// <summary>
        /// Service and operation identifiers are resolved by name through
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        private string BrowserServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string QueryBrowserOperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";

        public override SelectElementsOrActivitiesFromProjectsDialogModel InitDialog(ViewModel contextViewModel)
        {
            List<ViewModel> parameterViewModels = new List<ViewModel>();
            List<Filter> filters = GetFilters();
            // The context view model is passed twice, and the filters and an empty parameter list
            // go along with it; the result is cast, so a different dialog type would throw
            // InvalidCastException.
            SelectElementsOrActivitiesFromProjectsDialogModel dialogModel =
                (SelectElementsOrActivitiesFromProjectsDialogModel) ViewModelService.ExecuteOperation(
                    BrowserServiceId
                    , QueryBrowserOperationId
                    , contextViewModel
                    , contextViewModel
                    , filters
                    , parameterViewModels
                    );

            // Use case view models are registered as a valid selection type, and InsertDialogModel
            // only reads selected elements of that type.
            dialogModel.AddValidViewModelType(typeof(UseCaseViewModel));

            // If the session info is not an ObjectifSessionInfo, the context entity id passed for
            // expansion is null.
            ObjectifSessionInfo sessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, sessionInfo?.ContextEntityId);

            return dialogModel;
        }

        /// <inheritdoc />
        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel,
            bool executeAsync)
        {
            // Without a context entity there is no parent for the new references, so nothing is
            // created.
            if (DevianceContextEntityId == null)
            {
                return;
            }

            Collection<ViewModelInsertRequest> insertTuples = new Collection<ViewModelInsertRequest>();

            // Selected elements of other types are skipped by OfType; for example, choosing two
            // use cases and one package produces two insert requests.
            foreach (UseCaseViewModel useCaseViewModel in dialogModel.SelectedElements.OfType<UseCaseViewModel>())
            {
                var newUseCaseReferenceViewModel = new UseCaseReferenceViewModel();
                // Each reference is initialized under the context entity, and it copies the chosen
                // use case's id and name.
                newUseCaseReferenceViewModel.InitNew(DevianceContextEntityId);
                newUseCaseReferenceViewModel.UseCaseId = useCaseViewModel.EntityId;
                newUseCaseReferenceViewModel.Name = useCaseViewModel.Name;
                insertTuples.Add(new ViewModelInsertRequest(newUseCaseReferenceViewModel, typeof(UseCaseReferenceViewModel), 0));
            }

            // Views are updated and the insert service is called only when at least one use case
            // was chosen.
            if (insertTuples.Count > 0)
            {
                ViewModelService.ViewService.UpdateAllViews();
                ViewModelService.InsertViewModelsAndQueryResult(insertTuples);
            }
        }

        /// <summary>
        /// Builds the browser filters: any element collection shows only organizations, projects,
        /// packages and use cases, joined by OR in that order.
        /// </summary>
        private List<Filter> GetFilters()
        {
            CombinedCondition typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition{PredicateType = PredicateCondition.PredicateKind.IsOfType, Param = Print.Type(typeof(Organization))});
            typeCondition.AddSubCondition(new PredicateCondition{PredicateType = PredicateCondition.PredicateKind.IsOfType, Param = Print.Type(typeof(Project)), CombinationOperatorToPreviousCondition = Operator.OR});
            typeCondition.AddSubCondition(new PredicateCondition{PredicateType = PredicateCondition.PredicateKind.IsOfType, Param = Print.Type(typeof(IPackage)), CombinationOperatorToPreviousCondition = Operator.OR});
            typeCondition.AddSubCondition(new PredicateCondition{PredicateType = PredicateCondition.PredicateKind.IsOfType, Param = Print.Type(typeof(IUseCase)), CombinationOperatorToPreviousCondition = Operator.OR});

            // Package collections keep only packages that have a UseCase stereotype somewhere in
            // their hierarchy.
            List<Filter> filters = new List<Filter>
            {

                new Filter {ContextType = Print.Type(typeof(IElement)), CollectionName = Filter.All, Condition = typeCondition},
                new Filter { ContextType = Print.Type(typeof(IPackage)), CollectionName = "Packages", Condition = new PredicateCondition
                {
                    PredicateType = PredicateCondition.PredicateKind.AnyElementInHierarchyHasStereotype, Param = "UseCase"
                }}
            };

            // Child organizations and projects are listed only when they are not templates, since
            // both predicates are negated.
            filters.Add(new Filter { ContextType = Print.Type(typeof(Organization)), CollectionName = "ChildOrganizations", Condition = new PredicateCondition
            {
                Negate = true, PredicateType = PredicateCondition.PredicateKind.IsTemplateOrganization
            } });
            filters.Add(new Filter { ContextType = Print.Type(typeof(Project)), CollectionName = "Projects", Condition = new PredicateCondition
            {
                Negate = true, PredicateType = PredicateCondition.PredicateKind.IsTemplateProject
            } });
            return filters;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The conditions are evaluated left to right, so the base check runs before the null
            // test, and the workspace menu check runs last.
            return base.CanExecute(contextViewModel)
                   && contextViewModel != null
                   && contextViewModel.EntityId.HasCreateAccessKind()
                   && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(Print.Id(typeof(UseCaseReference)));
        }

        /// <summary>
        /// Both overrides only delegate to the base class.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
    }
}
