/*
 * Maps OwnsRelationship entities and their revisions to OwningStakeholdersViewData, which flattens
 * the relationship's weight, server element, source stakeholder (id, identifier, name, stereotype)
 * and owning stakeholder into ids and strings. Reading a live entity also sets the owner id;
 * reading a revision does not. CopyToEntity writes values back, filling defaults the entity lacks,
 * and edits the source stakeholder's identifier and name when it is unchanged. A version mismatch
 * on that stakeholder raises a multi-user conflict. CreateEntity builds a new relationship
 * attached to its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class OwningStakeholdersViewDataService : EntityAndRevisionViewDataServiceBase<OwningStakeholdersViewData, OwnsRelationship, OwnsRelationshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, OwningStakeholdersViewData resultViewData, object parentEntity, OwnsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Weight = sourceEntity.Weight;

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }

                // Stakeholder and stereotype fields are filled only when a source stakeholder
                // exists; otherwise they keep their defaults.
                if (sourceEntity.SourceStakeholder != null)
                {
                    resultViewData.SourceStakeholderId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder);
                    resultViewData.SourceStakeholderIdentifier = sourceEntity.SourceStakeholder.Identifier;
                    resultViewData.SourceStakeholderName = sourceEntity.SourceStakeholder.Instance.Name;

                    if (sourceEntity.SourceStakeholder.Instance.StereoType != null)
                    {
                        resultViewData.StakeholderStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder.Instance.StereoType);
                        resultViewData.StakeholderStereoTypeName = sourceEntity.SourceStakeholder.Instance.StereoType.Name;
                    }
                }
                if (sourceEntity.Stakeholder != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
                }
            }
            else
            {
                // With no relationship, only the owner id is set, taken from the parent entity.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, OwnsRelationship targetEntity, OwningStakeholdersViewData sourceViewData)
        {
            // For a new relationship whose owner is a Goal, the view data's ServerElementId is
            // overwritten with the owner id. The Goal is matched by comparing the owner id's type
            // name to the Goal type's full name. The overwrite makes the later ServerElement
            // assignment pick up the Goal.
            if (targetEntity.IsEntityTransient && sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(Goal).FullName)
            {
                sourceViewData.ServerElementId = sourceViewData.OwnerEntityId;
            }

            // Fills defaults the entity lacks: an empty name, the global stereotype for this
            // entity type, and an owning stakeholder resolved from the source stakeholder id.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }
            if (targetEntity.Stakeholder == null)
            {
                targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.SourceStakeholderId);
            }

            targetEntity.Weight= sourceViewData.Weight;
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
            
            // The current source stakeholder's id, or null when there is none, is compared below
            // against the incoming id.
            var sourceId = (targetEntity.SourceStakeholder == null)
               ? null
               : EntityService.GetEntityId(session, targetEntity.SourceStakeholder);

            // There are four cases. A null incoming id clears the source. An id for a different
            // entity, ignoring version, loads that stakeholder. An id that is also equal under ==
            // keeps the stakeholder and saves the edited identifier and name onto it. An id
            // matching apart from version but failing == throws an EntityVersionConflict.
            if (sourceViewData.SourceStakeholderId == null)
            {
                targetEntity.SourceStakeholder = null;
            }
            else if (!sourceViewData.SourceStakeholderId.EqualsIgnoreVersion(sourceId))
            {
                targetEntity.SourceStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.SourceStakeholderId);
            }
            else if (sourceId == sourceViewData.SourceStakeholderId)
            {
               targetEntity.SourceStakeholder.Identifier = sourceViewData.SourceStakeholderIdentifier;
               targetEntity.SourceStakeholder.Instance.Name = sourceViewData.SourceStakeholderName;
               session.SaveOrUpdate(targetEntity.SourceStakeholder);
            }
            else
            {
               throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
           
            // The relationship is saved after any change to the source stakeholder has been
            // applied.
            session.SaveOrUpdate(targetEntity);
        }

        protected override OwnsRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            OwnsRelationship result = null;
            // Parent types are tested in order, so a Stakeholder parent becomes the owner before
            // the generic IElement test is reached. Unmatched types give null, and a wrapper is
            // unwrapped and tested again.
            if (parentEntity is Stakeholder)
            {
                Stakeholder by = (Stakeholder)parentEntity;
                result = new OwnsRelationship(session);
                result.Stakeholder = by;
            }
            else if (parentEntity is IElement)
            {
                IElement packageableElement = (IElement)parentEntity;
                result = new OwnsRelationship(session);
                result.Instance.Parent = packageableElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        
        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision, but leaves OwnerEntityId unset and does
        /// nothing when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, OwningStakeholdersViewData resultViewData, object parentEntity, OwnsRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Weight = sourceEntity.Weight;

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }

                if (sourceEntity.SourceStakeholder != null)
                {
                    resultViewData.SourceStakeholderId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder);
                    resultViewData.SourceStakeholderIdentifier = sourceEntity.SourceStakeholder.Identifier;
                    resultViewData.SourceStakeholderName = sourceEntity.SourceStakeholder.Instance.Name;

                    if (sourceEntity.SourceStakeholder.Instance.StereoType != null)
                    {
                        resultViewData.StakeholderStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder.Instance.StereoType);
                        resultViewData.StakeholderStereoTypeName = sourceEntity.SourceStakeholder.Instance.StereoType.Name;
                    }
                }
            }
        }
    }
}
