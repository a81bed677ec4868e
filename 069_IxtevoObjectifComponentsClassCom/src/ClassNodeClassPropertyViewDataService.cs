/*
 * Maps class properties to and from their view data, following the same steps as the class event
 * service. Reads copy the name and the type, position and stereotype references as ids and display
 * values, from either a live property or a revision. Writes are refused when the client's version
 * is stale, and otherwise save the name, type and stereotype. New properties are attached to a
 * class, another element or the instance inside a wrapper.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// ClassViewData service class
    /// </summary>
    public class ClassNodeClassPropertyViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeClassPropertyViewData, IClassProperty, IClassPropertyRevision>
    {
        /// <summary>
        /// A null property is the aggregation case: only OwnerEntityId is set, and only when
        /// parentEntity is present.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               ClassNodeClassPropertyViewData resultViewData,
                                               object parentEntity,
                                               IClassProperty sourceEntity,
                                               Type entityType,
                                               int depth,
                                               System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Element attributes
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The hierarchy is computed only when a stereotype is set, so a property without
                // one keeps the default StereoTypeHierarchy.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
                if (sourceEntity.ElementPosition != null)
                {
                    // The position entity's id and its Position value are copied together, so both
                    // stay default when ElementPosition is null.
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    // This is the only place a property's owner reaches the view data; revisions
                    // carry no owner id.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            // Aggregation
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        /// <summary>
        /// The version comparison guards against overwriting changes another user saved after this
        /// view data was read.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
                                             IClassProperty targetEntity,
                                             ClassNodeClassPropertyViewData sourceViewData)
        {
            // Check the EntityVersion.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // ElementPosition and Owner are not written back, so a client cannot move or re-parent
            // a property through this method.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Type = session.QueryEntity<IType>(sourceViewData.TypeId);
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            // Saving happens only after all three fields are assigned, and never when the version
            // check fails.
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Returns null when the parent is neither an IClass, an IElement nor a wrapper, so callers
        /// receive no entity in that case.
        /// </summary>
        protected override IClassProperty CreateEntity(RiaSession session,
                                                       object parentEntity)
        {
            IClassProperty targetEntity = null;
            if (parentEntity is IClass classParentEntity)
            {
                targetEntity = new IClassProperty();
                // A class parent is linked through Parent, while a general element parent adds the
                // property to its owned elements.
                targetEntity.Parent = classParentEntity;
            }
            else if (parentEntity is IElement elementParentEntity)
            {
                targetEntity = new IClassProperty();
                elementParentEntity.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The unwrapped instance is tested again by this method; a wrapper whose instance
                // matches none of the tests gives null.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return targetEntity;
        }
        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision, but a null revision sets nothing, not even
        /// an owner id taken from the parent.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       ClassNodeClassPropertyViewData resultViewData,
                                                       object parentEntity,
                                                       IClassPropertyRevision sourceEntity,
                                                       int depth,
                                                       System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Element attributes
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
        public ClassNodeClassPropertyViewDataService() :
            base()
        {
        }

    }
}
