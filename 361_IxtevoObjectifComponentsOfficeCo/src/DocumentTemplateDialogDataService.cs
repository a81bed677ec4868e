/*
 * Maps document templates and their revisions to and from the dialog's view data. CopyFromEntity
 * fills the view data from an existing template, or seeds only the owner id and a fresh element
 * view from the parent when there is no template yet. CreateEntity attaches a new template to its
 * parent; its overload with view data then sets defaults and a stereotype, saves and flushes.
 * CopyToEntity gives a child template a position after its siblings, writes the edited fields and
 * element view back, and saves. Tab position settings are read per database user on load and
 * written back on save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentTemplateDialogDataService : EntityAndRevisionViewDataServiceBase
        <DocumentTemplateDialogData, DocumentTemplate, DocumentTemplateRevision>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentTemplateDialogData resultViewData, object parentEntity, DocumentTemplate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            var user = session.GetDatabaseUser();
            // Tab positions are looked up for the current database user and the concrete view data
            // type, so they are filled even when there is no source template.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are looked up, keyed by the template's entity id, only when
                // the requested depth is exactly 1.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // The view data receives the content identifier held by the template, not the
                // template content itself.
                resultViewData.TemplateContent = sourceEntity.TemplateContentIdentifier;
                resultViewData.DataFormat = sourceEntity.DataFormat;
                

                // Without a context stereotype, both context fields keep their defaults.
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId =
                        EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                // The ElementViewData service fills the element-level part from the same template,
                // passing the same depth and filter through.
                resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, 
                    sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // A template that does not exist yet has no Owner of its own, so the parent's id
                // is used as the owner id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // The element part is initialised from the parent instead of queried, because
                // there is no element to read from.
                resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session,
                    parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, DocumentTemplate targetEntity,
            DocumentTemplateDialogData sourceViewData)
        {
            // A position is assigned only once, and only to templates nested under a parent
            // template; templates under a package or element keep a null position.
            if (targetEntity.ElementPosition == null)
            {
                if (targetEntity.ParentTemplate != null)
                {
                    long maxPosition = 0;
                    // Scans the parent's owned elements for the highest position, skipping those
                    // without one; for example, positions 3, 7 and none give 7, so the new
                    // template gets 8, and with no positioned siblings it gets 1.
                    for (int i = 0; i < targetEntity.ParentTemplate.OwnedElements.Count; i++)
                    {
                        if ((targetEntity.ParentTemplate.OwnedElements[i].ElementPosition != null) && (targetEntity.ParentTemplate.OwnedElements[i].ElementPosition.Position > maxPosition))
                            maxPosition = targetEntity.ParentTemplate.OwnedElements[i].ElementPosition.Position;
                    }

                    ElementPosition newPosition = new ElementPosition
                    {
                        Position = maxPosition + 1
                    };
                    targetEntity.ElementPosition = newPosition;
                }
            }

            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            // The context stereotype is reloaded from the view data's id on every save, replacing
            // whatever the template held.
            targetEntity.ContextStereoType =
                EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);

            targetEntity.DataFormat = sourceViewData.DataFormat;

            // When the dialog sends no element view, element-level fields are left as they are.
            if (sourceViewData.ElementView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementView);
            }

            session.SaveOrUpdate(targetEntity);

        }

        /// <summary>
        /// Chooses how the new template is attached by the parent's type; the checks run in this
        /// order, so a parent that matches more than one type takes the first matching branch, and
        /// a parent that matches none yields null.
        /// </summary>
        protected override DocumentTemplate CreateEntity(RiaSession session, object parentEntity)
        {
            DocumentTemplate newTemplate = null;

            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newTemplate = new DocumentTemplate();
                // Under a package the template is linked through its Package property rather than
                // through an owned-elements list.
                newTemplate.Package = package;
            }
            else if (parentEntity is DocumentTemplate)
            {
                var templateParent = (DocumentTemplate)parentEntity;
                newTemplate = new DocumentTemplate();
                newTemplate.ParentTemplate = templateParent;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                newTemplate = new DocumentTemplate();
                // For a plain element, the template is added to the element's owned elements.
                parentElement.AddItemToOwnedElements(newTemplate);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the same type checks are run again on the wrapped
                // instance.
                newTemplate = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newTemplate;
        }

        protected override DocumentTemplate CreateEntity(RiaSession session, object parentEntity, DocumentTemplateDialogData sourceViewData)
        {
            // The parent-only overload attaches the template first; the fields below are then
            // filled as defaults for a new record.
            DocumentTemplate newTemplate = CreateEntity(session, parentEntity);
            newTemplate.Name = sourceViewData.Name;
            newTemplate.DataFormat = string.Empty;
            newTemplate.TemplateKind = DocumentTemplateKind.FormScreenDetails;
            newTemplate.Checksum = string.Empty;

            // A stereotype id chosen in the element view takes precedence; otherwise the project's
            // stereotype named "DocumentTemplate" is looked up.
            if (sourceViewData.ElementView != null && sourceViewData.ElementView.StereoTypeId != null)
            {
                newTemplate.StereoType =
                    EntityService.QueryEntity<IStereoType>(session, sourceViewData.ElementView.StereoTypeId);
            }
            else
            {
                newTemplate.StereoType = session.GetProject()
                    .GetStereoTypeByName(session, "DocumentTemplate");
            }
           
            session.SaveOrUpdate(newTemplate);
            // Flushes right after saving, so the new template's pending changes are written out
            // before it is returned.
            session.Flush();
            return newTemplate;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision, but sets no tab settings and no owner id,
        /// does nothing when the revision is null, and queries the element view without an entity
        /// type.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DocumentTemplateDialogData resultViewData,
            object parentEntity, DocumentTemplateRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.TemplateContent = sourceEntity.TemplateContentIdentifier;
                resultViewData.DataFormat = sourceEntity.DataFormat;

                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId =
                        EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }

                resultViewData.ElementView =
                    ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
