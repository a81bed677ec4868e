/*
 * Maps DocumentComposition entities to and from DocumentCompositionViewData. CopyFromEntity fills
 * the view data from an existing composition: ids and names of the linked client, server,
 * stereotype and position entities, plus who holds the lock on the child document and whether the
 * current user is admin for it. With no composition it only records the parent as owner.
 * CopyToEntity writes the element and position links back and saves them through the session. The
 * two CreateEntity overloads build a new composition under a Document, an element or a wrapped
 * entity, name it empty and give it the project's "DocumentComposition" stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices
{
    public class DocumentCompositionViewDataService : EntityViewDataServiceBase<DocumentCompositionViewData, DocumentComposition>
    {
        protected override void CopyFromEntity(RiaSession session, DocumentCompositionViewData resultViewData, object parentEntity, DocumentComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // There are two separate null checks on sourceEntity. The first derives lock and admin
            // data from the child document, and the second copies linked ids and names. A null
            // source skips both and falls to the else branch, which only sets the owner.
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    // The hierarchy is derived from the stereotype, so it stays unset when the
                    // composition has no stereotype.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }

                // LockedByUser stays unset when the lookup finds no user holding a lock on the
                // child document.
                DatabaseUser lockingUser = sourceEntity.ChildDocument.GetElementLockUser(session);
                if (lockingUser != null)
                {
                    resultViewData.LockedByUser = EntityService.GetEntityId(session, lockingUser);
                }

                DatabaseUser databaseUser = session.GetDatabaseUser();
                // The && short-circuits to false when the session has no database user, so the
                // admin check is never called with a null user.
                resultViewData.CurrentUserIsAdminForDocument = databaseUser != null && databaseUser.IsAdminInContextOfElement(session, sourceEntity.ChildDocument);
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.ClientElement);
                    resultViewData.ClientElementName = sourceEntity.ClientElement.Name;
                }

                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    // The id and the position number are copied together, so view data without an
                    // ElementPositionId keeps its default Position.
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ServerElement != null)
                {
                    // The display Name comes from the server element, not from the composition,
                    // which CreateEntity gives an empty name.
                    resultViewData.Name = sourceEntity.ServerElement.Name;
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.ServerElement);
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // Without a source entity, as when initializing view data for a composition
                    // not yet created, the parent's id is recorded as the owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, DocumentComposition targetEntity, DocumentCompositionViewData sourceViewData)
        {
            // View data with no position id gets a new ElementPosition that points back at this
            // composition. It is saved first so it has an id, and that id is written back into the
            // view data.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = new ElementPosition()
                {
                    Element = targetEntity, 
                    Position = sourceViewData.Position
                };
                session.SaveOrUpdate(targetEntity.ElementPosition);
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.ElementPosition);
           }

            // Both element links are replaced from the view data ids on every write, whether or
            // not they changed.
            targetEntity.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            targetEntity.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);

            // The id of the currently linked position, or null if there is none, is compared with
            // the view data's id to choose a branch below.
            EntityId currentTargetElementPositionViewDataId = targetEntity.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);

            // There are three outcomes. A different id, ignoring version, relinks the composition.
            // An id equal both ignoring version and by == updates the number in place. An id equal
            // only when version is ignored throws a conflict.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.ElementPosition = null;
            }
            else
            if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentTargetElementPositionViewDataId))
            {
                // Relinks the composition to the position the view data names, replacing the
                // current link.
                targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else
            if (currentTargetElementPositionViewDataId == sourceViewData.ElementPositionId)
            {
                // The linked position is unchanged, so only its number is taken from the view data
                // and saved.
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            }
            else
            {
                // The ids match apart from version, which is reported as an EntityVersionConflict
                // to the caller.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The composition itself is saved last, after any new or updated position.
            session.SaveOrUpdate(targetEntity);
        }

        protected override DocumentComposition CreateEntity(RiaSession session, object parentEntity, DocumentCompositionViewData sourceViewData)
        {
            // The two-argument overload sets the parent link according to the parent's runtime
            // type.
            DocumentComposition result = CreateEntity(session, parentEntity);
            // The name is left empty because the view data shows the server element's name
            // instead.
            result.Name = string.Empty;
            result.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            result.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);


            // Each new composition gets the stereotype named "DocumentComposition", looked up
            // through the session's project.
            result.StereoType = session.GetProject().GetStereoTypeByName(session, "DocumentComposition");

            session.SaveOrUpdate(result);

            return result;
        }

        protected override DocumentComposition CreateEntity(RiaSession session, object parentEntity)
        {
            DocumentComposition result = null;

            // The type checks run in order and the first match wins. A parent matching none of
            // them leaves the result null.
            if (parentEntity is Document)
            {
                Document parentAsDocument = (Document)parentEntity;
                result = new DocumentComposition();
                result.ParentAsDocument = parentAsDocument;
            }
            else if (parentEntity is IElement)
            {
                IElement parentAsElement = (IElement)parentEntity;
                result = new DocumentComposition();
                result.Parent = parentAsElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses on the inner instance, so the
                // branches above decide the parent link.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
