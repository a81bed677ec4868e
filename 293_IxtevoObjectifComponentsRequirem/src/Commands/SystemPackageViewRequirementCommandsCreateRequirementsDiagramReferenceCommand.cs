/*
 * Creates a reference to an existing requirements diagram in the current context. InitDialog runs
 * QueryBrowser on BrowserService with the two filters from GetFilters, accepts only
 * RequirementsDiagramViewModel and disables reset. InsertDialogModel then builds a
 * RequirementsDiagramReferenceViewModel from the chosen diagram and inserts it through the view
 * model service.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Supports the creation of a new RequirementsDiagramReferenceViewModel view.
    /// </summary>
    [CommandPosition(2400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramReference")]
    public class SystemPackageViewRequirementCommandsCreateRequirementsDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
    {
        /// <summary>
        /// Gets the browser service ID.
        /// </summary>
        protected string BrowserServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Gets the operation name for querying the dialog.
        /// </summary>
        protected string QueryBrowserOperationId => "QueryBrowser";

        /// <summary>
        /// Queries the dialog for the command.
        /// </summary>
        /// <param name="contextViewModel">context ViewModel</param>
        /// <returns>A <see cref="SelectElementDialogModel" />.</returns>
        public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
        {
            var selectedElements = new List<ViewModel>();
            var filters = GetFilters().ToList();
            // The context view model is passed as both the first and second view model argument,
            // together with the filters and an empty selected-elements list. The result is cast to
            // SelectElementDialogModel, which assumes QueryBrowser returns that type.
            var newModel =
                (SelectElementDialogModel)ViewModelService.ExecuteOperation(
                    this.BrowserServiceId,
                    this.QueryBrowserOperationId,
                    contextViewModel,
                    contextViewModel,
                    filters,
                    selectedElements);

            newModel.AddValidViewModelType(typeof(RequirementsDiagramViewModel));
            newModel.IsResetDisabled = true;
            return newModel;
        }

        /// <summary>
        /// Inserting a new RequirementsDiagramReferenceViewModel.
        /// </summary>
        /// <param name="contextViewModel">parent ViewModel</param>
        /// <param name="dialogModel">selected ViewModel</param>
        /// <param name="executeAsync">execute async flag</param>
        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
        {
            // DevianceContextEntityId becomes the id the new reference is initialised under, so
            // nothing is inserted without it.
            if (DevianceContextEntityId == null)
            {
                return;
            }

            // Any selection other than a requirements diagram, including no selection, ends the
            // command without inserting anything.
            if (!(dialogModel.SelectedElement is RequirementsDiagramViewModel requirementsDiagram))
            {
                return;
            }

            var newModel = new RequirementsDiagramReferenceViewModel();
            newModel.InitNew(DevianceContextEntityId);

            // The reference is linked to the chosen diagram by its EntityId. A selection of
            // diagram D therefore yields a reference whose RequirementsDiagramId equals D's
            // EntityId.
            newModel.RequirementsDiagramId = requirementsDiagram.EntityId;

            ViewModelService.InsertViewModelAndQueryResult<RequirementsDiagramReferenceViewModel>(newModel, 0);
        }

        private static IEnumerable<Filter> GetFilters()
        {
            var filters = new List<Filter>();

            // Element filter: an element passes when it is an IPackage OR a RequirementsDiagram.
            var elementContextElements = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition
                {
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    },
                    new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param =
                            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
                        CombinationOperatorToPreviousCondition = Operator.OR,
                    },
                },
            };

            // Applies to the Packages collection of an IPackage and keeps subpackages where some
            // element in the hierarchy has the RequirementsDiagram stereotype.
            var expand = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "RequirementsDiagram",
                },
            };

            filters.Add(elementContextElements);
            filters.Add(expand);
            return filters;
        }
    }
}
