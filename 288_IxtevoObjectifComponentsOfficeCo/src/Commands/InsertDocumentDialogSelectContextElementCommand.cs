/*
 * Lets the user pick the context element in the insert-document dialog within one Execute call. It
 * preloads the current context element, filters out documents and document templates, runs the
 * browser-service operation with the view models to refresh, expands the tree to the current
 * element and shows the dialog modally. Only when the dialog returns true is the chosen element's
 * id and name written back, or cleared if nothing was selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class InsertDocumentDialogSelectContextElementCommand : ExecuteCmd<InsertDocumentDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryElementBrowserAndPreloadFirstInput"; }
        }

        /// <summary>
        /// A null contextViewModel makes the command do nothing.
        /// </summary>
        public override void Execute(InsertDocumentDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel != null)
            {
                // Unlike the document dialog command, this passes the refresh list to the
                // operation instead of an empty one.
                System.Collections.Generic.List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel()
                {
                    PreLoadedEntityId = contextViewModel.ContextElementId
                };
                queryBrowserInfoModel.InitNew();

                Filter typeFilter = GetTypeFilter();


                // Direct cast; a different model type from the operation throws
                // InvalidCastException.
                SelectElementDialogModel selectElementDialogModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                    contextViewModel, queryBrowserInfoModel, new[] { typeFilter }, viewModelsToRefresh);

                if (contextViewModel.ContextElementId != null)
                {
                    BrowserService.ExpandSelectElementBrowser(selectElementDialogModel, contextViewModel.ContextElementId);
                }

                // When ShowDialog returns false, the context element stays as it was.
                if (ViewModelService.ViewService.ShowDialog(selectElementDialogModel, contextView))
                {
                    if (selectElementDialogModel.SelectedElement != null)
                    {
                        // Assumes the selected element has a public string Name property; without
                        // one, nameProperty is null and the call below throws.
                        System.Reflection.PropertyInfo nameProperty =
                            selectElementDialogModel.SelectedElement.GetType().GetProperty("Name", typeof(string));

                        contextViewModel.ContextElementId = selectElementDialogModel.SelectedElement.EntityId;
                        contextViewModel.NewlySelectedContextElementName = (string)nameProperty.GetValue(selectElementDialogModel.SelectedElement);
                    }
                    else
                    {
                        // Confirming with nothing selected clears the context element.
                        contextViewModel.ContextElementId = null;
                        contextViewModel.NewlySelectedContextElementName = "";
                    }

                }
            }
        }

        /// <summary>
        /// Both IsOfType conditions are negated and joined with AND, so any IElement that is
        /// neither a Document nor a DocumentTemplate passes.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            CombinedCondition topCombinedCondition = new CombinedCondition();
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document", Negate = true });
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", Negate = true, CombinationOperatorToPreviousCondition = Operator.AND });

            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = topCombinedCondition
            };
        }
    }
}
