/*
 * Handles the create button of a query relationship property inside a form dialog. It creates a
 * new element under a chosen parent and then adds that element to the relationship. Execute
 * resolves the dialog and the relationship property, asks ReferencesControlSelectParentExtension
 * for the target parent, and then takes one of two paths. The generic path, used when FormId is
 * null, runs a create command from the relationship's command service. The form path opens a
 * create dialog built by GetFormDialogModel. Both paths record the relationship's InstanceId in
 * the outer dialog's Actions and pass AddRelationshipForNewItem the created view model as a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	[CommandPositionAttribute(300)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class QueryRelationshipPropertyCreateCommandViewExecuteCommand :
		ViewModelCommand<QueryRelationshipPropertyCreateCommandViewModel>
    {
		/// <summary>
		/// The type name picks the artifact branch in GetFormDialogModel. The service and operation
		/// ids are passed to ExecuteOperation to open the dialog and are stored on it as its custom
		/// save service and operation.
		/// </summary>
		private const string ArtifactEntityFullTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
		private const string ArtifactFormServiceId = "Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.ArtifactService";
		private const string ArtifactFormOpenFormOperationId = "OpenFormDialogForCreateArtifact";
		private const string ElementFormOpenFormOperationId = "OpenFormDialogForCreateElement";
		private const string ElementFormServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.OpenFormService";
		private const string ArtifactFormCreateOperationId = "CreateArtifact";
		private const string ElementFormCreateOperationId = "CreateElement";

        public override void Execute(QueryRelationshipPropertyCreateCommandViewModel contextViewModel, object contextView)
        {
            //Only allow creation on form dialog.
            FormDialogModel formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
            if (formDialogModel == null)
                return;

            //Only allow creation on query relationships
            QueryRelationshipPropertyViewModel relationshipViewModel = contextViewModel.ParentViewModel as QueryRelationshipPropertyViewModel;
            if (relationshipViewModel == null)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, CoreComponent.CoreViewServices.LocalizationService.Localize("FormDialog_Exception_RelationshipPropertyNotSet"));
                    return;
            }

            // A fixed point of (300, 300) is passed to the parent selection as its location.
            SemanticPoint location = new SemanticPoint(300d, 300d);
            ViewModel simpleElementViewModel = ReferencesControlSelectParentExtension.GetTargetParent(relationshipViewModel, formDialogModel, 
                                                                                                      contextViewModel, contextView, location);
            
            // Stops when no parent was chosen or the chosen parent has no entity id, since both
            // paths need that id as the new element's context.
            if (simpleElementViewModel?.EntityId == null)                                                         
                return;

            // Without a FormId the relationship's generic create command is used; with one, the
            // configured form is opened as a create dialog.
            if (contextViewModel.FormId == null)
                ExecuteGenericCommand(contextViewModel, relationshipViewModel, simpleElementViewModel);
            else
                ExecuteFormCommand(contextViewModel, relationshipViewModel, simpleElementViewModel);
        }

        private void ExecuteGenericCommand(
            QueryRelationshipPropertyCreateCommandViewModel contextViewModel, 
            QueryRelationshipPropertyViewModel relationshipViewModel, 
            ViewModel simpleElementViewModel)
        {
            FormDialogModel formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
            if (formDialogModel == null)
                return;

            var createCommand = relationshipViewModel.CommandsService.GetCreateCommand(simpleElementViewModel);

            if (createCommand == null)
                return;

            // Recorded before the command runs; this path passes isDialogAction false, so the
            // callback does not check the entry.
            formDialogModel.Actions.Add(relationshipViewModel.InstanceId);

            // The chosen parent's entity id becomes the deviance context of the create command.
            createCommand.SetDevianceContextEntityId(simpleElementViewModel, simpleElementViewModel.EntityId);

            // The callback receives the created view model and adds it to the relationship.
            createCommand.Execute(null, null, vm => AddRelationshipForNewItem(relationshipViewModel, vm, false));
        }

        
        /// <summary>
        /// Returns the relationship's create command for the given parent, the same lookup
        /// ExecuteGenericCommand uses.
        /// </summary>
        public static IGenericCreateViewWithDialogCommand GetCreateCommand(
            QueryRelationshipPropertyCreateCommandViewModel contextViewModel, 
            QueryRelationshipPropertyViewModel relationshipViewModel, 
            ViewModel simpleElementViewModel)
        {
            return relationshipViewModel.CommandsService.GetCreateCommand(simpleElementViewModel);
        }

        private void ExecuteFormCommand(
            QueryRelationshipPropertyCreateCommandViewModel contextViewModel, 
            QueryRelationshipPropertyViewModel referenceProperty, 
            ViewModel simpleElementViewModel)
        {
            //Only allow creation on if an accepted type was specified.
            if (string.IsNullOrWhiteSpace(contextViewModel.AcceptedEntityTypeName))
                return;

			FormDialogModel formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
			if (formDialogModel == null)
				return;

			FormDialogModel createFormDialogModel = GetFormDialogModel(formDialogModel, referenceProperty, contextViewModel, simpleElementViewModel);
            if (createFormDialogModel == null)
                return;

            // The InstanceId must be in Actions before the dialog can report a result, because the
            // callback below passes isDialogAction true and ignores results without that entry.
            formDialogModel.Actions.Add(referenceProperty.InstanceId);
            createFormDialogModel.ProcessResultAction = vm => AddRelationshipForNewItem(referenceProperty, vm, true);

            try
            {
                // The wait cursor is reset in the finally block, so an exception while showing the
                // dialog does not leave it set.
                ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait);
                // A missing layout falls back to a dialog container. Only the DocumentPane kind opens as a
                // floating pane.
                FormLayoutContainerKind containerKind = createFormDialogModel.Layout?.ContainerType ?? FormLayoutContainerKind.ModalDialog;
                if (containerKind == FormLayoutContainerKind.DocumentPane)
                {
					WpfViewService.PaneService.OpenFloatingPane(createFormDialogModel, false, containerKind);
				}
                else
                {
					ViewModelService.ViewService.ShowDialog(createFormDialogModel, null, contextViewModel, containerKind);
				}
			}
            finally
            {
                // Runs whether or not showing the dialog threw, so the create dialog's view model
                // is always removed from the factory.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(createFormDialogModel, true);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Builds the create dialog through a service operation on the parent's entity id. An
        /// AcceptedEntityTypeName that equals the artifact type name exactly (culture-invariant,
        /// case-sensitive) selects a QueryFormViewModel whose context stereotype falls back to the
        /// form's context stereotype. Any other name selects an EntityContextWithTagViewModel that
        /// gets only the accepted stereotype. AcceptedEntityTypeName must not be null, as
        /// ExecuteFormCommand ensures before calling.
        /// </summary>
        public static FormDialogModel GetFormDialogModel(
            FormDialogModel contextFormDialogModel,
            QueryRelationshipPropertyViewModel referenceProperty,
            QueryRelationshipPropertyCreateCommandViewModel contextViewModel, 
            ViewModel simpleElementViewModel)
        {
            bool isArtifact = contextViewModel.AcceptedEntityTypeName.Equals(ArtifactEntityFullTypeName, StringComparison.InvariantCulture);

            FormDialogModel createFormDialogModel;
            if (isArtifact)
            {
				QueryFormViewModel dialogViewModel = new QueryFormViewModel();
				dialogViewModel.Init(contextViewModel.FormId);
				dialogViewModel.ContextStereoTypeId = contextViewModel.AcceptedStereoTypeEntityId ?? contextViewModel.FormContextStereoTypeId;
				createFormDialogModel = ViewModelService.ExecuteOperation(ArtifactFormServiceId,
					                                                      ArtifactFormOpenFormOperationId,
					                                                      contextViewModel,
					                                                      simpleElementViewModel.EntityId,
					                                                      dialogViewModel,
					                                                      new List<ViewModel>(),
					                                                      false,
					                                                      null) as FormDialogModel;
			}
            else
            {
				EntityContextWithTagViewModel dialogViewModel = new EntityContextWithTagViewModel();
				dialogViewModel.Init(contextViewModel.FormId);
				dialogViewModel.AcceptedStereoTypeId = contextViewModel.AcceptedStereoTypeEntityId;
				createFormDialogModel = ViewModelService.ExecuteOperation(ElementFormServiceId,
					                                                                             ElementFormOpenFormOperationId,
					                                                                             contextViewModel,
					                                                                             simpleElementViewModel.EntityId,
					                                                                             dialogViewModel,
					                                                                             new List<ViewModel>(),
					                                                                             false,
					                                                                             null) as FormDialogModel;
            }

			createFormDialogModel.IsCreateOnReferencesControlDisabled = true;

            createFormDialogModel.VerifyFormExternalContext();
            // A WeakReference lets the dialog point back to its owner without keeping that view
            // model alive.
            createFormDialogModel.OwnerViewModel = new WeakReference(contextViewModel);
			createFormDialogModel.ContextEntityId = simpleElementViewModel.EntityId;
			// Saving goes through the same service that opened the dialog, using the matching
			// Create operation.
			createFormDialogModel.CustomSaveServiceId = isArtifact ? ArtifactFormServiceId : ElementFormServiceId;
			createFormDialogModel.CustomSaveOperationId = isArtifact ? ArtifactFormCreateOperationId : ElementFormCreateOperationId;

			// Example: with create access but the context entity outside the current session
			// context, the dialog still opens, but read-only.
			createFormDialogModel.IsReadOnly = !contextViewModel.HasCreateAccessKind || !CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(contextViewModel.EntityId);

            return createFormDialogModel;
        }

        /// <summary>
        /// Adds a created element to the relationship, but only when the relationship sits in a
        /// form dialog. For dialog results it also requires that the relationship's InstanceId is
        /// still in that dialog's Actions. The add is dispatched through the view service.
        /// </summary>
        public static void AddRelationshipForNewItem(QueryRelationshipPropertyViewModel rshipProperty, ViewModel createdElement, bool isDialogAction)
        {
			ViewModel topMostViewModel = rshipProperty.TopMostViewModel;
			FormDialogModel formDialogModel = topMostViewModel as FormDialogModel;
            if (formDialogModel == null)
                return;

			// A dialog result whose relationship entry is no longer in Actions is dropped instead
			// of being added.
			if (isDialogAction && !formDialogModel.Actions.Contains(rshipProperty.InstanceId))
				return;

			ViewModelService.ViewService.Dispatch(new Action(() => rshipProperty.AddItem(formDialogModel, createdElement)));
        }
    }
}
