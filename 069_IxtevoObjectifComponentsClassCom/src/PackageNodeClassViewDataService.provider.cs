/*
 * Maps a class to the package-tree node view data from either a live class entity or a class
 * revision, writes the name and stereotype back, and creates new classes under a parent.
 * CopyFromEntity and CopyFromEntityRevision fill the same fields from the two sources, each using
 * the stereotype extension that matches its source. LoadExtendingEntities feeds a package node's
 * "AdditionalElements" extension point with the package's classes, taken from either a package or
 * a package revision, and each entry is paired with PackageNodeClassViewData.
 */
using System;
using System.Collections.Generic;


using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    public class PackageNodeClassViewDataService : EntityAndRevisionViewDataServiceBase<PackageNodeClassViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision> {
        protected override void CopyFromEntity(RiaSession session, PackageNodeClassViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass sourceEntity, System.Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            // The stereotype hierarchy is computed only for classes that have a stereotype;
            // otherwise the field is left as the view data holds it.
            if (sourceEntity != null) {
                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
                }
            }
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The owner id comes from the class's own Owner, and it stays unset when that is
                // null.
                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null) {
                // With no class, the given parent becomes the owner id of the node being created.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass targetEntity, PackageNodeClassViewData sourceViewData) {
            // Both fields are overwritten on every save, and the stereotype is set to whatever
            // StereoTypeId resolves to, with no comparison against the current one.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IClass CreateEntity(RiaSession session, object parentEntity) {
            Ixtevo.Objectif.Components.EntityComponent.Entities.IClass entity = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IClass);
            // Parent types are tested in order, so a class parent is attached through
            // ParentAsClass and a pattern through ParentAsPattern, and only other elements fall
            // through to the generic owned-elements branch.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
                entity.ParentAsPackage = typedParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IClass) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IClass typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
                entity.ParentAsClass = typedParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
                entity.ParentAsPattern = typedParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement typedParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                entity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IClass();
                // A generic element parent is linked by adding the new class to the parent's owned
                // elements rather than by setting a parent property on the class.
                typedParent.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }

        /// <summary>
        /// A lazy iterator matched on the parent view data's full type name and the
        /// "AdditionalElements" extension point name as strings; any mismatch yields nothing and
        /// raises no error.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData") && (extensionPointName == "AdditionalElements") && (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)) {
                // A live package contributes its Classes collection, filtered under the property
                // name "Classes".
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IClass entity in EntityViewDataServiceBase<PackageNodeClassViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>.GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>(session, ((Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)parentEntity).Classes, "Classes", filter)) {
                    yield return new KeyValuePair<object, Type>(entity, typeof(PackageNodeClassViewData));
                }
            }
            // Same node type and extension point as above, but a package revision parent
            // contributes its class revisions, each paired with the same PackageNodeClassViewData.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData") && (extensionPointName == "AdditionalElements") && (parentEntity is Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)) {
                foreach (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision entity in EntityViewDataServiceBase<PackageNodeClassViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>.GetItems<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(session, ((Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision)parentEntity).Classes, "Classes", filter)) {
                    yield return new KeyValuePair<object, Type>(entity, typeof(PackageNodeClassViewData));
                }
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity: the name and stereotype fields are filled the
        /// same way, with the hierarchy taken from the stereotype revision extension, and a null
        /// revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageNodeClassViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            if (sourceEntity != null) {
                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
                }
            }
            if (sourceEntity != null) {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
