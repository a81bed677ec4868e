/*
 * Maps DocumentTemplateComposition entities to and from their view data for the entity view data
 * service base class. CopyFromEntity fills in ids, names, position, stereotype hierarchy, lock
 * owner and an admin flag, and also copes with a missing source entity. CopyToEntity writes the
 * client and server elements and the element position back and saves through the RiaSession. The
 * two CreateEntity overloads build a composition attached to its parent: one dispatches on the
 * parent type, the other also sets the elements and the "DocumentTemplateComposition" stereotype
 * and saves it.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    using CoreComponent.CoreExtensions;

    using EntityComponent.Entities;

    using EntityComponent.EntityExtensions;

    using RiaFramework.RiaFilter;
    using RiaFramework.RiaServices;

    using ServiceComponent.ServerExtensions;

    using Filter = RiaFramework.RiaFilter.Filter;

    public class DocumentTemplateCompositionViewDataService : EntityViewDataServiceBase<OfficeCoreViewDatas.DocumentTemplateCompositionViewData, DocumentTemplateComposition>
    {
        /// <summary>
        /// sourceEntity may be null; in that case only OwnerEntityId is filled, taken from
        /// parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, OfficeCoreViewDatas.DocumentTemplateCompositionViewData resultViewData, object parentEntity, DocumentTemplateComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // The lock reported is the child template's lock, not the composition's.
            var userLockingChildTemplate = sourceEntity?.ChildTemplate.GetElementLockUser(session);
            if (userLockingChildTemplate != null)
            {
                resultViewData.LockedByUser = session.GetEntityId(userLockingChildTemplate);
            }

            var databaseUser = session.GetDatabaseUser();
            // False when there is no database user or no source entity; otherwise admin rights are
            // judged in the context of the child template.
            resultViewData.CurrentUserIsAdminForDocument = databaseUser != null && sourceEntity != null && databaseUser.IsAdminInContextOfElement(session, sourceEntity.ChildTemplate);

            if (sourceEntity != null)
            {
                if (sourceEntity.ClientElement != null)
                {
                    resultViewData.ClientElementId = session.GetEntityId(sourceEntity.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.ClientElement.Name;
                }

                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.ElementPosition);
                    // Both the position entity id and its number are sent, so an edit can update
                    // the number on the same entity.
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ServerElement != null)
                {
                    resultViewData.Name = sourceEntity.ServerElement.Name;
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.ServerElement);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a composition not yet created, the owner id comes from the parent.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, DocumentTemplateComposition targetEntity, OfficeCoreViewDatas.DocumentTemplateCompositionViewData sourceViewData)
        {
            // With no position id in the view data, a new ElementPosition is created and saved,
            // and its id is written back into the view data, so the id comparison below finds it
            // and keeps it.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = new ElementPosition { Element = targetEntity, Position = sourceViewData.Position };
                session.SaveOrUpdate(targetEntity.ElementPosition);
                sourceViewData.ElementPositionId = session.GetEntityId(targetEntity.ElementPosition);
            }

            // Client and server elements are always replaced by the entities queried for the ids
            // in the view data.
            targetEntity.ClientElement = session.QueryEntity<IElement>(sourceViewData.ClientElementId);
            targetEntity.ServerElement = session.QueryEntity<IElement>(sourceViewData.ServerElementId);

            // Id of the position now attached, compared with the incoming id below.
            var existingElementPositionId = targetEntity.ElementPosition == null ? null : session.GetEntityId(targetEntity.ElementPosition);
            // Reached with a null id only if GetEntityId returned null for the position created
            // above.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else
            {
                // An id naming a different entity, ignoring version, attaches that other position
                // entity.
                if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(existingElementPositionId))
                {
                    targetEntity.ElementPosition = session.QueryEntity<ElementPosition>(sourceViewData.ElementPositionId);
                }
                else if (existingElementPositionId == sourceViewData.ElementPositionId)
                {
                    // Same entity, and the ids are also equal under ==, including version: the
                    // number is updated in place and saved.
                    targetEntity.ElementPosition.Position = sourceViewData.Position;
                    session.SaveOrUpdate(targetEntity.ElementPosition);
                }
                else
                {
                    // The ids match when the version is ignored but are not equal under ==, so the
                    // incoming copy is treated as a version conflict and a MultiUserException is
                    // raised.
                    throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
                }
            }

            // The composition is saved after its position has been settled.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds through the parent-based overload, then sets an empty name, both elements and the
        /// stereotype looked up by name in the current project, and saves. If that overload returns
        /// null for an unsupported parent, the Name assignment throws NullReferenceException.
        /// </summary>
        protected override DocumentTemplateComposition CreateEntity(RiaSession session, object parentEntity, OfficeCoreViewDatas.DocumentTemplateCompositionViewData sourceViewData)
        {
            var composition = CreateEntity(session, parentEntity);
            composition.Name = string.Empty;
            composition.ClientElement = session.QueryEntity<IElement>(sourceViewData.ClientElementId);
            composition.ServerElement = session.QueryEntity<IElement>(sourceViewData.ServerElementId);
            composition.StereoType = session.GetProject().GetStereoTypeByName(session, "DocumentTemplateComposition");
            session.SaveOrUpdate(composition);
            return composition;
        }

        /// <summary>
        /// Dispatches on the parent type: DocumentTemplate sets ParentAsDocumentTemplate, IElement
        /// sets Parent, a wrapper is unwrapped and tried again, and anything else gives null. A
        /// null parent fails at GetType.
        /// </summary>
        protected override DocumentTemplateComposition CreateEntity(RiaSession session, object parentEntity)
        {
            DocumentTemplateComposition result = null;
            if (parentEntity is DocumentTemplate)
            {
                var template = (DocumentTemplate)parentEntity;
                result = new DocumentTemplateComposition();
                result.ParentAsDocumentTemplate = template;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new DocumentTemplateComposition();
                result.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses with the wrapped instance, so a wrapper around a DocumentTemplate or an
                // IElement ends in one of the branches above.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
