using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
	public static class CreateWithFormService
	{
		/// <summary>
		/// FormServiceId and OpenFormServiceId hold the same service id; queries and opening both
		/// go to that one form service.
		/// </summary>
		private const string FormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string OpenFormOperationId = "OpenFormDialogForCreateElement";
		private const string OpenFormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string CreateElementUsingFormOperationId = "CreateElement";
		private const string QueryDefaultFormOperationId = "QueryDefaultFormForCreateElement";

		/// <summary>
		/// Findet die Defaultform zum Stereotyp und initialisiert ein <see cref="ViewModel"/>. Es kann noch spezifisch zu einem StereoTyp
		/// im FormDialog gearbeitet werden z.B. auf CommandOption. Rückgabe ist ein ViewModel, das an <see cref="ShowDialog"/> übergeben wird.
		/// Der Übergabeparameter createWithFormTagPrefix wird als Prefix vor die ContextEntityId gehängt.
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <param name="stereoTypeName"></param>
		/// <param name="createWithFormTagPrefix"></param>
		/// <param name="targetOwnerEntityId"></param>
		/// <param name="devianceContextEntityId">optionale Id, wird verwendet wenn devianceContextEntityId != null, ansonsten contextViewModel?.EntityId</param>
		/// <param name="parentIdForCreateReference">Optionale Id, zum SetReferenceValue auf Eingabe des FormletDialogs</param>
		/// <returns></returns>        
		public static ViewModel InitFormDialog(ViewModel contextViewModel, string stereoTypeName, string createWithFormTagPrefix, EntityId targetOwnerEntityId,
			EntityId devianceContextEntityId = null, EntityId parentIdForCreateReference = null)
		{
			var entityContextViewModel = new EntityContextViewModel();
			entityContextViewModel.Init(targetOwnerEntityId);

			var stereoTypeViewModel = new StereoTypeViewModel();
			stereoTypeViewModel.Init();
			stereoTypeViewModel.Name = stereoTypeName;

			// 1) call OpenFormService QueryDefaultFormForCreateElement
			var queryDefaultFormForCreateElementResult = ViewModelService.ExecuteOperation(FormServiceId, QueryDefaultFormOperationId, entityContextViewModel,
				stereoTypeViewModel, new List<ViewModel>(), false);

			// Without a default form for the stereotype there is nothing to open, so callers get
			// null and must handle it before calling ShowDialog.
			if (queryDefaultFormForCreateElementResult?.EntityId == null)
				return null;
			
			// The tag is "prefix|id", e.g. prefix "Req" and id 42 give "Req|42". The deviance id
			// wins over the context entity; if both are null the tag ends in a bare "|".
			var createWithFormTag = String.Format("{0}|{1}", createWithFormTagPrefix, devianceContextEntityId?.Id ?? contextViewModel?.EntityId?.Id);

			return GetFormDialog(queryDefaultFormForCreateElementResult.EntityId, createWithFormTag, targetOwnerEntityId, parentIdForCreateReference);                        
		}

		/// <summary>
		/// Ermittelt den FormDialog zu einer FormId. <br/>
		/// <para>Zusätzlich kann für den FormDialog spezifisch weiter gearbeitet werden, z.b. auf CommandOption. 
		/// Rückgabe ist ein ViewModel welches dann in einem <see cref="ShowDialog"/> übergeben werden muss.</para>
		/// </summary>
		/// <param name="formId"></param>
		/// <param name="createWithFormTag"></param>
		/// <param name="targetOwnerEntityId"></param>
		/// <param name="parentIdForCreateReference">Optionale Id, zum SetReferenceValue auf Eingabe des FormletDialogs</param>
		/// <returns></returns>
		public static ViewModel GetFormDialog(EntityId formId, string createWithFormTag, EntityId targetOwnerEntityId, EntityId parentIdForCreateReference = null)
		{
			// Stays null unless the open operation returns, so a failure inside the try yields
			// null.
			ViewModel resultViewModel = null;

			var entityContextViewModel = new EntityContextViewModel();
			entityContextViewModel.Init(targetOwnerEntityId);

			try
			{
				var entityContextWithTagViewModel = new EntityContextWithTagViewModel();
				entityContextWithTagViewModel.Init(formId);
				entityContextWithTagViewModel.Tag = createWithFormTag;

				// 2) call OpenFormService OpenFormDialogForCreateElement
				resultViewModel = ViewModelService.ExecuteOperation(OpenFormServiceId, OpenFormOperationId, entityContextViewModel,
					entityContextWithTagViewModel, new List<ViewModel>(), false);

				// A result that is not a form dialog is dropped and null is returned, even though
				// the operation produced a view model.
				var formDialog = resultViewModel as IFormDialogModel;

				if (formDialog == null)
					return null;

				// Saving is redirected to the CreateElement operation of the same form service, so
				// the form creates a new element instead of updating one.
				formDialog.CustomSaveServiceId = OpenFormServiceId;
				formDialog.CustomSaveOperationId = CreateElementUsingFormOperationId;
				// The tag is set on the dialog too, so the save operation gets the same prefix and
				// context id.
				formDialog.Tag = createWithFormTag;

				// 3) Options spezifisch für ein FormDialog
				if (parentIdForCreateReference != null)
				{
					formDialog.ParentIdForCreateReference = parentIdForCreateReference;
				}
			}
			catch
			{
			}
		

			return resultViewModel;
		}

		/// <summary>
		/// Opens <paramref name="dialogModel"/>:
		/// <br/>
		/// <para>For a <see cref="IFormDialogModel"/>: opens it as a floating pane if it is a document pane, otherwise as a modal dialog.</para>
		/// <para>For any other Viewmodel, opens it as a floating pane.</para>
		/// </summary>
		/// <param name="dialogModel"></param>
		/// <param name="contextViewModel"></param>
		public static void ShowDialog(ViewModel dialogModel, ViewModel contextViewModel = null)
		{
			// Null is the "no form found" result of InitFormDialog and GetFormDialog, so it is
			// quietly ignored.
			if (dialogModel == null)
				return;

			var formDialog = dialogModel as IFormDialogModel;
			if (formDialog != null)
			{
				OpenFormDialogModel(dialogModel, contextViewModel, formDialog);
				return;
			}

			WpfViewService.PaneService.OpenFloatingPane(dialogModel);
		}

		private static void OpenFormDialogModel(ViewModel dialogModel, ViewModel contextViewModel, IFormDialogModel formDialog)
		{
			// Document panes open non-modal as floating panes; all other form dialogs block as
			// modal dialogs.
			if (formDialog.IsDocumentPane)
			{
				WpfViewService.PaneService.OpenFloatingPane(dialogModel, resourceKey: formDialog.ContainerKind);
				return;
			}

			// else open in a modal dialog 
			ViewModelService.ViewService.ShowDialog(dialogModel, null, contextViewModel, formDialog.ContainerKind);
		}
	}
}
