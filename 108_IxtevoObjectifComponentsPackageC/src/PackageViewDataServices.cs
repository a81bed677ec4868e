/*
 * Converts between stored package and binary-file entities (and their revisions) and the view-data
 * objects sent to clients, with one service class per entity type. Each class overrides the same
 * base-class hooks. CopyFromEntity and CopyFromEntityRevision fill a view-data object from an
 * entity or a revision, and CopyToEntity writes edits back after a version check. CreateEntity
 * builds a new entity attached to a parent chosen by the parent's runtime type. When the requested
 * depth is exactly 1, grandchild counts are looked up once per entity, so the child collections
 * for that entity can be built from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// Maps package entities and package revisions to PackageNodePackageViewData, including their
    /// diagrams and any extending elements and diagrams loaded through the factory.
    /// </summary>
    public class PackageNodePackageViewDataService:EntityAndRevisionViewDataServiceBase<PackageNodePackageViewData, IPackage, IPackageRevision>
    {
        /// <summary>
        /// With a source entity, this fills name, stereotype, state, owner and the three child
        /// collections. With no source entity but a parent, it sets only OwnerEntityId, taken from
        /// the parent. With both null, the view data is left untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,  PackageNodePackageViewData resultViewData, object parentEntity, IPackage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {            
            int nextDepth = Math.Max(0, depth - 1);
            
            // Starts as an empty list and is replaced by the filtered diagrams only when an entity
            // is present, so the variable is never null.
            IEnumerable<PackageDiagram> sourcePackageDiagrams = new List<PackageDiagram>();
            if (sourceEntity != null)
            {
                // The property name "PackageDiagrams" is passed together with the filters so that
                // GetItems can apply them to this collection.
                sourcePackageDiagrams = GetItems<PackageDiagram>(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
            }

            IEnumerable<KeyValuePair<object, Type>> additionalElements = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {               
                // Each result pairs an object with its Type. That lets
                // QueryViewDataCollection<ViewData> build view data for extension entities whose
                // concrete types this class does not know.
                additionalElements = ViewDataServiceFactory.LoadExtendingEntities<PackageNodePackageViewData>(session, "AdditionalElements", sourceEntity,filter);
            }
            IEnumerable<KeyValuePair<object, Type>> additionalDiagrams = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {               
                additionalDiagrams = ViewDataServiceFactory.LoadExtendingEntities<PackageNodePackageViewData>(session, "AdditionalDiagrams", sourceEntity,filter);
            }

            if (sourceEntity != null)
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1. For example, depth 1 loads the counts for
                // this entity, while depth 2 or 0 passes null to all three collection queries
                // below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);                                      
                }

                
                resultViewData.Name = sourceEntity.Name;
                // StereoTypeId and StereoTypeName are assigned only when a stereotype exists.
                // Otherwise they keep whatever values the view data already held.
                if (sourceEntity.StereoType != null)
                {
                     resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                     resultViewData.StereoTypeName = sourceEntity.StereoType.Name;                    
                }
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }
                // All three collections receive the same depth and the same grandChildCounts
                // object.
                resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryViewDataCollection<PackageNodePackageDiagramViewData>(session, sourcePackageDiagrams, depth, filter, grandChildCounts);
                resultViewData.AdditionalElements = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalElements, depth, filter, grandChildCounts);
                resultViewData.AdditionalDiagrams = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalDiagrams, depth, filter, grandChildCounts);
                
                if (sourceEntity.Owner != null)
                {
                     resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                 resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        
        /// <summary>
        /// Returns before doing anything for query-only view data. Otherwise the version check runs
        /// first, so a stale view data throws MultiUserException before the entity is changed.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IPackage targetEntity, PackageNodePackageViewData sourceViewData)
        {
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            
            //Create new revision if the name of targetEntity changed from sourceViewData
            if (targetEntity.Name != sourceViewData.Name)
            {
                // This must run before Name is overwritten below, because the comparison needs the
                // old name. The revision is only scheduled here and is created when the
                // transaction commits.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
            }
                targetEntity.Name = sourceViewData.Name;
                // StereoType is reassigned from the view data's id on every save, even if it did
                // not change.
                targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
                session.SaveOrUpdate(targetEntity);
                
                
            // The package is saved first, and then its owned diagram list is reconciled against
            // the diagram view data sent by the client.
            ViewDataServiceFactory.SaveOwnedEntityList<PackageDiagram, PackageNodePackageDiagramViewData>(session, targetEntity,targetEntity.GetPackageDiagrams(session), sourceViewData.PackageDiagrams);
        }


        /// <summary>
        /// Parent types are tested in order and the first match wins, so an object that fits an
        /// earlier test never reaches a later one. parentEntity must not be null, because the
        /// wrapper test calls GetType() on it. A parent that matches no branch yields null.
        /// </summary>
        protected override IPackage CreateEntity (RiaSession session, object parentEntity)
        {
            IPackage newInstance = null;
                       
            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage)parentEntity;
                newInstance = new IPackage();
                newInstance.ParentAsPackage = parent;
            }
            else if (parentEntity is Organization)
            {
                Organization parent = (Organization)parentEntity;
                newInstance = new IPackage();
                newInstance.ParentAsOrganization = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern)parentEntity;
                newInstance = new IPackage();
                newInstance.ParentAsPattern = parent;
            }
            else if (parentEntity is Project)
            {
                Project parent = (Project)parentEntity;
                newInstance = new IPackage();
                newInstance.ParentAsProject = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newInstance = new IPackage();
                // Unlike the branches above, which set a ParentAs property, an IElement parent
                // takes the new package through AddItemToOwnedElements.
                parent.AddItemToOwnedElements(newInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and recurses, so the inner instance goes through the same
                // type tests. If that instance matches none of them, the result is null.
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            
            return newInstance;    
        }    
        
        /// <summary>
        /// Follows the same steps as CopyFromEntity but reads from a revision. It sets no owner id
        /// and has no parent fallback, so a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,  PackageNodePackageViewData resultViewData, object parentEntity, IPackageRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {            
            int nextDepth = Math.Max(0, depth - 1);
            
            IEnumerable<PackageDiagramRevision> sourcePackageDiagrams = new List<PackageDiagramRevision>();
            if (sourceEntity != null)
            {
                sourcePackageDiagrams = GetItems<PackageDiagramRevision>(session, sourceEntity.GetPackageDiagrams(session), "PackageDiagrams", filter);
            }

            IEnumerable<KeyValuePair<object, Type>> additionalElements = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {               
                additionalElements = ViewDataServiceFactory.LoadExtendingEntities<PackageNodePackageViewData>(session, "AdditionalElements", sourceEntity,filter);
            }
            IEnumerable<KeyValuePair<object, Type>> additionalDiagrams = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {               
                additionalDiagrams = ViewDataServiceFactory.LoadExtendingEntities<PackageNodePackageViewData>(session, "AdditionalDiagrams", sourceEntity,filter);
            }

            if (sourceEntity != null)
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The grandchild counts are looked up using the entity id of the revision
                    // object itself.
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);                                      
                }

                
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                     resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                     resultViewData.StereoTypeName = sourceEntity.StereoType.Name;                    
                }
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }
                resultViewData.PackageDiagrams = ViewDataServiceFactory.QueryViewDataCollection<PackageNodePackageDiagramViewData>(session, sourcePackageDiagrams, depth, filter, grandChildCounts);
                resultViewData.AdditionalElements = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalElements, depth, filter, grandChildCounts);
                resultViewData.AdditionalDiagrams = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalDiagrams, depth, filter, grandChildCounts);
            }
        }
    }
    /// <summary>
    /// Maps binary-file entities and their revisions to BinaryFileViewData, including the
    /// stereotype hierarchy and a nested current-element-state view.
    /// </summary>
    public class BinaryFileViewDataService:EntityAndRevisionViewDataServiceBase<BinaryFileViewData, BinaryFile, BinaryFileRevision>
    {
        protected override void CopyFromEntity(RiaSession session,  BinaryFileViewData resultViewData, object parentEntity, BinaryFile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {            
            int nextDepth = Math.Max(0, depth - 1);

            // Only the stereotype hierarchy is set in this block. The stereotype id and name are
            // filled separately further down.
            if ((sourceEntity != null) && (sourceEntity.StereoType != null))
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            

            if (sourceEntity != null)
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);                                      
                }

                
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                     resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                     resultViewData.StereoTypeName = sourceEntity.StereoType.Name;                    
                }
                // The same entity and entityType are passed on, so the nested state view describes
                // this file.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                
                if (sourceEntity.Owner != null)
                {
                     resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                     resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no source entity, the state view is initialised from the parent rather than
                // queried. This means the view data still carries a state view when there is no
                // file to read from.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        
        
        /// <summary>
        /// Checks the version and then saves the entity as it stands. Name and the other view-data
        /// values are not written back in this method.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, BinaryFile targetEntity, BinaryFileViewData sourceViewData)
        {
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            
            session.SaveOrUpdate(targetEntity);
                
                
        }


        /// <summary>
        /// An IPackage parent is set through the Package property, and an IElement parent takes the
        /// file through AddItemToOwnedElements. Wrappers are unwrapped and retried. Any other
        /// non-null parent yields null, and parentEntity must not be null.
        /// </summary>
        protected override BinaryFile CreateEntity (RiaSession session, object parentEntity)
        {
            BinaryFile newInstance = null;
                       
            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage)parentEntity;
                newInstance = new BinaryFile();
                newInstance.Package = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newInstance = new BinaryFile();
                parent.AddItemToOwnedElements(newInstance);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            
            return newInstance;    
        }    
        
        /// <summary>
        /// This differs from CopyFromEntity in that it sets no owner id and does nothing when the
        /// revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,  BinaryFileViewData resultViewData, object parentEntity, BinaryFileRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {            
            int nextDepth = Math.Max(0, depth - 1);

            if ((sourceEntity != null) && (sourceEntity.StereoType != null))
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            

            if (sourceEntity != null)
            {
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);                                      
                }

                
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                     resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                     resultViewData.StereoTypeName = sourceEntity.StereoType.Name;                    
                }
                // Uses the QueryViewData overload without an entityType argument, unlike the
                // entity path.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
