/*
 * Extension methods that fetch an assigned-resources dialog from a configurable service operation,
 * show it, and on confirmation send the selection back through a second configurable operation. A
 * blank ContextId stops the flow before any service call, so no dialog appears. Both the query and
 * the save pass the context id to the service wrapped in a ResultViewModel built by
 * GetContextIdInputViewModel.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
  public static class AssignedResourcesPropertyExtension
  {
    public static void OpenAndSaveAssignedResourcesDialog(this IAssignedResourcesProperty assignedResourcesProperty)
    {
      ViewModel dialogModel = assignedResourcesProperty.QueryDialog();
      // QueryDialog returns null when ContextId is null, empty or whitespace, which skips showing
      // and saving entirely.
      if (dialogModel != null)
      {
        // Saving runs only when ShowDialog returns true, so a cancelled dialog leaves the stored
        // assignments untouched.
        if (ViewModelService.ViewService.ShowDialog(dialogModel))
        {
          assignedResourcesProperty.UpdateDialogModel(dialogModel);
        }
      }
    }

    /// <summary>
    /// Gets the ViewModel of the <see cref="AssignedResourcesDialogViewModel"/>.
    /// </summary>
    /// <param name="assignedResourcesProperty"></param>
    /// <returns></returns>
    public static ViewModel QueryDialog(this IAssignedResourcesProperty assignedResourcesProperty)
    {
      if (string.IsNullOrWhiteSpace(assignedResourcesProperty.ContextId))
      {
        return null;
      }

      string serviceId = assignedResourcesProperty.QueryDialogModelServiceId;
      string operationId = assignedResourcesProperty.QueryDialogOperationId;
      // The dialog is requested against the workspace's active context, with the context id as the
      // single input view model.
      return ViewModelService.ExecuteOperation(serviceId,
                                               operationId,
                                               WorkspaceService.GetActiveContext(),
                                               GetContextIdInputViewModel(assignedResourcesProperty.ContextId));
    }

    /// <summary>
    /// Saves the selected entries of the dialog model.
    /// </summary>
    /// <param name="assignedResourcesProperty"></param>
    /// <param name="dialogModel"></param>
    public static void UpdateDialogModel(this IAssignedResourcesProperty assignedResourcesProperty,
                                         ViewModel dialogModel)
    {
      string serviceId = assignedResourcesProperty.SaveDialogModelServiceId;
      string operationId = assignedResourcesProperty.SaveDialogOperationId;

      // The input list holds the dialog's selected children followed by the context id view model,
      // so the service gets the selection and the context in one list; the second list passed is
      // empty.
      ViewModelService.ExecuteOperation(serviceId,
                                        operationId,
                                        dialogModel,
                                        new List<ViewModel>(dialogModel.GetSelectedChildren())
                                        {
                                          GetContextIdInputViewModel(assignedResourcesProperty.ContextId)
                                        },
                                        new List<ViewModel>(),
                                        false);
    }

    private static ViewModel GetContextIdInputViewModel(string contextId)
    {
      // The id travels as StringResult, and InitNew is called before the view model is handed to a
      // service call.
      ResultViewModel result = new ResultViewModel { StringResult = contextId };
      result.InitNew();
      return result;
    }
  }
}
