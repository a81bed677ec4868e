/*
 * Maps class events to and from the view data a client edits, with a generic base class driving
 * the calls. Reading fills the view data from a live event or from a stored revision of one,
 * turning each referenced type, position and stereotype into an id plus a display value. Writing
 * compares the version the client saw with the entity's current version before copying the name,
 * type and stereotype back and saving. Creation attaches a new event to its parent, unwrapping
 * wrapped parents first.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// ClassViewData service class
    /// </summary>
    public class ClassNodeClassEventViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeClassEventViewData, IClassEvent, IClassEventRevision>
    {
        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is filled, taken from parentEntity if
        /// there is one, and every other field keeps its default.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               ClassNodeClassEventViewData resultViewData,
                                               object parentEntity,
                                               IClassEvent sourceEntity,
                                               Type entityType,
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
                    // Each reference becomes an EntityService id paired with a display value, so
                    // the view data holds no entity objects; a null reference leaves both fields
                    // at their defaults.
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
                if (sourceEntity.Owner != null)
                {
                    // Owner is copied only in this method; CopyFromEntityRevision never sets
                    // OwnerEntityId.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            // Aggregation
            else
            {
                // With neither an event nor a parent, the view data is returned with nothing set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        /// <summary>
        /// Stale data is rejected first: if the entity's version differs from the Version the
        /// client read, the exception is thrown before any field is changed.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
                                             IClassEvent targetEntity,
                                             ClassNodeClassEventViewData sourceViewData)
        {
            // Check the EntityVersion.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            // Only the name, type and stereotype are written; the position and owner ids in the
            // view data are ignored.
            targetEntity.Name = sourceViewData.Name;
            // Type and stereotype are fetched again by id in the current session, not taken as
            // objects from the client.
            targetEntity.Type = session.QueryEntity<IType>(sourceViewData.TypeId);
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// The type tests run in order, so a parent that is an IClass gets the Parent assignment
        /// even if it is also an IElement. A parent matching none of the three tests gives null.
        /// </summary>
        protected override IClassEvent CreateEntity(RiaSession session,
                                                    object parentEntity)
        {
            IClassEvent targetEntity = null;
            if (parentEntity is IClass classParentEntity)
            {
                targetEntity = new IClassEvent();
                targetEntity.Parent = classParentEntity;
            }
            else if (parentEntity is IElement elementParentEntity)
            {
                targetEntity = new IClassEvent();
                elementParentEntity.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes back through the same tests; for example, a wrapper
                // around a class yields an event whose Parent is that class.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return targetEntity;
        }
        /// <summary>
        /// Same mapping as CopyFromEntity but from a revision. A null revision leaves the view data
        /// untouched, and no owner id is set in any case.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       ClassNodeClassEventViewData resultViewData,
                                                       object parentEntity,
                                                       IClassEventRevision sourceEntity,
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
        public ClassNodeClassEventViewDataService() :
            base()
        {
        }

    }
}
