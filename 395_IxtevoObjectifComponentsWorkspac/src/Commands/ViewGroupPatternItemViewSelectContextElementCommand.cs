/*
 * Lets the user pick the element that a view-group pattern item takes its patterns from, using a
 * browser operation chosen by the kind of the active context. Execute asks QueryDialog for a
 * dialog model and shows it. A confirmed dialog goes to ProcessSelection, a cancelled one to
 * OnCancelDialog. The dialog model is removed from the view model factory in every case. The
 * selection writes the element id, its display name and the patterns available for it onto the
 * item view model. The command requires no access right.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Reflection;

    /// <summary>
    /// This command changes the pattern context item.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class ViewGroupPatternItemViewSelectContextElementCommand : ViewModelCommand<ViewGroupPatternItemViewModel>
    {
        /// <summary>
        /// Both the project and the organization operations belong to this browser service.
        /// QueryDialog picks one of them according to the context kind.
        /// </summary>
        private string SelectContextElementServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
        private string SelectProjectContextElementOperationId
        {
            get { return "QueryBrowserForSelectElementOrActivity"; }
        }
        private static string SelectOrganizationContextElementOperationId
        {
            get { return "QueryOrganizationBrowserForSelectElement"; }
        }

        /// <summary>
        /// Executes command
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewGroupPatternItemViewModel contextViewModel, object contextView)
        {
            // A null model means the active context is missing or is neither a project nor an
            // organization, so no dialog is shown.
            ViewModel dialogInfo = QueryDialog(contextViewModel);

            if (dialogInfo == null)
            {
                return;
            }
            // The finally block removes the dialog model from the factory whether the dialog was
            // confirmed, cancelled or threw.
            try
            {
                if (ViewService.ShowDialog(dialogInfo, contextView))
                {
                    ProcessSelection(contextViewModel, dialogInfo);
                }
                else
                {
                    OnCancelDialog(contextViewModel, dialogInfo);
                }
            }
            finally
            {
                OnDisposeDialog(dialogInfo);
            }          
        }

        /// <summary>
        /// Query dialog info model
        /// </summary>
        public ViewModel QueryDialog(ViewGroupPatternItemViewModel contextViewModel)
        {
            // Null when there is no active context. The null-conditional switch value then matches
            // no case and falls to default, which returns null.
            var activeViewGroup = WorkspaceService.GetActiveContext()?.EntityId;
            String selectContextElementOperationId = null;

            switch (activeViewGroup?.ContextKind)
            {
                case ContextKind.Project:
                    {
                        selectContextElementOperationId = SelectProjectContextElementOperationId;
                        break;
                    }
                case ContextKind.Organization:
                    {
                        selectContextElementOperationId = SelectOrganizationContextElementOperationId;
                        break;
                    }
                default:
                    {
                        return null;
                    }
            }
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            // An empty list, so the operation receives no parameter view models.
            IEnumerable<ViewModel> parameterViewModels = new List<ViewModel>();

            // Carries the active context's entity id to the operation as its pipeline view model.
            var pipeline = new SimpleElementViewModel();
            pipeline.Init(activeViewGroup, null);

            ViewModel dialogModel = ViewModelService.ExecuteOperation(SelectContextElementServiceId,
                                                                      selectContextElementOperationId,
                                                                      pipeline,
                                                                      inputViewModels,
                                                                      filters,
                                                                      parameterViewModels,
                                                                      false,
                                                                      null);
            // If setup throws, the new dialog model is removed here before the exception is
            // rethrown. Execute never receives that model, so its finally could not remove it.
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch (Exception)
            {
                this.OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Preloads the browser with the stored pattern context element, or with null when none is
        /// set.
        /// </summary>
        private IEnumerable<ViewModel> GetInputViewModels(ViewGroupPatternItemViewModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.PatternContextElementId };
            inputViewModel.InitNew(null);
            return new List<ViewModel> { inputViewModel };
        }

        /// <summary>
        /// Process selected elements from the dialog
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        public IEnumerable<ViewModel> ProcessSelection(ViewGroupPatternItemViewModel contextViewModel,ViewModel dialogModel)
        {
            // Only the two known dialog model types are read. Any other type leaves the selection
            // null and clears the item just like an empty choice.
            ViewModel selectedElementPlaceHolder = null;
            if (dialogModel is SelectElementOrActivityDialogModel SelectElementDialogModel)
            {
                selectedElementPlaceHolder = SelectElementDialogModel.SelectedElement;
            }
            else if (dialogModel is SelectOrganizationElementDialogModel elementOrganizationDialogModel)
            {
                selectedElementPlaceHolder = elementOrganizationDialogModel.SelectedElement;
            }

            var selectedElement = selectedElementPlaceHolder;
            if (selectedElement == null)
            {
                // An empty choice clears the id and sets the name to empty. The pattern list
                // becomes null rather than an empty list.
                contextViewModel.PatternContextElementId = null;
                contextViewModel.PatternContextElementName = string.Empty;
                contextViewModel.AvailbleViewGroupPatterns = null;

                return null;
            }

            var contextElementId = selectedElement.EntityId;
            var contextElementName = GetSelectedElementName(selectedElement);

            contextViewModel.PatternContextElementId = contextElementId;
            contextViewModel.PatternContextElementName = contextElementName;

            // Patterns are looked up for the selected view model itself, not only its id.
            contextViewModel.AvailbleViewGroupPatterns = ApplyPatternService.GetAllPatternsForContext(selectedElement);

            return null;
        }

        /// <summary>
        /// Same rule as in the command-item command: use the public Name property when it holds a
        /// string, otherwise use Id.
        /// </summary>
        internal static String GetSelectedElementName(ViewModel selectedElement)
        {
            var nameProperty = selectedElement.GetType().GetProperty("Name");
            if (nameProperty == null)
            {
                return selectedElement.Id;
            }

            return nameProperty.GetValue(selectedElement, null) as String ?? selectedElement.Id;
        }

        /// <summary>
        /// Unlike the command-item command there is no project fallback here. With no stored
        /// element the browser is not expanded at all.
        /// </summary>
        private void SetupDialog(ViewGroupPatternItemViewModel contextViewModel, ViewModel dialogModel)
        {
            if (contextViewModel.PatternContextElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.PatternContextElementId);
            }
        }

        /// <summary>
        /// Returns at most one filter. With no owner an empty list is passed to the operation.
        /// </summary>
        private IEnumerable<Filter> GetFilters(ViewGroupPatternItemViewModel contextViewModel)
        {
            var filters = new List<Filter>();

            // Descendants of the owner element
            if (contextViewModel.OwnerEntityId != null)
            {
                // Excludes Pattern elements. The next predicate is joined with AND, so a candidate
                // must also satisfy IsParentOf with the owner's id.
                var condition = new CombinedCondition();
                condition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    Negate = true
                });
                condition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsParentOf",
                    Param = contextViewModel.OwnerEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND
                });

                filters.Add(new Filter
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = condition
                });
            }
            return filters;
        }

        /// <summary>
        /// Process canceling of the dialog.
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        public void OnCancelDialog(ViewGroupPatternItemViewModel contextViewModel, ViewModel dialogModel)
        {
            // nothing to do
        }

        /// <summary>
        /// Called from Execute's finally block and from QueryDialog's failure path, so each dialog
        /// model that is created is removed from the view model factory.
        /// </summary>
        public void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
