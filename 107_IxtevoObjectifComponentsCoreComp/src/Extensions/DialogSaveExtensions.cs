using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Extension methods for all kinds of dialog "save" handling
    /// </summary>
    public static class DialogSaveExtensions
    {
        /// <summary>
        /// If the returned result view model and IDialogModel.ProcessResultAction are provided, IDialogModel.ProcessResultAction will be executed and afterwards, IDialogModel.ProcessResultAction will be copied from the contextDialogModel to the newDialogViewModel. Then IDialogModel.ProcessResultAction of the contextDialogModel will be set to null, so that it will not be executed twice accidentally.
        /// </summary>
        /// <param name="contextDialogModel">Dialog model for which IDialogModel.ProcessResultAction will be executed.</param>
        /// <param name="newDialogViewModel">New dialog view model, which should inherit the IDialogModel.ProcessResultAction afterwards.</param>
        /// <param name="resultViewModel">Result view model for the contextDialogModel.</param>
        public static void SafeProcessResultActionAndSetProcessResultAction(this ViewModel contextDialogModel, ViewModel newDialogViewModel, ViewModel resultViewModel)
        {
            // The callback runs before it is handed over, so the old dialog delivers its own
            // result before the new dialog takes ownership.
            contextDialogModel.SafeProcessResultAction(resultViewModel);

            // The handover happens only when both models implement IDialogModel. Otherwise neither
            // model's action is changed.
            if (contextDialogModel is IDialogModel context && newDialogViewModel is IDialogModel target)
            {
                target.ProcessResultAction = context.ProcessResultAction;
                // After the handover only the new dialog holds the callback, so a later result on
                // the old dialog cannot invoke it a second time.
                context.ProcessResultAction = null;
            }
        }
        
        /// <summary>
        /// If the returned result view model and IDialogModel.ProcessResultAction are provided, IDialogModel.ProcessResultAction will be executed.
        /// </summary>
        /// <param name="dialogViewModel">Dialog model for which IDialogModel.ProcessResultAction will be executed.</param>
        /// <param name="resultViewModel">Result view model for the contextDialogModel.</param>
        public static void SafeProcessResultAction(this ViewModel dialogViewModel, ViewModel resultViewModel)
        {
            // A null result means there is nothing to report, so the callback is not invoked.
            if (resultViewModel == null)
                return;

            // Any exception thrown by the callback is swallowed so that a failing consumer cannot
            // abort the save.
            try
            {
                if (dialogViewModel is IDialogModel model)
                {
                    model.ProcessResultAction?.Invoke(resultViewModel);
                }
            }
            catch
            {
                // Integration must not break
            }

        }

        /// <summary>
        /// "Save&New" has no result, no context and the same owner entity id for the new dialog as the existing one. The new dialog is returned to open it in the interface.
        /// </summary>
        /// <typeparam name="TDialogModel">Finished dialog.</typeparam>
        /// <param name="dialogViewModel">No owner property name needs to be specified for "save & new" object.</param>
        /// <returns></returns>
        public static TDialogModel ExecuteSaveAndNewAction<TDialogModel, TResultViewModel>(this TDialogModel dialogViewModel)
            where TDialogModel : ViewModel, new()
            where TResultViewModel : ViewModel, new()
        {
            // An empty owner property name and no extra refresh requests are passed on.
            return dialogViewModel.ExecuteSaveAndNewAction<TDialogModel, TResultViewModel>(string.Empty, null);
        }

        /// <summary>
        /// "Save&New" has no result, no context and the same owner entity id for the new dialog as the existing one. The new dialog is returned to open it in the interface.
        /// </summary>
        /// <typeparam name="TDialogModel">Finished dialog.</typeparam>
        /// <param name="dialogViewModel">No owner property name needs to be specified for "save & new" object.</param>
        /// <param name="refreshRequests">The additional refresh requests after having executed Save&New, for example a complete refresh request of a node.</param>
        /// <returns></returns>
        public static TDialogModel ExecuteSaveAndNewAction<TDialogModel, TResultViewModel>(this TDialogModel dialogViewModel, IList<ViewModel> refreshRequests)
            where TDialogModel : ViewModel, new()
            where TResultViewModel : ViewModel, new()
        {
            return dialogViewModel.ExecuteSaveAndNewAction<TDialogModel, TResultViewModel>(string.Empty, refreshRequests);
        }

        /// <summary>
        /// "Save&New" has no result, no context and the same owner entity id for the new dialog as the existing one. The new dialog is returned to open it in the interface.
        /// </summary>
        /// <typeparam name="TDialogModel">Finished dialog.</typeparam>
        /// <param name="dialogViewModel">Owner property name needs to be specified for "save & new" object.</param>
        /// <param name="refreshRequests">The additional refresh requests after having executed Save&New, for example a complete refresh request of a node.</param>
        /// <returns></returns>
        public static TDialogModel ExecuteSaveAndNewAction<TDialogModel, TResultViewModel>(this TDialogModel dialogViewModel, string ownerPropertyName, IList<ViewModel> refreshRequests)
            where TDialogModel : ViewModel, new()
            where TResultViewModel : ViewModel, new()
        {
            // A null dialog yields the default value, which is null for these reference types.
            if (dialogViewModel == null)
            {
                return default;
            }

            // The insert request queries a TResultViewModel back, and that result is passed to the
            // callback before the follow-up dialog is created.
            var result = ViewModelService.InsertViewModelAndQueryResult(dialogViewModel.InitViewModelInsertRequest<TDialogModel, TResultViewModel>(ownerPropertyName, refreshRequests));
            dialogViewModel.SafeProcessResultAction(result);

            // The follow-up dialog keeps the same owner, so the next item is created under the
            // same entity.
            TDialogModel newDialogModel = ViewModelService.InitViewModel<TDialogModel>(ownerEntityId: dialogViewModel.OwnerEntityId);
            // This is the same handover as in SafeProcessResultActionAndSetProcessResultAction.
            // The callback follows the newest dialog and is cleared on the saved one.
            if(newDialogModel is IDialogModel newIDialogModel && dialogViewModel is IDialogModel contextDialogModel)
            {
                newIDialogModel.ProcessResultAction = contextDialogModel.ProcessResultAction;
                contextDialogModel.ProcessResultAction = null;
            }

            // The parent is set before the static data is copied, so the copy already sees the new
            // dialog in its final place.
            newDialogModel.SetParentViewModel(dialogViewModel.ParentViewModel);

            DialogSaveAndNewService.CopyStaticDialogData(dialogViewModel, newDialogModel);
            return newDialogModel;
        }

        /// <summary>
        /// Just "save" the model. One may specify if the result should be queried after having updated it.
        /// </summary>
        /// <typeparam name="TDialogModel">Finished dialog.</typeparam>
        /// <param name="dialogViewModel">Dialog which should be saved/updated.</param>
        /// <param name="queryResultOnUpdate">True, if the result should be queried after having updated it.</param>
        public static void ExecuteSaveAction<TDialogModel, TResultViewModel>(this TDialogModel dialogViewModel, bool queryResultOnUpdate = false)
            where TDialogModel : ViewModel
            where TResultViewModel : ViewModel, new()
        {
            if (dialogViewModel == null)
            {
                return;
            }

            // The dialog is removed from the factory before it is saved, on both the insert and
            // the update path.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogViewModel, true);

            // new object created
            if (dialogViewModel.EntityId == null)
            {
                var result = ViewModelService.InsertViewModelAndQueryResult<TResultViewModel>(dialogViewModel);
                dialogViewModel.SafeProcessResultAction(result);
                return;
            }

            // update request
            if (!queryResultOnUpdate)
            {
                ViewModelService.UpdateViewModel(dialogViewModel);
            }
            else
            {
                // The dialog is passed as both source and target, so the queried state is written
                // back into the same model.
                ViewModelService.UpdateViewModelAndQueryResult(dialogViewModel, dialogViewModel);
            }
        }

        private static ViewModelInsertRequest InitViewModelInsertRequest<TDialogModel, TResultViewModel>(
            this TDialogModel dialogViewModel,
            string ownerPropertyName,
            IList<ViewModel> refreshRequests)
            where TDialogModel : ViewModel, new()
            where TResultViewModel : ViewModel, new()
        {
            // The dialog acts both as the data to insert and as the context of the request.
            var request = new ViewModelInsertRequest(dialogViewModel, dialogViewModel, typeof(TResultViewModel), ownerPropertyName, 0);

            // Null and empty lists both leave AdditionalSubTreeRequests untouched.
            if (refreshRequests == null || refreshRequests.Count == 0)
            {
                return request;
            }

            foreach(ViewModel refreshRequest in refreshRequests)
            {
                // Refresh requests are appended in list order after the main insert.
                request.AdditionalSubTreeRequests.Add(refreshRequest);
            }

            return request;
        }

        /// <summary>
        /// Copies the node properties from the context model into the new dialog model.
        /// </summary>
        /// <typeparam name="TNodeDialogModel">The type of the node dialog.</typeparam>
        /// <param name="newNodeDialogModel">The new dialog model.</param>
        /// <param name="contextDialogModel">The context dialog model.</param>
        public static void CopyNodeDialogProperties<TNodeDialogModel>(this TNodeDialogModel newNodeDialogModel, TNodeDialogModel contextDialogModel)
            where TNodeDialogModel : ViewModel, INodeDialogViewModel
        {
            // This overload keeps the context dialog's own parent for the new dialog.
            newNodeDialogModel.CopyNodeDialogProperties(contextDialogModel, contextDialogModel.ParentViewModel);
        }

        /// <summary>
        /// Copies the node properties from the context model into the new dialog model.
        /// </summary>
        /// <typeparam name="TNodeDialogModel">The type of the node dialog.</typeparam>
        /// <param name="newNodeDialogModel">The new dialog model.</param>
        /// <param name="contextDialogModel">The context dialog model.</param>
        /// <param name="parentViewModel">The new dialog's parent view model. In case of a save and new, for the diagram builder related save and new, the new dialog has the same parent as the context model. In "normal" diagram and other save&new operations, however, diagram tabs should skip the tab and directly go to the diagram builder dialog.</param>
        public static void CopyNodeDialogProperties<TNodeDialogModel>(this TNodeDialogModel newNodeDialogModel, TNodeDialogModel contextDialogModel, ViewModel parentViewModel)
            where TNodeDialogModel : ViewModel, INodeDialogViewModel
        {
            // Each follow-up is offset by 25 units on both axes and placed one layer higher, so it
            // does not cover the previous one exactly. For example, a context at (100, 40) with
            // ZIndex 3 gives (125, 65) with ZIndex 4.
            newNodeDialogModel.X = contextDialogModel.X + 25d;
            newNodeDialogModel.Y = contextDialogModel.Y + 25d;
            newNodeDialogModel.Width = contextDialogModel.Width;
            newNodeDialogModel.Height = contextDialogModel.Height;
            newNodeDialogModel.ZIndex = contextDialogModel.ZIndex + 1;

            newNodeDialogModel.SetParentViewModel(parentViewModel);
        }

        /// <summary>
        /// Initializes the new temporary node view model.
        /// </summary>
        /// <typeparam name="TNodeViewModel">The type of the node view model.</typeparam>
        /// <param name="dialogModel">The dialog model.</param>
        /// <param name="ownerEntityId">The owner entity id.</param>
        /// <param name="parentViewModel">The parent view model.</param>
        /// <returns></returns>
        public static TNodeViewModel InitNewTempNode<TNodeViewModel>(
            this INodeDialogViewModel dialogModel,
            EntityId ownerEntityId,
            ViewModel parentViewModel)
            where TNodeViewModel : GraphNodeViewModel, new()
        {
            var newNodeModel = new TNodeViewModel();
            // InitNew runs before the geometry is assigned, so the dialog's values win over
            // anything InitNew sets.
            newNodeModel.InitNew(ownerEntityId, parentViewModel);
            // Unlike CopyNodeDialogProperties, the node takes the dialog's geometry unchanged,
            // with no offset and no ZIndex increment.
            newNodeModel.X = dialogModel.X;
            newNodeModel.Y = dialogModel.Y;
            newNodeModel.Width = dialogModel.Width;
            newNodeModel.Height = dialogModel.Height;
            newNodeModel.ZIndex = dialogModel.ZIndex;
            return newNodeModel;
        }
    }
}
