/*
 * Maps a Form, or one of its revisions, to the form edit dialog's view data, and writes edited
 * dialog data back to a Form. Reading copies the name, the command menu settings, the context
 * stereo type and query instance ids, and a nested element state; the live-entity read also loads
 * per-user tab settings. Writing first normalises the view data based on the context hierarchy and
 * usage kind, then copies it to the entity, resolves the query instance and saves.
 * AfterCopyToEntity resets default-form flags, and CreateEntity attaches new forms to a package or
 * element.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class FormEditDialogDataService : EntityAndRevisionViewDataServiceBase<FormEditDialogData, Form, FormRevision>
    {
        /// <summary>
        /// Fills the dialog from a live form. When sourceEntity is null (a new form), only the
        /// owner id and an initialised element state are set, and both come from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormEditDialogData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            var databaseUser = session.GetDatabaseUser();
            // Tab positions are looked up for the current database user and keyed by the view-data
            // type. CopyToEntity writes them back under the same type key.
            var tabPositionSettingsResult = CoreComponent.CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
            resultViewData.TabPositionSettings = tabPositionSettingsResult;


            // CopyToEntity later tests this hierarchy string with EndsWith to decide whether to
            // clear the create-command settings.
            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
            {
                resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
            }

            // This default applies to new forms. When a form exists, it is overwritten with the
            // entity's UsageKind below.
            resultViewData.FormUsageKind = FormUsageKind.EditElementProperties;

            if (sourceEntity != null)
            {
                // Grandchild counts for the form's own id are fetched only at depth 1.
                if (depth == 1)
                {
                    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsDefault = sourceEntity.IsDefault;
                resultViewData.EditCommandIsTopLevelCommandInContextMenu = sourceEntity.EditCommandIsTopLevelCommandInContextMenu;
                resultViewData.CreateCommandIsTopLevelCommandInContextMenu = sourceEntity.CreateCommandIsTopLevelCommandInContextMenu;
                resultViewData.CreateCommandContextMenuGroupName = sourceEntity.CreateCommandContextMenuGroupName;
                resultViewData.EditCommandContextMenuGroupName = sourceEntity.EditCommandContextMenuGroupName;
                resultViewData.CreateCommandContextMenuWeight = sourceEntity.CreateCommandContextMenuWeight;
                resultViewData.EditCommandContextMenuWeight = sourceEntity.EditCommandContextMenuWeight;
                resultViewData.CreateCommandLocalizations = sourceEntity.CreateCommandLocalizations;
                resultViewData.EditCommandLocalizations = sourceEntity.EditCommandLocalizations;
                resultViewData.CreateCommandIcon = sourceEntity.CreateCommandIcon;
                resultViewData.EditCommandIcon = sourceEntity.EditCommandIcon;
                resultViewData.FormUsageKind = sourceEntity.UsageKind;
                resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.ContextQueryInstance != null)
                {
                    resultViewData.ContextQueryInstanceId = EntityService.GetEntityId(session, sourceEntity.ContextQueryInstance);
                    resultViewData.ContextQueryInstanceName = sourceEntity.ContextQueryInstance.Name;
                }

                // The element state is queried from this same form and entity type, with depth and
                // filter unchanged.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
        }
            else
            {
                // A new form takes its owner id from the parent, if one was given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // The element state is initialised from the parent instead of queried, because
                // there is no form to read it from.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Copies the same fields from a FormRevision. Unlike the live path, it sets no tab
        /// settings, no owner id and no default usage kind, and it leaves Element unset when the
        /// revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormEditDialogData resultViewData, object parentEntity, FormRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
            {
                resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsDefault = sourceEntity.IsDefault;
                resultViewData.EditCommandIsTopLevelCommandInContextMenu = sourceEntity.EditCommandIsTopLevelCommandInContextMenu;
                resultViewData.CreateCommandIsTopLevelCommandInContextMenu = sourceEntity.CreateCommandIsTopLevelCommandInContextMenu;
                resultViewData.CreateCommandContextMenuGroupName = sourceEntity.CreateCommandContextMenuGroupName;
                resultViewData.EditCommandContextMenuGroupName = sourceEntity.EditCommandContextMenuGroupName;
                resultViewData.CreateCommandContextMenuWeight = sourceEntity.CreateCommandContextMenuWeight;
                resultViewData.EditCommandContextMenuWeight = sourceEntity.EditCommandContextMenuWeight;
                resultViewData.CreateCommandLocalizations = sourceEntity.CreateCommandLocalizations;
                resultViewData.EditCommandLocalizations = sourceEntity.EditCommandLocalizations;
                resultViewData.CreateCommandIcon = sourceEntity.CreateCommandIcon;
                resultViewData.EditCommandIcon = sourceEntity.EditCommandIcon;
                resultViewData.FormUsageKind = sourceEntity.UsageKind;
                resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                if (sourceEntity.ContextQueryInstance != null)
                {
                    resultViewData.ContextQueryInstanceId = EntityService.GetEntityId(session, sourceEntity.ContextQueryInstance);
                    resultViewData.ContextQueryInstanceName = sourceEntity.ContextQueryInstance.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
            }
        }

        /// <summary>
        /// The steps before the field copies modify sourceViewData itself, so the normalised values
        /// are the ones copied onto the form.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Form targetEntity, FormEditDialogData sourceViewData)
        {
            // Only a form that is not yet persisted gets an empty layout; an existing form keeps
            // its layout.
            if (!targetEntity.IsEntityPersistent)
            {
                targetEntity.FormLayout = string.Empty; //Default layout for new Forms
            }

            CoreComponent.CoreServices.Utils.SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            // If the context hierarchy ends with any of the supported relationship hierarchies,
            // the create-command settings are stored as false, null and weight 0. A null or empty
            // hierarchy skips this step.
            if (!string.IsNullOrEmpty(sourceViewData.ContextStereoTypeHierarchy) && Constants.FormStereoTypeFilters.SupportedRelationshipStereoTypeHierarchies.Any(hierarchy => sourceViewData.ContextStereoTypeHierarchy.EndsWith(hierarchy)))
            {
                sourceViewData.CreateCommandIsTopLevelCommandInContextMenu = false;
                sourceViewData.CreateCommandIcon = null;
                sourceViewData.CreateCommandLocalizations = null;
                sourceViewData.CreateCommandContextMenuGroupName = null;
                sourceViewData.CreateCommandContextMenuWeight = 0;
            }

            // Query-filter forms take the global QueryInstance stereo type as their context,
            // replacing whatever the dialog sent. If no such stereo type exists, the context id
            // and name are cleared.
            if (sourceViewData.FormUsageKind == FormUsageKind.EditQueryFilter)
            {
                IStereoType queryInstanceStereoType = session.GetGlobalStereoTypeByType(typeof(QueryInstance));
                if (queryInstanceStereoType != null)
                {
                    sourceViewData.ContextStereoTypeId = EntityService.GetEntityId(session, queryInstanceStereoType);
                    sourceViewData.ContextStereoTypeName = queryInstanceStereoType.Name;
                }
                else
                {
                    sourceViewData.ContextStereoTypeId = null;
                    sourceViewData.ContextStereoTypeName = null;
                }
            }

            targetEntity.Name = sourceViewData.Name;
            // The stereo type is resolved only after the normalisation above. For EditQueryFilter
            // this means it is the global QueryInstance stereo type, or whatever a lookup with a
            // null id returns.
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            targetEntity.IsDefault = sourceViewData.IsDefault;
            targetEntity.EditCommandIsTopLevelCommandInContextMenu = sourceViewData.EditCommandIsTopLevelCommandInContextMenu;
            targetEntity.CreateCommandIsTopLevelCommandInContextMenu = sourceViewData.CreateCommandIsTopLevelCommandInContextMenu;
            targetEntity.CreateCommandContextMenuGroupName = sourceViewData.CreateCommandContextMenuGroupName;
            targetEntity.EditCommandContextMenuGroupName = sourceViewData.EditCommandContextMenuGroupName;
            targetEntity.CreateCommandContextMenuWeight = sourceViewData.CreateCommandContextMenuWeight;
            targetEntity.EditCommandContextMenuWeight = sourceViewData.EditCommandContextMenuWeight;
            targetEntity.CreateCommandLocalizations = sourceViewData.CreateCommandLocalizations;
            targetEntity.EditCommandLocalizations = sourceViewData.EditCommandLocalizations;
            targetEntity.CreateCommandIcon = sourceViewData.CreateCommandIcon;
            targetEntity.EditCommandIcon = sourceViewData.EditCommandIcon;
            targetEntity.UsageKind = sourceViewData.FormUsageKind;
            targetEntity.FormExecutionKind = sourceViewData.FormExecutionKind;

            // This is the form's current query instance id, or null if none is set; it is compared
            // below with the dialog's id.
            EntityId queryInstanceEntityId = targetEntity.ContextQueryInstance == null ? null : EntityService.GetEntityId(session, targetEntity.ContextQueryInstance);

            // There are four outcomes. A null dialog id detaches the query instance. An id that
            // differs even ignoring version loads and attaches that instance. An id equal by ==
            // renames and saves the existing instance. An id that matches only when version is
            // ignored throws an entity-version conflict.
            if (sourceViewData.ContextQueryInstanceId == null)
            {
                targetEntity.ContextQueryInstance = null;
            }
            else if (!sourceViewData.ContextQueryInstanceId.EqualsIgnoreVersion(queryInstanceEntityId))
            {
                targetEntity.ContextQueryInstance = EntityService.QueryEntity<QueryInstance>(session, sourceViewData.ContextQueryInstanceId);
            }
            else if (queryInstanceEntityId == sourceViewData.ContextQueryInstanceId)
            {
                // This is the only branch that writes the dialog's query instance name back; that
                // instance is saved separately from the form.
                targetEntity.ContextQueryInstance.Name = sourceViewData.ContextQueryInstanceName;

                session.SaveOrUpdate(targetEntity.ContextQueryInstance);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The element state is applied only when the dialog sent one.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // The form is saved last, so the version-conflict throw above exits before this call
            // is reached.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates an unsaved form attached to its parent. A package becomes the form's Package, an
        /// element adds the form to its owned elements, and a domain wrapper is unwrapped and
        /// handled recursively. IPackage is checked first, so a parent that is both a package and
        /// an element is treated as a package; any other parent yields null.
        /// </summary>
        protected override Form CreateEntity(RiaSession session, object parentEntity)
        {
            Form targetEntity = null;

            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                targetEntity = new Form();
                targetEntity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                targetEntity = new Form();
                element.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // In the case that we are in the context of a wrapped entity, get the target entity
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }

        /// <summary>
        /// Runs after the copy, so it sees the UsageKind just written. Query-filter forms call
        /// ResetQueryInstanceDefaultForms; all other forms reset the IsDefault flags among forms of
        /// their context stereo type, passing this form and its element context.
        /// </summary>
        protected override void AfterCopyToEntity(RiaSession session, Form targetEntity, FormEditDialogData sourceViewData)
        {
            if (targetEntity.UsageKind == FormUsageKind.EditQueryFilter)
            {
                targetEntity.ResetQueryInstanceDefaultForms();
            }
            else
            {
                targetEntity.ContextStereoType.ResetIsDefaultForForms(session, targetEntity, targetEntity.GetElementContext());
            }
        }
    }
}
