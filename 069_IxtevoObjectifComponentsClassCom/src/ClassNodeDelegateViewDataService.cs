/*
 * Maps delegates and their revisions to and from ClassNodeDelegateViewData. Reads flatten the
 * name, the return type, the return type's stereotype and the element position into ids and
 * display values; live entities also contribute the owner. Writes first compare entity versions,
 * then resolve the return type and stereotype back from their ids and save the delegate. New
 * delegates are attached to a package, class or element parent, and wrapper parents are unwrapped
 * first.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    
    
    public class ClassNodeDelegateViewDataService : EntityAndRevisionViewDataServiceBase<ClassNodeDelegateViewData, IDelegate, IDelegateRevision> {
        
        /// <summary>
        /// The stereotype hierarchy is built only when the delegate has a return type and that
        /// return type has a stereotype. Otherwise StereoTypeHierarchy keeps its previous value.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassNodeDelegateViewData resultViewData, object parentEntity, IDelegate sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if (((sourceEntity != null) 
                        && (sourceEntity.ReturnType != null))) {
                if ((sourceEntity.ReturnType.StereoType != null)) {
                    resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.ReturnType.StereoType, session);
                }
            }
            if ((sourceEntity != null)) {
                resultViewData.Name = sourceEntity.Name;
                // The return type and its stereotype may be null, so each id and name is set only
                // when its object exists. For example, a return type without a stereotype fills
                // ReturnTypeId and ReturnTypeName but leaves StereoTypeId and StereoTypeName
                // untouched.
                if ((sourceEntity.ReturnType != null)) {
                    resultViewData.ReturnTypeId = EntityService.GetEntityId(session, sourceEntity.ReturnType);
                    resultViewData.ReturnTypeName = sourceEntity.ReturnType.Name;
                    if ((sourceEntity.ReturnType.StereoType != null)) {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ReturnType.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ReturnType.StereoType.Name;
                    }
                }
                // Position and its id are copied together, only when an element position exists.
                if ((sourceEntity.ElementPosition != null)) {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
                if ((sourceEntity.Owner != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if ((parentEntity != null)) {
                // With no source entity, the owner id comes from the parent, so view data for a
                // delegate not yet created still records its owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        /// <summary>
        /// Writes under optimistic concurrency. A stored version that differs from the one the
        /// client read aborts the update with an exception, before any field changes.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IDelegate targetEntity, ClassNodeDelegateViewData sourceViewData) {
            // Check if entity has been modified in the database in the meantime
            if ((EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)) {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            targetEntity.Name = sourceViewData.Name;
            // The return type is resolved from the id in the view data rather than copied from it.
            targetEntity.ReturnType = EntityService.QueryEntity<IType>(session, sourceViewData.ReturnTypeId);
            if ((targetEntity.ReturnType != null)) {
                // The stereotype is assigned to the return type object itself, so the change
                // applies to that type rather than to the delegate. The step is skipped when no
                // return type is found.
                targetEntity.ReturnType.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Creates a delegate under a package, class or other element. Order matters: a parent
        /// matching several checks takes the earliest branch, and an unmatched parent gives null.
        /// </summary>
        protected override IDelegate CreateEntity(RiaSession session, object parentEntity) {
            // Package is for static classes
            // IClass is for inline interface classes
            // IElement is for LType, Interface, RunTimeType, EnumClass, Message
            IDelegate newEntity = null;
            if ((parentEntity is IPackage)) {
                IPackage parentPackage = ((IPackage)(parentEntity));
                newEntity = new IDelegate();
                newEntity.ParentAsPackage = parentPackage;
            }
            else if ((parentEntity is IClass)) {
                IClass parentClass = ((IClass)(parentEntity));
                newEntity = new IDelegate();
                newEntity.ParentAsClass = parentClass;
            }
            else if ((parentEntity is IElement)) {
                IElement parentElement = ((IElement)(parentEntity));
                newEntity = new IDelegate();
                // A generic element takes the delegate into its owned elements, instead of through
                // a typed parent property.
                parentElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // A wrapper parent is unwrapped with GetInstance and matched again by recursion.
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return newEntity;
        }
        
        /// <summary>
        /// Unlike CopyFromEntity, the hierarchy here comes from the revision's own StereoType,
        /// while StereoTypeId and StereoTypeName still come from the return type's stereotype. No
        /// owner id is set, and a null source leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassNodeDelegateViewData resultViewData, object parentEntity, IDelegateRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
            if (((sourceEntity != null) 
                        && (sourceEntity.StereoType != null))) {
                resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }
            if ((sourceEntity != null)) {
                resultViewData.Name = sourceEntity.Name;
                if ((sourceEntity.ReturnType != null)) {
                    resultViewData.ReturnTypeId = EntityService.GetEntityId(session, sourceEntity.ReturnType);
                    resultViewData.ReturnTypeName = sourceEntity.ReturnType.Name;
                    if ((sourceEntity.ReturnType.StereoType != null)) {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ReturnType.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.ReturnType.StereoType.Name;
                    }
                }
                if ((sourceEntity.ElementPosition != null)) {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }
            }
        }
    }
}
