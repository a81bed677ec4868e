/*
 * Lets the user pick an existing package diagram in a browser selection dialog, then inserts a
 * reference to that diagram into the context package. InitDialog builds two filters, runs the
 * browser query operation with them and the context entity id, and accepts only
 * PackageDiagramViewModel as a valid selection. InsertDialogModel later receives the finished
 * dialog, removes it from the view model factory and, only when a package diagram was selected,
 * creates the reference view model and inserts it.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Create a package diagram reference in a package
    /// </summary>
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(PackageDiagramReference))]
    [CommandPosition(600)]
    public class PackageCommandsCreatePackageDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
    {
        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is removed from the factory before the selection is checked, so
            // this happens whether or not a usable diagram was chosen.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);

            // The 'as' cast yields null for no selection or for any other view model type, and
            // then nothing is inserted.
            var diagramViewModel = dialogModel.SelectedElement as PackageDiagramViewModel;
            if (diagramViewModel != null)
            {
                var diagramReference = new PackageDiagramReferenceViewModel();
                // The new reference is initialised with the context entity id, and then
                // PackageDiagramId is set to the EntityId of the selected diagram.
                diagramReference.InitNew(DevianceContextEntityId);
                diagramReference.PackageDiagramId = diagramViewModel.EntityId;
                ViewModelService.InsertViewModelAndQueryResult<PackageDiagramReferenceViewModel>(diagramReference, 0);
            }
        }

        public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
        {
            var stereotypeFilter = GetStereotypeFilter();
            var typeFilter = GetTypeFilter();

            List<Filter> filters = new List<Filter> { stereotypeFilter, typeFilter };
            // An empty list is passed, so the query names no view models for refresh.
            List<ViewModel> viewModelsToRefresh = new List<ViewModel>();
            // The explicit cast throws InvalidCastException if the operation returns a non-null
            // result of another type.
            var result =
                    (SelectElementDialogModel)
                    ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserOperationId, contextViewModel,
                                                      DevianceContextEntityId,
                                                      contextViewModel, filters.AsEnumerable(), viewModelsToRefresh);
            // The type filter admits packages as well, but only package diagrams are registered
            // here as a valid selection.
            result.AddValidViewModelType(typeof(PackageDiagramViewModel));
            result.IsResetDisabled = true;
            return result;
        }

        /// <summary>
        /// Gets the type filter. filter packages only
        /// </summary>
        private static Filter GetTypeFilter()
        {
            var typeFilter = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*"
            };
            // The two IsOfType predicates are joined with OR, so an element passes when it is an
            // IPackage or a PackageDiagram; CollectionName "*" with the IElement context type is
            // the scope the filter searches.
            var typeFilterCondition = new CombinedCondition();
            typeFilterCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IPackage).FullName });
            typeFilterCondition.AddSubCondition(new PredicateCondition
                                                    {
                                                        PredicateType = "IsOfType",
                                                        Param = typeof(PackageDiagram).FullName,
                                                        CombinationOperatorToPreviousCondition = Operator.OR,
                                                    });
            typeFilter.Condition = typeFilterCondition;
            return typeFilter;
        }
        /// <summary>
        /// Gets the <see cref="Filter"/> to find packages which can be the target for a <see cref="PackageDiagram"/>
        /// </summary>
        private static Filter GetStereotypeFilter()
        {
            var stereotypeFilter = new Filter
                                       {
                                           ContextType = typeof(IPackage).FullName,
                                           CollectionName = "Packages"
                                       };
            // Within the Packages collection of IPackage, this filter keeps packages for which the
            // AnyElementInHierarchyHasStereotype predicate holds with the parameter
            // "PackageDiagram".
            stereotypeFilter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "PackageDiagram" };
            return stereotypeFilter;


        }

        /// <summary>
        /// InitDialog passes this id and QueryBrowserOperationId to ExecuteOperation to run the
        /// browser query.
        /// </summary>
        protected string BrowserServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected string QueryBrowserOperationId
        {
            get { return "QueryBrowser"; }
        }
    }
}
