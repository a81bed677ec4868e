/*
 * Creates a ClassDiagramReference under a package by letting the user choose an existing class
 * diagram. InitDialog asks the browser service's QueryBrowser operation for a selection dialog. It
 * passes the package through DevianceContextEntityId, along with the filters from GetFilters and
 * the list of view models to refresh. InsertDialogModel then turns the chosen diagram into a new
 * reference element and inserts it. Selecting anything other than a class diagram, or having no
 * deviance context, inserts nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Creates a class diagram reference element.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference" )]
    public class PackageCommandsCreateClassDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Returns a list with the view models that should be refreshed when inserting or deleting a dialog model of type <typeparamref name="TDialogModel" />.
        /// </summary>
        /// <param name="contextViewModel">
        /// Context view model.</param>
        /// <returns>
        /// List with view models that should be refreshed.</returns>
        public List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Puts only the context view model on the refresh list, for instance the package
            // receiving the reference.
            return new List<ViewModel> { contextViewModel };
        }
        
        public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
        {
            // The refresh list goes into the QueryBrowser call below together with an empty set of
            // view models. The explicit cast lets null through but throws InvalidCastException if
            // the operation returns anything other than a SelectElementDialogModel.
            var viewModelsToRefreshAfterInsert = GetViewModelsToRefresh(contextViewModel);

            // Query broswer
            var dialogModel =
                (SelectElementDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowser",
                    contextViewModel, DevianceContextEntityId, Enumerable.Empty<ViewModel>(), GetFilters(), viewModelsToRefreshAfterInsert);
            return dialogModel;
        }

        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
        {
            // A null selection fails the pattern test, as does a selected package or a missing
            // DevianceContextEntityId. In each case the method returns without inserting.
            if (!(dialogModel.SelectedElement is ClassDiagramViewModel diagramViewModel) || DevianceContextEntityId == null)
                return;
            
            // Create ClassDiagramReference
            var classDiagramReference = new ClassDiagramReferenceViewModel();
            // The new reference is initialised under DevianceContextEntityId and then pointed at
            // the selected diagram's entity id.
            classDiagramReference.InitNew(DevianceContextEntityId);
            classDiagramReference.ClassDiagramId = diagramViewModel.EntityId;

            // Insert into database
            ViewModelService.InsertViewModelAndQueryResult<ClassDiagramReferenceViewModel>(classDiagramReference, 0);
        }

        protected IEnumerable<Filter> GetFilters()
        {
            var filters = new List<Filter>();

            // The second sub-condition carries OR to the previous one, so an element matches when
            // it is either an IPackage or a ClassDiagram.
            var rootsCondition = new CombinedCondition();
            rootsCondition.AddSubCondition(new PredicateCondition()
                                           {
                                               PredicateType = "IsOfType",
                                               Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                                           });
            rootsCondition.AddSubCondition(new PredicateCondition()
                                           {
                                               PredicateType = "IsOfType",
                                               Param = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
                                               CombinationOperatorToPreviousCondition = Operator.OR
                                           });

            // Applies the combined type test to IElement in every collection ('*').
            var roots = new Filter()
            {
                CollectionName = "*",
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                Condition = rootsCondition
            };
            
            // Narrows the Packages collection of IPackage with a predicate on whether any element
            // in the package's hierarchy has the ClassDiagram stereotype.
            var tailoredToFeatureSet = new Filter
            {
                CollectionName = "Packages",
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                Condition = new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "ClassDiagram"
                }                            
            };
            
            // Returns both filters together, with the type filter first.
            filters.Add(roots);
            filters.Add(tailoredToFeatureSet);
            return filters;
        }
    }
}
