/*
 * Moves data both ways between class diagram references and their view data, and offers those
 * references as extra children of system packages. Reading fills the stereotype, target diagram
 * and owner ids. Writing resolves those ids back into entities and saves the reference.
 * CreateEntity chooses how a new reference is attached from the parent's type, and
 * LoadExtendingEntities is the static hook that lists a package's references.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    
    
    public class ClassDiagramReferenceViewDataService : EntityViewDataServiceBase<ClassDiagramReferenceViewData, ClassDiagramReference> {
        
        protected override void CopyFromEntity(RiaSession session, ClassDiagramReferenceViewData resultViewData, object parentEntity, ClassDiagramReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            // The stereotype hierarchy is filled only when the wrapped instance has a stereotype.
            // The id and name below follow the same condition.
            if (((sourceEntity != null) 
                        && (sourceEntity.Instance.StereoType != null))) {
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            }
            if ((sourceEntity != null)) {
                if ((sourceEntity.Instance.StereoType != null)) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Name comes from the referenced diagram's instance, so a reference without a
                // diagram gets neither a name nor a diagram id.
                if ((sourceEntity.ClassDiagram != null)) {
                    resultViewData.ClassDiagramId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                    resultViewData.Name = sourceEntity.ClassDiagram.Instance.Name;
                }
                // The owner id is the parent package. When there is no source entity, the caller's
                // parent entity stands in.
                if ((sourceEntity.ParentPackage != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
                }
            }
            else {
                if ((parentEntity != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        
        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated, and a request that does
        /// not match gives an empty sequence.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
            // All three conditions must hold. The parent view data type is matched by its full
            // name string, the extension point by name, and the parent entity must be a package.
            if (((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData") 
                        && ((extensionPointName == "AdditionalChildren") 
                        && (parentEntity is IPackage)))) {
                IEnumerable<ClassDiagramReference> childItems;
                IPackage parentEntityAsIPackage = ((IPackage)(parentEntity));
                childItems = parentEntityAsIPackage.GetChildClassDiagramReferences(session);
                // Child references pass through the base class GetItems together with the relation
                // name and the filter. Each item is paired with this view data type so the caller
                // knows which view data to build for it.
                foreach (object item in EntityViewDataServiceBase<ClassDiagramReferenceViewData, ClassDiagramReference>.GetItems<ClassDiagramReference>(session, childItems, "ChildClassDiagramReferences", filter)) {
                    yield return new KeyValuePair<object, Type>(item, typeof(ClassDiagramReferenceViewData));
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ClassDiagramReference targetEntity, ClassDiagramReferenceViewData sourceViewData) {
            IPackage ownerEntity = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
            // An existing client package is kept. The owner from the view data is applied only
            // when none is set and the owner id resolves.
            if (((targetEntity.ClientPackage == null) 
                        && (ownerEntity != null))) {
                targetEntity.ClientPackage = ownerEntity;
            }
            // A missing stereotype id is replaced by the project's stereotype with this entity
            // type's name, and that id is written back into the incoming view data.
            if ((sourceViewData.StereoTypeId == null)) {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, ProjectExtension.GetStereoTypeByName(SessionExtension.GetProject(session), session, "ClassDiagramReference"));
            }
            // Name is never left null; an empty string is stored instead.
            if ((targetEntity.Name == null)) {
                targetEntity.Name = string.Empty;
            }
            // After the defaulting above, stereotype and target diagram are always overwritten
            // from the ids, and then the entity is saved through the session.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.ClassDiagram = EntityService.QueryEntity<ClassDiagram>(session, sourceViewData.ClassDiagramId);
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Parent types are tested in order. A package becomes the new reference's parent package,
        /// and any other element becomes its instance parent. A domain wrapper is unwrapped with
        /// GetInstance and retried recursively. parentEntity must be non-null, since the last test
        /// calls GetType on it.
        /// </summary>
        protected override ClassDiagramReference CreateEntity(RiaSession session, object parentEntity) {
            ClassDiagramReference entityAsClassDiagramReference = null;
            if ((parentEntity is IPackage)) {
                IPackage parentEntityAsIPackage = ((IPackage)(parentEntity));
                entityAsClassDiagramReference = new ClassDiagramReference(session);
                entityAsClassDiagramReference.ParentPackage = parentEntityAsIPackage;
            }
            else {
                if ((parentEntity is IElement)) {
                    IElement parentEntityAsIElement = ((IElement)(parentEntity));
                    entityAsClassDiagramReference = new ClassDiagramReference(session);
                    entityAsClassDiagramReference.Instance.Parent = parentEntityAsIElement;
                }
                else {
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                        entityAsClassDiagramReference = this.CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
                    }
                }
            }
            // Null when the parent matches none of the handled types, including a wrapper whose
            // instance matches none.
            return entityAsClassDiagramReference;
        }
    }
}
