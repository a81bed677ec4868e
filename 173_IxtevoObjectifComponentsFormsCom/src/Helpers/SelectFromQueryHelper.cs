/*
 * Builds dialogs that let a user pick relationship targets from the rows of a query configured on
 * a form's display reference. QueryDialog finds that reference for the control inside the top-most
 * form dialog and, depending on which query id is set, takes either the flat path or the
 * hierarchical one. Each path filters the relationship's available target types, picks the type
 * that matches the query's context entity, and loads the dialog model through ViewModelService. It
 * then prunes the rows: those with the wrong stereotype, entries that are already linked when
 * duplicates are not allowed, and rows from another project context. The remaining rows are made
 * read-only and their child rows are removed. Configuration and load failures are reported through
 * OutputProvider, and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers
{
    internal static class SelectFromQueryHelper
    {
        /// <summary>
        /// Target types with either of these entity type names are matched by stereotype hierarchy
        /// instead of by type name.
        /// </summary>
        private const string ArtifactTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
        private const string ArtifactRelationshipTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship";

        /// <summary>
        /// Localization keys for the messages reported when loading a dialog model throws.
        /// </summary>
        private static readonly string OpenQuerySelectFromQueryDialogModelFailed = "FormDialog_QuerySelectFromQueryDialogModel_Failed";
        private static readonly string OpenHierarchicalQuerySelectFromQueryDialogModelFailed = "FormDialog_HierarchicalQuerySelectFromQueryDialogModel_Failed";
        /// <summary>
        /// Returns null when the control is not inside a form dialog or has no display reference
        /// with its name, and also when that reference has neither query id. The flat query id is
        /// tested first, so it wins when both ids are set.
        /// </summary>
        public static ViewModel QueryDialog(QueryRelationshipPropertyViewModel relationshipProp, FormControlViewModel contextViewModel, bool isMultiSelect, params EntityId[] entriesToHide)
        {
            FormDialogModel formDialog = contextViewModel?.TopMostViewModel as FormDialogModel;
            if (formDialog == null)
                return null;

            FormReferenceViewModel existingReferenceControl = formDialog.ChildFormReferences.FirstOrDefault(reference => reference.ControlName == contextViewModel.Name && reference.ReferenceKind == FormReferenceKind.Display);

            if (existingReferenceControl == null)
                return null;

            if (existingReferenceControl.QueryInstanceId != null)
                return InitSelectFromQueryDialog(relationshipProp, contextViewModel, 
                    existingReferenceControl, isMultiSelect, entriesToHide);

            if (existingReferenceControl.HierarchicalQueryId != null)
                return InitSelectFromHierarchicalQueryDialog(relationshipProp, contextViewModel, 
                    existingReferenceControl, isMultiSelect, entriesToHide);

            return null;
        }

        private static SelectFromQueryDialogModel InitSelectFromQueryDialog(QueryRelationshipPropertyViewModel relationshipProp, FormControlViewModel contextViewModel, 
            FormReferenceViewModel existingReferenceControl, bool isMultiSelect, params EntityId[] entriesToHide)
        {
            // Guards against a reference that has no flat query id; QueryDialog already checks
            // this before calling.
            if(existingReferenceControl.QueryInstanceId == null)
                return null;

            IList<QueryRelationshipAvailableTargetTypeModel> availableTargetTypes =
                GetValidRelationshipTargetForQuery(relationshipProp);

            // With no usable target type there is nothing to match the query against, so the
            // method returns null without reporting anything.
            if (availableTargetTypes.Count == 0)
                return null;

            QueryRelationshipAvailableTargetTypeModel validTargetType;
            // If no target type fits the query's context entity, the query is misconfigured for
            // this relationship; an error that names the query is reported instead of opening the
            // dialog.
            if (!TryGetValidTargetTypeForQuery(relationshipProp, availableTargetTypes,
                    existingReferenceControl.QueryContextEntityTypeFullName,
                    existingReferenceControl.QueryContextEntityStereoTypeHierarchy, out validTargetType))
            {
                string errorMessage = GetNotValidQueryErrorMessage(relationshipProp, availableTargetTypes, false,
                    existingReferenceControl.QueryInstanceName);
                OutputProvider.Instance.AddMessage(MessageType.Error, errorMessage);
                return null;
            }

            // Starts as null because the catch block does not return: after a load failure is
            // reported and logged, the null check below ends the method.
            SelectFromQueryDialogModel selectFromQueryDialogModel = null;
            try
            {
                selectFromQueryDialogModel = ViewModelService.QueryViewModel<SelectFromQueryDialogModel>(
                   existingReferenceControl.QueryInstanceId,
                   0,
                   null);
            }
            catch (Exception exception)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(OpenQuerySelectFromQueryDialogModelFailed), LocalizationService.Localize(exception.Message));
                ErrorProvider.Instance.LogError(LocalizationService.Localize(OpenQuerySelectFromQueryDialogModelFailed), exception);
            }

            if (selectFromQueryDialogModel == null)
                return null;

            selectFromQueryDialogModel.IsMultiSelection = isMultiSelect;
            // Resetting is disabled whenever multi-selection is on.
            selectFromQueryDialogModel.IsResetDisabled = isMultiSelect;

            if (selectFromQueryDialogModel.QueryGridView != null)
            {
                // The rows are copied with ToList because removing items during the loop changes
                // the collection.
                foreach (var row in selectFromQueryDialogModel.QueryGridView.Rows.ToList())
                {
                    // A row is dropped if its stereotype hierarchy does not match the accepted
                    // one. It is also dropped if it matches an entry to hide, ignoring version,
                    // and the relationship forbids several links to the same target.
                    if ((!IsElementStereoTypeHierarchyValid(validTargetType.AcceptedStereoTypeHierarchy, row.StereoTypeHierarchy) || (!relationshipProp.AllowsMultipleRelationshipsToTarget && entriesToHide.Any(entry => row.EntityId.EqualsIgnoreVersion(entry)))))
                        selectFromQueryDialogModel.QueryGridView.RemoveItemFromRows(row);
                }

                // The context entity is the top-most view model's own entity, or its owner entity
                // when it has none.
                EntityId contextEntityId = (contextViewModel.TopMostViewModel?.EntityId ?? contextViewModel.TopMostViewModel?.OwnerEntityId);
                if (contextEntityId != null)
                {
                    // Rows are limited to the same context id only in project context; rows
                    // without an entity id are kept.
                    if (contextEntityId.ContextKind == ContextKind.Project)
                    {
                        foreach (var row in selectFromQueryDialogModel.QueryGridView.Rows.ToList())
                        {
                            if (row.EntityId != null &&
                                row.EntityId.ContextId != contextEntityId.ContextId)
                            {
                                selectFromQueryDialogModel.QueryGridView.RemoveItemFromRows(row);
                            }
                        }
                    }
                }
            }

            if (selectFromQueryDialogModel.QueryGridView != null)
            {
                // Rows and their detail rows are marked read-only before RemoveDetailRows empties
                // the detail lists.
                SetRowsReadOnly(selectFromQueryDialogModel);
                RemoveDetailRows(selectFromQueryDialogModel);
            }

            return selectFromQueryDialogModel;
        }

        /// <summary>
        /// Every top-level row and each of its detail rows is given read access; every row must
        /// carry an EntityId, because it is dereferenced without a check.
        /// </summary>
        private static void SetRowsReadOnly(SelectFromQueryDialogModel dialogModel)
        {
            foreach (var row in dialogModel.QueryGridView.Rows)
            {
                row.EntityId.ElementAccessKind = AccessKind.Read;
                if (row.DetailGridRows != null)
                {
                    foreach (var detailRow in row.DetailGridRows)
                    {
                        detailRow.EntityId.ElementAccessKind = AccessKind.Read;
                    }
                }
            }
        }

        /// <summary>
        /// Empties each row's detail list so that only top-level rows remain; each list is copied
        /// first because removal changes it.
        /// </summary>
        private static void RemoveDetailRows(SelectFromQueryDialogModel dialogModel)
        {
            foreach (var row in dialogModel.QueryGridView.Rows)
            {
                if (row.DetailGridRows == null)
                    continue;

                foreach (var childRow in row.DetailGridRows.ToList())
                {
                    row.RemoveItemFromDetailGridRows(childRow);
                }
            }
        }

        private static SelectFromHierarchicalQueryDialogModel InitSelectFromHierarchicalQueryDialog(QueryRelationshipPropertyViewModel relationshipProp, FormControlViewModel contextViewModel, 
            FormReferenceViewModel existingReferenceControl, bool isMultiSelect, params EntityId[] entriesToHide)
        {
            if (existingReferenceControl.HierarchicalQueryId == null)
                return null;

            IList<QueryRelationshipAvailableTargetTypeModel> availableTargetTypes =
                GetValidRelationshipTargetForQuery(relationshipProp);

            if (availableTargetTypes.Count == 0)
                return null;

            QueryRelationshipAvailableTargetTypeModel validTargetType;
            if (!TryGetValidTargetTypeForQuery(relationshipProp, availableTargetTypes,
                    existingReferenceControl.QueryContextEntityTypeFullName,
                    existingReferenceControl.QueryContextEntityStereoTypeHierarchy, out validTargetType))
            {
                string errorMessage = GetNotValidQueryErrorMessage(relationshipProp, availableTargetTypes, true,
                    existingReferenceControl.HierarchicalQueryName);
                OutputProvider.Instance.AddMessage(MessageType.Error, errorMessage);
                return null;
            }

            // Not set to null up front, because here the catch block returns directly, unlike in
            // the flat path.
            SelectFromHierarchicalQueryDialogModel selectFromHierarchicalQueryDialogModel;
            try
            {
                selectFromHierarchicalQueryDialogModel = ViewModelService.QueryViewModel<SelectFromHierarchicalQueryDialogModel>(
                   existingReferenceControl.HierarchicalQueryId,
                   0,
                   null);
            }
            catch (Exception exception)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(OpenHierarchicalQuerySelectFromQueryDialogModelFailed), LocalizationService.Localize(exception.Message));
                ErrorProvider.Instance.LogError(LocalizationService.Localize(OpenHierarchicalQuerySelectFromQueryDialogModelFailed), exception);
                return null;
            }

            if (selectFromHierarchicalQueryDialogModel == null)
                return null;

            selectFromHierarchicalQueryDialogModel.IsMultiSelection = isMultiSelect;
            selectFromHierarchicalQueryDialogModel.IsResetDisabled = isMultiSelect;

            HierarchicalQueryGridViewModel hierarchicalQueryGridView = selectFromHierarchicalQueryDialogModel.HierarchicalQueryGridView;
            // Without a grid, the dialog is returned as loaded, with no filtering and no read-only
            // marking.
            if (hierarchicalQueryGridView == null)
                return selectFromHierarchicalQueryDialogModel;

            // Puts the grid into select-with-query mode and passes the multi-select choice on to
            // it.
            hierarchicalQueryGridView.IsSelectWithQuery = true;
            hierarchicalQueryGridView.IsMultiSelectionWithQuery = isMultiSelect;

            // As in the flat dialog, entries to hide are removed only when the relationship
            // forbids several links to the same target.
            RemoveRows(hierarchicalQueryGridView, row => !IsElementStereoTypeHierarchyValid(validTargetType.AcceptedStereoTypeHierarchy, row.StereoTypeHierarchy) ||
                                                         (!relationshipProp.AllowsMultipleRelationshipsToTarget && entriesToHide.Any(entry => row.EntityId.EqualsIgnoreVersion(entry))));

            var property = contextViewModel.TopMostViewModel;
            // The same project-context rule as in the flat dialog: rows from another context id
            // are removed.
            EntityId contextEntityId = property?.EntityId ?? property?.OwnerEntityId;

            if (contextEntityId != null && contextEntityId.ContextKind == ContextKind.Project)
            {
                RemoveRows(hierarchicalQueryGridView, row => row.EntityId != null && 
                                                             row.EntityId.ContextId != contextEntityId.ContextId);
                
            }

            // Child rows are removed before read-only marking, so the recursive SetRowsReadOnly
            // only reaches the rows that are left.
            RemoveChildRows(hierarchicalQueryGridView);

            // Every column is made read-only, as well as every row.
            foreach (var column in selectFromHierarchicalQueryDialogModel.HierarchicalQueryGridView.Columns)
            {
                column.ReadOnly = true;
            }

            SetRowsReadOnly(selectFromHierarchicalQueryDialogModel.HierarchicalQueryGridView.Rows);


            return selectFromHierarchicalQueryDialogModel;
        }

        /// <summary>
        /// The predicate is applied to a snapshot of the rows, so removals do not disturb the loop.
        /// </summary>
        private static void RemoveRows(HierarchicalQueryGridViewModel hierarchicalQueryGridView,
            Func<HierarchicalQueryRowViewModel, bool> predicate)
        {
            foreach (var row in hierarchicalQueryGridView.Rows.ToList())
            {
                if (!predicate(row))
                    continue;
                
                hierarchicalQueryGridView.RemoveItemFromRows(row);
            }
        }

        private static void RemoveChildRows(HierarchicalQueryGridViewModel hierarchicalQueryGridView)
        {
            foreach (var row in hierarchicalQueryGridView.Rows)
            {
                foreach (var detailGridRow in row.Rows.ToList())
                {
                    row.RemoveItemFromRows(detailGridRow);
                }
            }
        }

        /// <summary>
        /// Recurses only into rows whose lazy children are loaded, so subtrees that are not loaded
        /// are left alone; a null collection ends the recursion.
        /// </summary>
        private static void SetRowsReadOnly(ReadOnlyObservableCollection<HierarchicalQueryRowViewModel> rows)
        {
            if (rows == null) return;

            foreach (var row in rows)
            {
                row.EntityId.ElementAccessKind = AccessKind.Read;
                if (row.AreLazyChildrenLoaded)
                {
                    SetRowsReadOnly(row.Rows);
                }
            }
        }

        /// <summary>
        /// The first match in list order wins. Artifact and ArtifactRelationship targets match only
        /// when their stereotype hierarchy equals the query's context hierarchy exactly; other
        /// targets match when their type name equals the query's context type. For example, with
        /// targets [Artifact "A|B", X] and a query context of type X, the first target is skipped
        /// and X is returned.
        /// </summary>
        private static bool TryGetValidTargetTypeForQuery(QueryRelationshipPropertyViewModel relationshipProp,
            IList<QueryRelationshipAvailableTargetTypeModel> availableTargetTypes, string queryContextEntityType,
            string queryContextStereoTypeHierarchy, out QueryRelationshipAvailableTargetTypeModel validTarget)
        {
            validTarget = null;
            foreach (var availableTargetType in availableTargetTypes)
            {
                string acceptedEntityTypeName = availableTargetType.AcceptedEntityTypeName;
                if (acceptedEntityTypeName == ArtifactTypeName ||
                    acceptedEntityTypeName == ArtifactRelationshipTypeName)
                {
                    if (availableTargetType.AcceptedStereoTypeHierarchy != queryContextStereoTypeHierarchy)
                        continue;
                    validTarget = availableTargetType;
                    return true;
                }

                if (availableTargetType.AcceptedEntityTypeName == queryContextEntityType)
                {
                    validTarget = availableTargetType;
                    return true;
                }
            }

            return false;
        }

        private static string GetNotValidQueryErrorMessage(QueryRelationshipPropertyViewModel relationshipProperty,
            IList<QueryRelationshipAvailableTargetTypeModel> availableTargetTypes, bool isHierarchicalQuery,
            string queryName)
        {
            // Any count other than one gets the "Multiple" message, which names only the query;
            // both callers return earlier when there are no targets, so in practice this case
            // means two or more targets.
            if (availableTargetTypes.Count != 1)
            {
                return !isHierarchicalQuery
                    ? GetLocalizedMessage("FormDialog_QuerySelectFromQueryDialogModel_NotCorrectlyConfiguredMultiple|" +
                                          queryName)
                    : GetLocalizedMessage(
                        "FormDialog_HierarchicalQuerySelectFromQueryDialogModel_NotCorrectlyConfiguredMultiple|" +
                        queryName);
            }

            // Each message is a pipe-joined string of message key, query name and accepted type,
            // which is passed to LocalizationService through GetLocalizedMessage.
            string acceptedEntityTypeName = availableTargetTypes[0].AcceptedEntityTypeName;
            if (acceptedEntityTypeName == ArtifactTypeName ||
                acceptedEntityTypeName == ArtifactRelationshipTypeName)
            {
                // Only the first pipe-separated segment of the accepted hierarchy goes into the
                // message; for example "Req|Base" contributes "Req".
                var acceptedStereoTypeHierarchy = availableTargetTypes[0].AcceptedStereoTypeHierarchy.Split('|');
                return !isHierarchicalQuery
                    ? GetLocalizedMessage("FormDialog_QuerySelectFromQueryDialogModel_NotCorrectlyConfigured|" +
                                          queryName + "|" + acceptedStereoTypeHierarchy[0])
                    : GetLocalizedMessage(
                        "FormDialog_HierarchicalQuerySelectFromQueryDialogModel_NotCorrectlyConfigured|" + queryName + "|" +
                        acceptedStereoTypeHierarchy[0]);
            }

            // For other types, the accepted type name is added with the "_METALOCALIZATIONKEY_"
            // prefix instead of as plain text.
            string metalocalizedAcceptedType =
                GetMetaLocalizationString(GetAcceptedTypeFullName(relationshipProperty));
            return !isHierarchicalQuery
                ? GetLocalizedMessage("FormDialog_QuerySelectFromQueryDialogModel_NotCorrectlyConfigured|" + queryName +
                                      "|" + metalocalizedAcceptedType)
                : GetLocalizedMessage("FormDialog_HierarchicalQuerySelectFromQueryDialogModel_NotCorrectlyConfigured|" + queryName +
                                      "|" + metalocalizedAcceptedType);
        }

        /// <summary>
        /// Valid when the element's hierarchy equals the accepted one or ends with "|" followed by
        /// it. For example, accepted "B|C" accepts "A|B|C" but rejects "XB|C". An empty value on
        /// either side rejects the element.
        /// </summary>
        private static bool IsElementStereoTypeHierarchyValid(string relationshipStereoTypeHierarchy,
            string elementStereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(relationshipStereoTypeHierarchy))
                return false;

            if (string.IsNullOrEmpty(elementStereoTypeHierarchy))
                return false;

            if (relationshipStereoTypeHierarchy == elementStereoTypeHierarchy)
                return true;

            return elementStereoTypeHierarchy.EndsWith("|" + relationshipStereoTypeHierarchy);
        }

        private static string GetAcceptedTypeFullName(QueryRelationshipPropertyViewModel relationshipProp)
        {
            // Falls back to the property's TypeName when no unique accepted entity type name comes
            // back.
            var fullTypeName = relationshipProp.GetUniqueAcceptedEntityTypeName();
            return !string.IsNullOrEmpty(fullTypeName) ? fullTypeName : relationshipProp.TypeName;
        }

        /// <summary>
        /// Keeps the non-null targets that can be matched against a query: Artifact-kind targets
        /// need a stereotype hierarchy, all others need a non-empty entity type name.
        /// </summary>
        private static IList<QueryRelationshipAvailableTargetTypeModel> GetValidRelationshipTargetForQuery(
            this QueryRelationshipPropertyViewModel relationshipProp)
        {
            IList<QueryRelationshipAvailableTargetTypeModel> result = new List<QueryRelationshipAvailableTargetTypeModel>();
            foreach (var target in relationshipProp.AvailableTargetTypes)
            {
                if(target == null)
                    continue;


                string acceptedEntityTypeName = target.AcceptedEntityTypeName;
                if (acceptedEntityTypeName == ArtifactTypeName ||
                    acceptedEntityTypeName == ArtifactRelationshipTypeName)
                {
                    if (string.IsNullOrEmpty(target.AcceptedStereoTypeHierarchy))
                        continue;
                    result.Add(target);
                }
                else if (!string.IsNullOrEmpty(target.AcceptedEntityTypeName))
                {
                    result.Add(target);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false when an Artifact-kind accepted type has no unique stereotype hierarchy, or
        /// when both the accepted type and the hierarchy are empty; in every other case it returns
        /// true.
        /// </summary>
        private static bool IsAnyRelationshipTargetValidForQuery(this QueryRelationshipPropertyViewModel relationshipProp)
        {
            string acceptedType = GetAcceptedTypeFullName(relationshipProp);
            if (acceptedType == ArtifactTypeName ||
                acceptedType == ArtifactRelationshipTypeName)
            {
                if (string.IsNullOrEmpty(relationshipProp.GetUniqueAcceptedStereoTypeHierarchy()))
                    return false;
            }
            else if (string.IsNullOrEmpty(acceptedType) && string.IsNullOrEmpty(relationshipProp.GetUniqueAcceptedStereoTypeHierarchy()))
            {
                return false;
            }
            return true;
        }

        private static string GetLocalizedMessage(string stringToLocalize)
        {
            // Adds the "_MESSAGE_|" prefix before the whole pipe-joined string is handed to
            // LocalizationService.
            string localizationWithMetalocalization = "_MESSAGE_|" + stringToLocalize;
            return LocalizationService.Localize(localizationWithMetalocalization);
        }

        private static string GetMetaLocalizationString(string metaLocalizationValue)
        {
            // Marks a type name with the "_METALOCALIZATIONKEY_" prefix so that it is embedded in
            // messages in that form instead of as a plain name.
            return "_METALOCALIZATIONKEY_" + metaLocalizationValue;
        }
    }
}
