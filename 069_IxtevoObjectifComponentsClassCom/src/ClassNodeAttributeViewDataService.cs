/*
 * Converts attributes, and revisions of them, to and from the view data of an attribute shown in a
 * class node, and creates new attributes under a parent. Reading copies the name and resolves the
 * referenced position, stereotype, type and owner into ids and display names, together with the
 * stereotype hierarchy. Writing first compares entity versions, then sets the name and resolves
 * the type and stereotype ids back into entities before saving. CreateEntity links the new
 * attribute according to the parent's runtime type.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using System.Collections.Generic;

    /// <summary>
    /// ViewDataService for ClassNodeAttributeViewData
    /// </summary>
    public class ClassNodeAttributeViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeAttributeViewData, IAttribute, IAttributeRevision>
    {
        #region Methods

        /// <summary>
        /// With an existing attribute, all of its fields are copied. Without one, only the parent's
        /// id is recorded as the owner, and with neither, the view data is left untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassNodeAttributeViewData resultViewData, object parentEntity, IAttribute sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // The hierarchy is only built when a stereotype is set, and it is computed through
                // the session.
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.ElementPosition != null)
                {
                    // The position id and the position value are set together, and only when a
                    // position exists.
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // in case of the creation of a new entity there might be a given owner entity
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Only the name, type and stereotype are written back. The position and the owner are not
        /// changed here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IAttribute targetEntity, ClassNodeAttributeViewData sourceViewData)
        {
            // When the version check fails, nothing on the entity has been modified yet.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                // optimistic locking failure - concurrent update
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.Name = sourceViewData.Name;
            // Type and StereoType are replaced on every save by whatever their ids resolve to.
            targetEntity.Type = EntityService.QueryEntity<IType>(session, sourceViewData.TypeId);
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// IClass is tested before IElement, so a class parent is set directly as Parent. A wrapper
        /// is unwrapped and handled recursively. An unmatched non-null parent returns null, and a
        /// null parent throws NullReferenceException at GetType.
        /// </summary>
        protected override IAttribute CreateEntity(RiaSession session, object parentEntity)
        {
            IAttribute entity = null;

            if (parentEntity is IClass)
            {
                // class as parent class
                var parentClass = (IClass)parentEntity;
                entity = new IAttribute();
                entity.Parent = parentClass;
            }
            else if (parentEntity is IElement)
            {
                // access parent via selection
                var parentElement = (IElement)parentEntity;
                entity = new IAttribute();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // usecase: interface wrapper for class as parent
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <summary>
        /// This mirrors CopyFromEntity for attribute revisions, but it ignores parentEntity and
        /// never sets OwnerEntityId. The stereotype hierarchy comes from the revision extension
        /// instead.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassNodeAttributeViewData resultViewData, object parentEntity, IAttributeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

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

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }
            }
        }

        #endregion
    }
}
