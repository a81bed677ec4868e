/*
 * Builds the create entries offered for a semantic entity type on a diagram, and opens a form
 * dialog that creates an element from a diagram node. GetFormInfosByFullTypeName loads the cached
 * stereotype with its sub-stereotypes and picks the one whose type matches as the root. It adds
 * one leading entry for that root: its default create form, or else a generic caption taken from
 * the handler's localized tooltip. It then appends every other create form of all loaded
 * stereotypes and sorts everything after the first entry by name. TryGetFormByEntityId is
 * independent of that list: it runs the open-form operation and points the returned dialog's save
 * at the create-element operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services
{
	public class FormDiagramService : IFormDiagramService
	{
		#region fields

		/// <summary>
		/// OpenFormServiceId is used both to open the dialog and as its custom save service, so
		/// saving calls CreateElementOperationId on that same service.
		/// </summary>
		private const string OpenFormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string OpenFormDialogOperationId = "OpenFormDialogForCreateElementWithNode";
		private const string CreateElementOperationId = "CreateElement";

		#endregion

		#region public methods

		/// <summary>
		/// Returns an empty list for a null or empty type name, or when no loaded stereotype has
		/// exactly that type. Otherwise the first entry is always the root's default or generic
		/// entry.
		/// </summary>
		public List<IFormInfo> GetFormInfosByFullTypeName(string semanticEntityType, BaseSemanticStateMachine handler)
		{
			var formInfos = new List<IFormInfo>();
			if (string.IsNullOrEmpty(semanticEntityType))
			{
				return formInfos;
			}

			StereoTypeCacheHelper.GetCachedStereotypeAndSubStereoTypesByEntityFullTypeName(semanticEntityType);
			if (!TryInitContextStereoTypes(semanticEntityType, out var rootStereoType, out var stereoTypeByIds))
			{
				return formInfos;
			}

			// The result is null when the generic entry was added, so the comparison in
			// AddAdditionalFormCommands then skips only commands whose Id is null.
			var defaultFormId = TryAddDefaultFormCommandOrDialogCommand(rootStereoType, handler, formInfos);
			AddAdditionalFormCommands(stereoTypeByIds, defaultFormId, formInfos);
			return GetSortedFormInfos(formInfos);
		}

		// Versucht das DefaultCommand im Kontext zu holen. Falls vorhanden, fuegt Command zum formInfos hinzu. Falls es in dem Kontext keine Form-Command gibt, dann einen Generic command "Create" dazu zufuegen
		private string TryAddDefaultFormCommandOrDialogCommand(CachedStereoTypeViewModel rootStereoType, BaseSemanticStateMachine handler, IList<IFormInfo> formInfos)
		{
			// The root icon is only a fallback here; AddFormInfo prefers the command's own
			// CreateCommandIcon.
			var defaultCreateCommand = rootStereoType.GetDefaultCommandsWithFormConfiguredForCreate();
			if (defaultCreateCommand != null)
			{
				AddFormInfo(defaultCreateCommand, rootStereoType, rootStereoType.Icon, formInfos);
				return defaultCreateCommand.Id;
			}
			
			// Insofern kein Defaultcommand existiert, muss der entsprechende Commandname und das icon aus dem GeneraticCommand geholt werden
			var commandCaption = LocalizationService.Localize("DiagramToolBarButton_Tooltip_" + handler.GetType().FullName);
			// Removes the words "anlegen" and "Create" and appends an ellipsis, e.g. a tooltip
			// "Create Task" becomes "Task ...". The resulting entry has no FormEntityId or
			// FormContextStereoTypeId.
			commandCaption = commandCaption.Replace("anlegen", "").Replace("Create", "");
			commandCaption = commandCaption.Trim();
			commandCaption += " ...";
			var addCommandInfo = new FormInfo {FormName = commandCaption, FormIcon = rootStereoType.Icon, StereoTypeHierarchy = rootStereoType.StereoTypeHierarchy};
			formInfos.Add(addCommandInfo);
			return null;
		}

		// Alle AdditionalFormCommands (Dialoge welche im Element erzeugt werden) zu formInfos hinzufuegen, wenn empty Form
		private void AddAdditionalFormCommands(IDictionary<string, CachedStereoTypeViewModel> stereoTypeByIds, string defaultFormId, IList<IFormInfo> formInfos)
		{
			// Every loaded stereotype is walked, the root included, so the root's non-default
			// create forms are added here too.
			foreach (var stereoTypeById in stereoTypeByIds.Values)
			{
				// A stereotype without its own icon uses the nearest ancestor icon found among the
				// loaded stereotypes as the fallback for its form commands.
				var stereoTypeIcon = stereoTypeById.Icon ?? SearchParentStereoTypeIcon(stereoTypeById, stereoTypeByIds);

				foreach (var formCommand in stereoTypeById.GetCommandsWithFormsConfiguredForCreate()) {
					if (formCommand.Id != defaultFormId) {
					AddFormInfo(formCommand, stereoTypeById, stereoTypeIcon, formInfos);
					}
				}
			}
		}

		private void AddFormInfo(CachedFormCommandsViewModel formCommand, CachedStereoTypeViewModel stereoType, byte[] fallbackFormIcon, IList<IFormInfo> formInfos)
		{
			var addCommandInfo = new FormInfo
			{
				FormName = formCommand.FormName,
				FormEntityId = formCommand.EntityId,
				FormContextStereoTypeId = formCommand.ContextStereoTypeId,
				FormIcon = formCommand.CreateCommandIcon ?? fallbackFormIcon,
				StereoTypeHierarchy = stereoType.StereoTypeHierarchy
			};
			formInfos.Add(addCommandInfo);
		}

		/// <summary>
		/// Follows SuperStereoTypeId upward recursively. It returns null once a stereotype has no
		/// parent Id or its parent is not among the loaded stereotypes. For example, with the chain
		/// A→B→C where only C has an icon, A gets C's icon.
		/// </summary>
		private byte[] SearchParentStereoTypeIcon(CachedStereoTypeViewModel stereotype, IDictionary<string, CachedStereoTypeViewModel> stereoTypeByIds)
		{
			if (stereotype == null || stereotype.SuperStereoTypeId?.Id == null)
			{
				return null;
			}

			if(!stereoTypeByIds.TryGetValue(stereotype.SuperStereoTypeId.Id, out CachedStereoTypeViewModel parentStereoType))
			{
				return null;
			}

			return parentStereoType.Icon ?? SearchParentStereoTypeIcon(parentStereoType, stereoTypeByIds);
		}

		/// <summary>
		/// Relies on the first entry being the one added by
		/// TryAddDefaultFormCommandOrDialogCommand. That entry stays first, and the rest are
		/// ordered by FormName with the default string comparer.
		/// </summary>
		private List<IFormInfo> GetSortedFormInfos(List<IFormInfo> formInfos)
		{
			var defaultCommands = formInfos.Take(1);
			var restCommands = formInfos.Skip(1).OrderBy(fi => fi.FormName);
			return defaultCommands.Concat(restCommands).ToList();
		}

        /// <summary>
        /// Returns false when the diagram is not a DiagramViewModel or when the operation does not
        /// yield a FormDialogModel; formViewModel stays null in every false case.
        /// </summary>
        public bool TryGetFormByEntityId(EntityId formEntityId, EntityId ownerEntityId, ViewModel diagram, string ownerPropertyName, out ViewModel formViewModel)
        {
            formViewModel = null;

            if (!(diagram is DiagramViewModel contextDiagram)) {
                return false;
            }

            // The owner is a bare element view model holding only its EntityId. The dialog keeps
            // it only through a WeakReference, so it may be collected once nothing else references
            // it.
            var ownerViewModel = new SimpleElementViewModel();
            ownerViewModel.Init(ownerEntityId, null);

            var contextForm = new AvailableElementViewModel();
            contextForm.Init(null, null);
            contextForm.ContextFormId = formEntityId;
            contextForm.ContextDiagramId = contextDiagram.EntityId;
            
            try
            {
                if (!(ViewModelService.ExecuteOperation(OpenFormServiceId, OpenFormDialogOperationId, ownerViewModel, contextForm, Enumerable.Empty<ViewModel>(), false) is FormDialogModel formDialogModel))
                {
                    return false;
                }
                
                formViewModel = formDialogModel;
                
                // Besides redirecting the save, the NodeView settings record the diagram and owner
                // property that the created element belongs to.
                formDialogModel.CustomSaveServiceId = OpenFormServiceId;
                formDialogModel.CustomSaveOperationId = CreateElementOperationId;
                formDialogModel.OwnerViewModel = new WeakReference(ownerViewModel);
                formDialogModel.NodeView.Diagram = contextDiagram;
                formDialogModel.NodeView.OwnerPropertyName = ownerPropertyName;

                return true;
            }
            catch (InsufficientAccessRightsException)
            {
                // Access-right failures reach the caller unchanged; every other exception is
                // reported through ErrorProvider and turned into a false result.
                throw;
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return false;
            }
        }

		#endregion

		#region helper methods

		/// <summary>
		/// The root is the loaded stereotype whose ObjectiFType equals the requested name; if
		/// several match, the last one wins. The dictionary holds all loaded stereotypes by Id,
		/// later duplicates overwrite earlier ones, and it is filled even when false is returned.
		/// </summary>
		private bool TryInitContextStereoTypes(string semanticEntityType,
			out CachedStereoTypeViewModel rootStereoType,
			out IDictionary<string, CachedStereoTypeViewModel> stereoTypeById )
        {
            rootStereoType = null;
            stereoTypeById = new Dictionary<string, CachedStereoTypeViewModel>();

            var cachedStereotypes = StereoTypeCacheHelper.GetCachedStereotypeAndSubStereoTypesByEntityFullTypeName(semanticEntityType);
            foreach (var cachedStereotype in cachedStereotypes) {
                if (cachedStereotype.ObjectiFType == semanticEntityType) {
                    rootStereoType = cachedStereotype;
                }

                stereoTypeById[cachedStereotype.Id] = cachedStereotype;
            }
            
            return (rootStereoType != null);
        }


        /// <summary>
        /// Returns an empty string, not null, for an empty name or an unknown type.
        /// </summary>
        public string GetStereoTypeNameByFullTypeName(string fullTypeName)
        {
            if (string.IsNullOrEmpty(fullTypeName))
            {
                return string.Empty;
            }

            var rootStereoType = StereoTypeCacheHelper.GetStereoTypeByEntityFullTypeName(fullTypeName);
            if (rootStereoType == null)
            {
                return string.Empty;
            }

            return rootStereoType.Name;
        }

        #endregion
	}
}
