/*
 * Lets the user pick an existing use case diagram in a browser dialog and adds a reference to it
 * under the current context entity. InitDialog asks the browser service's query operation for a
 * SelectElementDialogModel, using the two filters from GetFilters, and marks only
 * UseCaseDiagramViewModel as a valid choice. InsertDialogModel then reads the selection and
 * inserts a new UseCaseDiagramReferenceViewModel that links the context entity to the chosen
 * diagram.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(600)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(UseCaseDiagramReference))]
    public class SystemPackageViewUseCaseCmdExtCreateUseCaseDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
    {
        #region Other stuff

        protected string BrowserServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected string QueryBrowserOperationId => "QueryBrowser";

        #endregion Other stuff

        public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
        {
            // Empty list: no view models are excluded from the browser.
            List<ViewModel> ignoreViewModels = new List<ViewModel>();
            var filters = GetFilters().ToList();
            // The context view model is passed twice, and the result is cast, so the browser
            // operation must return a SelectElementDialogModel.
            SelectElementDialogModel dialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(this.BrowserServiceId, this.QueryBrowserOperationId, contextViewModel, contextViewModel, filters, ignoreViewModels);

            // Packages still show so the user can navigate into them, but only diagrams can be
            // chosen.
            dialogModel.AddValidViewModelType(typeof(UseCaseDiagramViewModel));

            dialogModel.IsResetDisabled = true;

            return dialogModel;
        }

        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
        {
            // Without a context entity id the new reference would have no owner, so nothing is
            // inserted.
            if (this.DevianceContextEntityId == null)
            {
                return;
            }

            // The cast yields null when the user picked a package or nothing at all, and the next
            // check then stops without inserting.
            var selectedElement = dialogModel.SelectedElement as UseCaseDiagramViewModel;

            if (selectedElement == null)
            {
                return;
            }

            var newUseCaseDiagramReference = new UseCaseDiagramReferenceViewModel();
            // InitNew ties the reference to the context entity; the diagram id is set afterwards
            // so it points at the selection.
            newUseCaseDiagramReference.InitNew(this.DevianceContextEntityId);
            newUseCaseDiagramReference.UseCaseDiagramId = selectedElement.EntityId;

            ViewModelService.InsertViewModelAndQueryResult<UseCaseDiagramReferenceViewModel>(newUseCaseDiagramReference);
        }

        private static IEnumerable<Filter> GetFilters()
        {
            var filters = new List<Filter>();

            // The "*" collection applies this filter to every collection of IElement, so only
            // packages and use case diagrams show in the browser.
            var restrictFilter = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*"
            };

            var criteria = new CombinedCondition();
            criteria.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(IPackage).FullName
            });

            // OR joins this condition to the package test, so an element passes if it matches
            // either type.
            criteria.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(UseCaseDiagram).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            restrictFilter.Condition = criteria;

            // Prunes the Packages collection to packages whose hierarchy holds the stereotype;
            // this one passes the short type name where the filter above passes full names.
            Filter filter = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = typeof(UseCaseDiagram).Name
                }
            };

            filters.Add(restrictFilter);
            filters.Add(filter);

            return filters;
        }
    }
}
