/*
 * Extension methods that find the references control in a form dialog that shows a query
 * relationship property, and add selected elements to that property as new relationship items. A
 * call enters through AddItem or AddItems on the relationship property, which looks up the
 * matching FormControlReferencesViewModel and hands off to the control-level AddItems. That method
 * drops elements already linked, creates one item per remaining element on the side opposite the
 * context, and copies name and stereotype data onto each item by reflection. It then calls the
 * form dialog service once for all created items and copies the returned additional properties,
 * enum properties and relationships onto the items whose element matches.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    public static class FormControlReferencesExtensions
    {
        private const string PropertyName = "Property";
        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation to fetch
        /// initial values for newly created items.
        /// </summary>
        private const string DialogModelServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
        private const string QueryRshipModelOperationId = "QueryRelationshipProperties";

        /// <summary>
        /// Gets the forms control references view model for the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The forms control references view model for the context</returns>
        public static FormControlReferencesViewModel GetFormControlReferencesViewModel(this QueryRelationshipTargetViewModel context)
        {
            // Walks up from a target to its parent; if the parent is not a
            // QueryRelationshipPropertyViewModel, the result is null.
            return (context?.ParentViewModel as QueryRelationshipPropertyViewModel)?.GetFormControlReferencesViewModel();
        }

        /// <summary>
        /// Gets the forms control references view model for the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The forms control references view model for the context</returns>
        public static FormControlReferencesViewModel GetFormControlReferencesViewModel(this QueryRelationshipPropertyViewModel context)
        {
            // Only a property whose top-most view model is a FormDialogModel can be resolved; any
            // other root yields null.
            var model = context?.TopMostViewModel as FormDialogModel;
            if (model == null)
            {
                return null;
            }

            // Searches the dialog layout for references controls and returns the first whose
            // "Property" entry holds this same property view model, or null if none does.
            return model.Layout.GetAllChildren(true).OfType<FormControlReferencesViewModel>().FirstOrDefault(c => c.Properties[PropertyName].Value == context);
        }

        /// <summary>
        /// Adds the item to the referrers control.
        /// </summary>
        /// <param name="queryRelationshipProperty">The query relationship property model.</param>
        /// <param name="formDialogModel">The form dialog model.</param>
        /// <param name="selectedElement">The selected element.</param>
        public static void AddItem(this QueryRelationshipPropertyViewModel queryRelationshipProperty, FormDialogModel formDialogModel, ViewModel selectedElement)
        {
            if (queryRelationshipProperty == null || formDialogModel == null || selectedElement == null)
            {
                return;
            }

            // The single element is wrapped in a new list because the downstream AddItems removes
            // rejected entries from the list it receives.
            queryRelationshipProperty.AddItems(formDialogModel, new List<ViewModel> { selectedElement });
        }

        /// <summary>
        /// Adds the item to the referrers control.
        /// </summary>
        /// <param name="queryRelationshipProperty">The query relationship property model.</param>
        /// <param name="formDialogModel">The form dialog model.</param>
        /// <param name="selectedElements">The selected elements.</param>
        public static void AddItems(this QueryRelationshipPropertyViewModel queryRelationshipProperty, FormDialogModel formDialogModel, IList<ViewModel> selectedElements)
        {
            // A null selection list is not checked here; the control-level AddItems returns early
            // on it.
            if (queryRelationshipProperty == null || formDialogModel == null)
            {
                return;
            }

            // If no matching control is found, this call runs on a null receiver, which is allowed
            // for an extension method and makes the control-level AddItems return at once.
            queryRelationshipProperty.GetFormControlReferencesViewModel().AddItems(queryRelationshipProperty, formDialogModel, selectedElements);
        }


        /// <summary>
        /// Adds the items to the referrers control.
        /// </summary>
        /// <param name="formControlReferencesViewModel">The form control referencesview model.</param>
        /// <param name="formDialogModel">The form dialog model.</param>
        /// <param name="queryRelationshipProperty">The query relationship property model.</param>
        /// <param name="selectedElements">The selected elements.</param>
        public static void AddItems(this FormControlReferencesViewModel formControlReferencesViewModel, QueryRelationshipPropertyViewModel queryRelationshipProperty, FormDialogModel formDialogModel, IList<ViewModel> selectedElements)
        {
            if (formControlReferencesViewModel == null || queryRelationshipProperty == null || formDialogModel == null)
            {
                return;
            }

            if (selectedElements == null || selectedElements.Count == 0)
            {
                return;
            }

            //Task139214 Avoid adding an object and it's corresponding Revision.
            var availableIds = (queryRelationshipProperty.ContextIsSource ? queryRelationshipProperty.Targets : queryRelationshipProperty.Sources)
                .Where(i => i.TargetEntityId != null)
                .Select(e => e.TargetEntityId.Id)
                .ToHashSet();
            // Iterates a copy because entries are removed from selectedElements itself, and this
            // also changes the caller's list. Removing while enumerating the original list would
            // throw.
            foreach (var selectedElement in selectedElements.ToList())
            {
                // Elements without an entity ID, or whose ID is already on the relationship side
                // being filled, are discarded. Example: Targets hold IDs {A, B} and the selection
                // is [B, C], so B is removed and C stays.
                if (selectedElement.EntityId == null || availableIds.Contains(selectedElement.EntityId.Id))
                {
                    selectedElements.Remove(selectedElement);
                }
            }
            if (selectedElements.Count == 0)
            {
                return;
            }


            List<QueryRelationshipTargetViewModel> createdItems = new List<QueryRelationshipTargetViewModel>();
            foreach (var selectedElement in selectedElements)
            {
                // Task 120401
                if (selectedElement.EntityId == null || availableIds.Contains(selectedElement.EntityId.Id))
                {
                    continue;
                }
                // Recording the ID before creating the item keeps later duplicates in this loop
                // from producing a second item.
                availableIds.Add(selectedElement.EntityId.Id);


                // When the context is the source, the new item goes into Targets; otherwise it
                // goes into Sources. This is the same side whose IDs were collected above.
                var newItem = queryRelationshipProperty.ContextIsSource ? queryRelationshipProperty.CreateItemInTargets(true) : queryRelationshipProperty.CreateItemInSources(true);
                newItem.Key = selectedElement.EntityId.Id;
                newItem.TargetEntityId = selectedElement.EntityId;
                newItem.TypeName = selectedElement.GetType().FullName;
                // The selected element's type is only known at runtime, so Name and StereoTypeName
                // are read by reflection and cast to string.
                var nameProperty = selectedElement.GetType().GetProperty("Name");
                var stereoTypeNameProperty = selectedElement.GetType().GetProperty("StereoTypeName");
                var stereoTypeHierarchyProperty = selectedElement.GetType().GetProperty(nameof(QueryRelationshipTargetViewModel.StereoTypeHierarchy));
                newItem.Name = (string)nameProperty.GetValue(selectedElement, null);
                newItem.StereoTypeName = (string)stereoTypeNameProperty.GetValue(selectedElement, null);
                // StereoTypeHierarchy is optional on the selected type; when the type lacks it,
                // the item gets null.
                newItem.StereoTypeHierarchy = stereoTypeHierarchyProperty != null ? (string)selectedElement.GetType().GetProperty(nameof(QueryRelationshipTargetViewModel.StereoTypeHierarchy)).GetValue(selectedElement, null) : null;


                // The current development state is copied only when the execution context is
                // ElementOrActivity.
                if (ReferencesControlSelectParentExtension.GetExecutionContext(queryRelationshipProperty, formDialogModel) == ReferencesControlSelectParentExtension.ExecutionContext.ElementOrActivity)
                {
                    newItem.SetCurrentStateProperties(selectedElement);
                }

                newItem.IsCreated = true;
                // Each new item becomes the selection in turn, so after the loop the control
                // selects the last item created.
                formControlReferencesViewModel.SelectedRelationship = newItem;
                createdItems.Add(newItem);
            }
            // Raises change notification for the control's bindable properties so the UI shows the
            // new items and selection.
            formControlReferencesViewModel.FireBindablePropertiesChanged();


            // dialog model service to get initial values
            if (createdItems.Count == 0)
            {
                return;
            }

            // Uses the dialog's selection reference for this control (matched by control name). If
            // there is none, a freshly initialised FormReferenceViewModel is passed to the service
            // instead.
            var formReference = formDialogModel.ChildFormReferences.FirstOrDefault(reference => reference.ControlName == formControlReferencesViewModel.Name && reference.ReferenceKind == FormReferenceKind.Selection);
            if (formReference == null)
            {
                formReference = new FormReferenceViewModel();
                formReference.InitNew(null);
            }

            // The dialog's context entity is wrapped in an ElementViewModel so the service
            // receives it as the source alongside the relationship property.
            var sourceViewModel = new ElementViewModel();
            sourceViewModel.Init(formDialogModel.ContextEntityId, null);
            // The result is cast with as, so any other return type is treated like null and no
            // additional properties are applied.
            var result = ViewModelService.ExecuteOperation(DialogModelServiceId, QueryRshipModelOperationId, formReference, new ViewModel[] { queryRelationshipProperty, sourceViewModel }, new ViewModel[0], false, null) as QueryRelationshipPropertiesViewModel;
            if (result == null)
            {
                return;
            }

            foreach (var createdItem in createdItems)
            {
                // Matching ignores version, so query properties returned for any version of an
                // element's ID still apply to the created item.
                var queryProperties = result.QueryProperties.FirstOrDefault(props => props.ContextElementId.EqualsIgnoreVersion(createdItem.TargetEntityId));
                if (queryProperties != null)
                {
                    createdItem.SetAdditionalProperties(queryProperties.Properties);
                    createdItem.SetAdditionalEnumProperties(queryProperties.EnumProperties);
                    createdItem.SetAdditionalRelationships(queryProperties.Relationships);
                }
            }

        }

        /// <summary>
        /// Sets the current state properties to the new item (development state).
        /// </summary>
        /// <param name="newItem">The new item.</param>
        /// <param name="selectedElement">The selected element.</param>
        private static void SetCurrentStateProperties(this QueryRelationshipTargetViewModel newItem, ViewModel selectedElement)
        {
            // Read by reflection because not every selected type exposes CurrentElementStateView.
            // When it is missing, null or of another type, CurrentStateId keeps its existing
            // value.
            var propertyInfo = selectedElement.GetType().GetProperty("CurrentElementStateView");
            if (propertyInfo != null)
            {
                var currentElementStateView = propertyInfo.GetValue(selectedElement, null) as CurrentElementStateViewModel;
                if (currentElementStateView != null)
                {
                    newItem.CurrentStateId = currentElementStateView.CurrentStateId;
                }
            }
        }
    }
}
