/*
 * Lets a user pick the element that a form's reference control points to, and writes that choice
 * back into the control's single-valued relationship. Execute builds a selection dialog through
 * QueryDialog and shows it modally. On confirmation it hands the dialog to ProcessSelection, and
 * in every case it removes the dialog model from the view model factory afterwards. QueryDialog
 * prefers a browser-based dialog from SelectFromQueryHelper and otherwise falls back to
 * SelectReferenceService. ProcessSelection replaces the old relationship item with a new one, then
 * refreshes the layout's queried values for that reference by calling the form dialog service and
 * re-prefixing the returned keys with the relationship key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Command on a form reference control, placed at position 300 and requiring write access; it
    /// is usable only while the control is enabled and shows its select button.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class FormControlReferenceViewSelectRelationshipCommand
        : ViewModelCommand<FormControlReferenceViewModel>
    {
        /// <summary>
        /// Service and operation that GetQueriedPropertiesOfReference calls to fetch the requested
        /// property values of the newly referenced element.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
        private const string OperationId = "QueryElementReferenceProperties";

        public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
        {
            // A null result means QueryDialog could not find a relationship property and has
            // already reported the error, so no dialog is shown.
            ViewModel dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                // Only a true result counts as a confirmed selection; a cancelled dialog leaves
                // the relationship untouched.
                bool showDialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                if (showDialogResult)
                {
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // Runs in finally so the dialog model is released even if showing the dialog or
                // processing the selection throws.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        /// <summary>
        /// Only the two select-from-query dialog kinds get stereotype validation, checked in this
        /// order; any other dialog model, such as one from SelectReferenceService, or a null one,
        /// is left as is.
        /// </summary>
        private void SetupDialog(FormControlReferenceViewModel contextViewModel, ViewModel dialogModel)
        {
            QueryRelationshipPropertyViewModel queryRelationshipProp;
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out queryRelationshipProp))
            {
                return;
            }

            var queryModel = dialogModel as SelectFromQueryDialogModel;
            if (queryModel != null)
            {
                queryRelationshipProp.InitBrowserStereoTypeValidation(queryModel);
                return;
            }

            var hierarchicalModel = dialogModel as SelectFromHierarchicalQueryDialogModel;
            if (hierarchicalModel != null)
            {
                queryRelationshipProp.InitBrowserStereoTypeValidation(hierarchicalModel);
            }
        }

        public ViewModel QueryDialog(FormControlReferenceViewModel contextViewModel)
        {
            QueryRelationshipPropertyViewModel relationshipProp;
            // Without a query relationship property there is nothing to select for, so a localized
            // error is written to the output and null is returned.
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out relationshipProp))
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("FormDialog_Exception_RelationshipPropertyNotSet"));
                return null;
            }

            // The reference is single-valued: the one existing item sits in Targets when the
            // context is the source and in Sources otherwise. SingleOrDefault gives null when the
            // list is empty and throws if it holds more than one item.
            QueryRelationshipTargetViewModel relationship = relationshipProp.ContextIsSource
                ? relationshipProp.Targets.SingleOrDefault()
                : relationshipProp.Sources.SingleOrDefault();
            // Null when nothing is referenced yet; otherwise the currently referenced element,
            // which is passed to the fallback reference service.
            var referencedElemenId = relationship == null ? null : relationship.TargetEntityId;
            
            // When the top-most view model is not a FormDialogModel, both the context entity id
            // and the model are passed to the reference service as null.
            var topModel = contextViewModel.TopMostViewModel as FormDialogModel;

            // Generate user browser model. This may have been done earlier because form control was 'connected'. In that
            // case, do not use select relationship targets services.
            var dialogModel = SelectFromQueryHelper.QueryDialog(relationshipProp, contextViewModel, false);
            
            // Fallback path: the reference service is given the single accepted stereotype
            // hierarchy and id, plus a context chosen by ReferenceContext.
            if (dialogModel == null)
            {
                string stereotypeHierarchy = relationshipProp.GetUniqueAcceptedStereoTypeHierarchy();
                string stereotypeHierarchicalId = relationshipProp.GetUniqueAcceptedStereoTypeHierarchicalId();
                dialogModel = SelectReferenceService.QueryDialog(
                    referencedElemenId,
                    stereotypeHierarchy,
                    stereotypeHierarchicalId,
                    ReferenceContext(relationshipProp),
                    topModel == null ? null : topModel.ContextEntityId,
                    topModel);
            }

            // The caller never receives the dialog if setup throws, so it is removed from the
            // factory here before the exception is rethrown.
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                throw;
            }
        }

        /// <summary>
        /// Public so the selection step can run apart from Execute. It reads the same single
        /// existing item as QueryDialog, and the callback receives the chosen element id and name,
        /// with a null id meaning the reference was cleared.
        /// </summary>
        public void ProcessSelection(FormControlReferenceViewModel contextViewModel, ViewModel dialogModel)
        {
            QueryRelationshipPropertyViewModel relationshipProp;
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out relationshipProp))
            {
                return;
            }

            QueryRelationshipTargetViewModel relationship = relationshipProp.ContextIsSource
                ? relationshipProp.Targets.SingleOrDefault()
                : relationshipProp.Sources.SingleOrDefault();

            SelectReferenceService.ProcessSelection((id, name) =>
                                                    {
                                                        // EqualsIgnoreVersion treats another version of the
                                                        // same element as the same choice, so neither the
                                                        // relationship nor the layout values change.
                                                        if (relationship != null && relationship.TargetEntityId.EqualsIgnoreVersion(id))
                                                        {
                                                            // Same selection as before, no changes.
                                                            return;
                                                        }

                                                        // The old item is removed before a new one is added,
                                                        // which keeps the relationship at no more than one
                                                        // item.
                                                        if (relationship != null)
                                                        {
                                                            if (relationshipProp.ContextIsSource)
                                                            {
                                                                relationshipProp.RemoveItemFromTargets(relationship);
                                                            }
                                                            else
                                                            {
                                                                relationshipProp.RemoveItemFromSources(relationship);
                                                            }
                                                        }

                                                        // Keep track of the requested properties that are assigned to this relationship.
                                                        var parentLayout = GetParentLayout(contextViewModel);
                                                        // Returns only the layout's requested properties
                                                        // under this relationship, with the key prefix
                                                        // stripped; for key "Owner", "Owner.Name" becomes
                                                        // "Name" and "Title" is dropped.
                                                        var requestedPropertiesOfReference = GetRequestedPropertiesOfReference(parentLayout, relationshipProp);

                                                        var topModel = parentLayout.ParentViewModel as FormDialogModel;
                                                        // Clearing path: the names are re-prefixed ("Name"
                                                        // back to "Owner.Name") so they match the layout's
                                                        // keys, the values are cleared when a
                                                        // FormDialogModel is on top, and no new item is
                                                        // created.
                                                        if (id == null)
                                                        {
                                                            // When removing the element reference, append relationship key to the removed
                                                            // requested properties so that the ClearValuesExistingQueriedProperties function works correctly.
                                                            foreach (RequestedPropertyViewModel requestedProp in requestedPropertiesOfReference.RequestedProperties)
                                                            {
                                                                requestedProp.PropertyName = relationshipProp.Key + "." + requestedProp.PropertyName;
                                                            }

                                                            if (topModel != null)
                                                            {
                                                                QueriedPropertiesService.ClearValuesExistingQueriedProperties(parentLayout, topModel.Data, requestedPropertiesOfReference);
                                                            }

                                                            return;
                                                        }

                                                        // The new item goes into the same collection the old
                                                        // one was taken from, decided by ContextIsSource.
                                                        var newRelationship = relationshipProp.ContextIsSource
                                                            ? relationshipProp.CreateItemInTargets(true)
                                                            : relationshipProp.CreateItemInSources(true);
                                                        // IsCreated marks the item as new, so the remove
                                                        // command deletes it outright instead of only
                                                        // flagging it.
                                                        newRelationship.IsCreated = true;
                                                        // The item's key is the plain element id, while
                                                        // TargetEntityId keeps the full id used for the
                                                        // equality check on the next selection.
                                                        newRelationship.Key = id.Id;
                                                        newRelationship.TargetEntityId = id;
                                                        newRelationship.Name = name;

                                                        // Retrieve queried properties assigned to the reference and apply them
                                                        // to already existing queried properties that are retrieved from its parent layout.
                                                        var queriedProps = GetQueriedPropertiesOfReference(contextViewModel, id, requestedPropertiesOfReference, relationshipProp);
                                                        // When the service returns no result or the top
                                                        // model is not a FormDialogModel, the layout values
                                                        // are left as they were even though the relationship
                                                        // item has already been replaced.
                                                        if (queriedProps != null && topModel != null)
                                                        {
                                                            // The relationship key must be prepended to the non-queried requested
                                                            // properties before they are used for Clearing/Replacing the values in the parent layout.
                                                            foreach (RequestedPropertyViewModel requestedProp in requestedPropertiesOfReference.RequestedProperties)
                                                            {
                                                                requestedProp.PropertyName = relationshipProp.Key + "." + requestedProp.PropertyName;
                                                            }

                                                            // Old values under the relationship are cleared
                                                            // first, then the freshly queried, prefixed values
                                                            // are written in, so properties missing from the new
                                                            // result do not keep stale values.
                                                            QueriedPropertiesService.ClearValuesExistingQueriedProperties(parentLayout, topModel.Data, requestedPropertiesOfReference);
                                                            QueriedPropertiesService.ReplaceExistingQueriedProperties(parentLayout, topModel.Data, queriedProps);
                                                        }
                                                    },
                                                    dialogModel);

            // Raised after the selection service returns, including when the callback returned
            // early for an unchanged choice.
            contextViewModel.FirePropertyChangedForChangedTarget();
        }

        /// <summary>
        /// Returns the topmost FormControl that is a FormLayout, starting at the direct parent of the given 'formControl'.
        /// </summary>
        /// <param name="formControl">The FormControl to start at.</param>
        private FormLayoutViewModel GetParentLayout(FormControlViewModel formControl)
        {
            // A control that is itself a layout is returned directly; otherwise each parent is
            // checked in turn and the first layout found is returned.
            FormLayoutViewModel parentLayout = formControl as FormLayoutViewModel;
            while (parentLayout == null)
            {
                parentLayout = formControl.ParentViewModel as FormLayoutViewModel;
                if (parentLayout != null)
                {
                    break;
                }

                formControl = formControl.ParentViewModel as FormControlViewModel;
                if (formControl == null)
                {
                    // Reached when the chain of FormControlViewModel parents ends without any
                    // layout.
                    throw new Exception("Could not find parent layout of given FormControl.");
                }
            }

            return parentLayout;
        }

        /// <summary>
        /// Builds a fresh requested-properties view model holding only the layout entries that
        /// start with "&lt;key&gt;.", with that prefix removed, so the service can query them on
        /// the referenced element.
        /// </summary>
        private RequestedPropertiesViewModel GetRequestedPropertiesOfReference(FormLayoutViewModel formLayout, QueryRelationshipPropertyViewModel relationshipProp)
        {
            string prefix = relationshipProp.Key + ".";

            FormLayoutViewData formLayoutViewData = formLayout.GetViewData<FormLayoutViewData>();

            var filteredReqProps = formLayoutViewData.GetRequestedProperties(null);

            var requestedPropData = filteredReqProps.RequestedProperties.Items.ToList();
            // The items are copied to a list first so the collection can be cleared and refilled
            // while the copy is iterated.
            filteredReqProps.RequestedProperties.Items.Clear();

            foreach (var reqProp in requestedPropData)
            {
                if (reqProp.PropertyName.StartsWith(prefix))
                {
                    reqProp.PropertyName = reqProp.PropertyName.Substring(prefix.Length);

                    filteredReqProps.RequestedProperties.Items.Add(reqProp);
                }
            }

            // A new view model is initialised and filled from the filtered view data, and that
            // copy is returned.
            var requestedProperties = new RequestedPropertiesViewModel();
            requestedProperties.InitNew(null);
            requestedProperties.InternalCopyFromViewData(filteredReqProps);

            return requestedProperties;
        }

        private QueryPropertiesViewModel GetQueriedPropertiesOfReference(ViewModel contextViewModel, EntityId referencedElementId, RequestedPropertiesViewModel requestedProperties, QueryRelationshipPropertyViewModel relationshipProp)
        {
            string relationshipKeyPrefix = relationshipProp.Key + ".";

            // Queries the stripped property names on the referenced element; a result that is not
            // a QueryPropertiesViewModel yields null.
            var queriedPropsForReference = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, referencedElementId, requestedProperties, new List<ViewModel>(), false) as QueryPropertiesViewModel;
            if (queriedPropsForReference == null)
            {
                return null;
            }
          
            // Add Prefix to queried properties
            AddPropertyNamePrefix(queriedPropsForReference, relationshipKeyPrefix);

            return queriedPropsForReference;
        }

        /// <summary>
        /// Iterates the QueryPropertiesViewModel and adds the given prefix to its properties and relationship names.
        /// </summary>
        private static void AddPropertyNamePrefix(QueryPropertiesViewModel queriedPropsForReference, string prefix)
        {
            foreach (var queryProperty in queriedPropsForReference.Properties)
            {
                // For prefix "Owner.", key "Name" becomes "Owner.Name", matching how the layout
                // names the property; enum properties and relationships get the same treatment
                // below.
                queryProperty.Key = prefix + queryProperty.Key;
            }

            foreach (var queryEnumProperty in queriedPropsForReference.EnumProperties)
            {
                queryEnumProperty.Key = prefix + queryEnumProperty.Key;
            }

            foreach (var queryRelationship in queriedPropsForReference.Relationships)
            {
                queryRelationship.Key = prefix + queryRelationship.Key;
            }
        }

        /// <summary>
        /// Order matters: an organization context on the top-most form takes precedence over a
        /// project-user property, and everything else falls back to ElementOrActivity.
        /// </summary>
        private UserPropertyReferenceContext ReferenceContext(QueryRelationshipPropertyViewModel relationshipProp)
        {
            var topModel = relationshipProp.TopMostViewModel as FormDialogModel;
            if (topModel != null && topModel.ContextEntityId != null && topModel.ContextEntityId.ContextKind == ContextKind.Organization)
            {
                return UserPropertyReferenceContext.ElementFromOrganization;
            }

            if (relationshipProp.IsProjectUserContext)
            {
                return UserPropertyReferenceContext.ProjectUser;
            }

            return UserPropertyReferenceContext.ElementOrActivity;
        }

        /// <summary>
        /// Available from the context menu of a FormControlReference.
        /// </summary>
        public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            // A missing or non-boolean value becomes null, which makes the command unavailable.
            bool? isEnabled = contextViewModel.Properties["IsEnabled"].Value as bool?;
            bool? isSelectButtonVisible = contextViewModel.Properties["IsSelectButtonVisible"].Value as bool?;

            return isEnabled.HasValue && isEnabled.Value
                   && isSelectButtonVisible.HasValue && isSelectButtonVisible.Value;
        }

        private enum ExecutionContext
        {
            Unknown,
            ProjectUser,
            ElementOrActivity,
            ElementFromOrganization
        }
    }
}
