/*
 * Maps a package node (a diagram shape that refers to a package) to and from
 * PackageNodeDialogData, and reads the same data from a node revision. Reads copy the node's
 * position, size and z-order. They nest the referenced package as PackageDialogData through
 * ViewDataServiceFactory, one level shallower than the node. Writes put the geometry back on the
 * node's instance, then insert, re-link or update the nested package, and only then save the node
 * in the session. New nodes are created under a package diagram, under an element, or under an
 * element reached by unwrapping a domain entity wrapper, and get an empty name and the global
 * "PackageNode" stereotype.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


    /// <summary>
    /// Service which knows how to create a PackageNodeDialogData instance
    /// from a PackageNode entity instance and vice versa...
    /// </summary>
    public class PackageNodeDialogDataService : 
        EntityAndRevisionViewDataServiceBase<
            PackageNodeDialogData, PackageNode, PackageNodeRevision>
    {
        #region EntityAndRevisionViewDataServiceBase implementation

        /// <inherited />
        protected override void CopyFromEntity(
                RiaSession session, 
                PackageNodeDialogData resultViewData, 
                object parentEntity,
                PackageNode sourceEntity, 
                Type entityType, 
                int depth, 
                System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // The nested package is loaded one level shallower than the node, and the floor keeps
            // that level non-negative: depth 3 gives 2, while depth 1 and depth 0 both give 0.
            var subDepth = Math.Max(0, depth - 1);
            // Starts as the given parent and is replaced below by the parent's owner; it is used
            // only to initialise the package view data when there is no source node.
            var parentOrRoot = parentEntity;
            if(parentEntity != null)
            {
                // The parent must be a domain entity wrapper whose instance is an element,
                // otherwise a cast fails here; the element's Owner, not the parent itself, becomes
                // the context for a new package.
                var parentObject = ((Objectif.Components.EntityComponent.Entities.IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;

                // Owning entity can be package or pattern
                if(parentObject is Objectif.Components.EntityComponent.Entities.IPackage)
                {
                    parentOrRoot = (Objectif.Components.EntityComponent.Entities.IPackage)parentObject;
                }
                else if(parentObject is Objectif.Components.EntityComponent.Entities.Pattern)
                {
                    parentOrRoot = (Objectif.Components.EntityComponent.Entities.Pattern)parentObject;
                }
                else
                {
                    // This check runs whenever a parent is given, so an owner that is neither a
                    // package nor a pattern raises here even when an existing node is being read.
                    throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }

            if (sourceEntity != null)
            {
                // Stays null unless depth is exactly 1; only then are the grandchild counts for
                // this node's id looked up and handed to the nested package query.
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                   var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Geometry and stacking order come straight from the wrapped instance;
                // CopyToEntity writes the same five values back.
                resultViewData.ZIndex = 
                    sourceEntity.Instance.ZIndex;
                resultViewData.X = 
                    sourceEntity.Instance.X;
                resultViewData.Y = 
                    sourceEntity.Instance.Y;
                resultViewData.Width = 
                    sourceEntity.Instance.Width;
                resultViewData.Height = 
                    sourceEntity.Instance.Height;
                // When the node has no package, SemanticElement is left as the caller supplied it.
                if (sourceEntity.Package != null)
                {
                    resultViewData.SemanticElement = 
                        ViewDataServiceFactory
                            .QueryViewData<PackageDialogData>(session, 
                                sourceEntity.Package, subDepth, filter, grandChildCounts);
                }
                // OwnerEntityId holds the id of the diagram that contains the node and stays unset
                // when the node has no diagram.
                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = 
                        EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                }
            }
            else
            {
                // With no source node a blank dialog is being prepared: the owner id comes from
                // the given parent, and the package is initialised, not queried, against the
                // parent's owning package or pattern, or against null when no parent is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = 
                        EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SemanticElement = 
                        ViewDataServiceFactory
                            .InitViewData<PackageDialogData>(session, parentOrRoot, subDepth, filter);
            }
        }

        /// <inherited />
        protected override void CopyToEntity(
                RiaSession session, 
                PackageNode targetEntity, 
                PackageNodeDialogData sourceViewData)
        {
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex; 
            targetEntity.Instance.X = sourceViewData.X; 
            targetEntity.Instance.Y = sourceViewData.Y; 
            targetEntity.Instance.Width = sourceViewData.Width; 
            targetEntity.Instance.Height = sourceViewData.Height; 
			// SemanticElement decides the package link: null clears it, a transient one is stored
			// first, and a persisted one is re-linked by id and then updated.
			if (sourceViewData.SemanticElement == null)
            {
                targetEntity.Package = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                // InsertViewData returns the id of the inserted package, which is then loaded so
                // that the node refers to the entity itself.
                var newEntityId = 
                    ViewDataServiceFactory
                        .InsertViewData(session, sourceViewData.SemanticElement);
                targetEntity.Package = 
                    EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.IPackage>(session, newEntityId);
            }
            else
            {
                // The package is looked up again only when the node has none or its id differs
                // from the view data's EntityId; for example, a node on package 7 whose dialog
                // names package 9 is re-pointed to 9, while on a match the existing reference is
                // kept.
                if (targetEntity.Package == null ||
                    sourceViewData.SemanticElement.EntityId !=
                        EntityService.GetEntityId(session, targetEntity.Package))
                {
                    targetEntity.Package = 
                        EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.IPackage>(session, sourceViewData.SemanticElement.EntityId);
                }   
                // Runs in both sub-cases, so edits to the nested package's own fields are stored
                // even when the link is unchanged.
                ViewDataServiceFactory
                        .UpdateViewData(session, sourceViewData.SemanticElement);
            }

			// The node is saved only after its package reference has been settled above.
			session.SaveOrUpdate(targetEntity);
        }

        /// <inherited />
        protected override PackageNode CreateEntity(
                RiaSession session, object parentEntity, 
                PackageNodeDialogData sourceViewData)
        {
            // The parent-only overload decides where the node lives; the view data argument is not
            // read here.
            var targetEntity = CreateEntity(session, parentEntity);

			targetEntity.Name = string.Empty;
			// Every node created through this overload gets the stereotype registered globally
			// under the name "PackageNode".
			targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PackageNode");
            return targetEntity;
        }

        /// <inherited />
        protected override PackageNode CreateEntity(
                RiaSession session, object parentEntity)
        {
            // Stays null when the parent matches none of the three cases below.
            PackageNode result = null;
            // A package diagram parent is linked through the node's PackageDiagram property, which
            // CopyFromEntity reads back as OwnerEntityId.
            if (parentEntity is Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram)
            {
                var parentModelDgrm = (Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram)parentEntity;
                result = new Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(session);
                result.PackageDiagram = parentModelDgrm;
            }
            else if (parentEntity is Objectif.Components.EntityComponent.Entities.IElement)
            {
                // Any other element becomes the parent of the node's wrapped instance.
                var parentElement = (Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method calls itself, so the inner instance is
                // tested again against the two cases above.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion

        #region EntityAndRevisionViewDataServiceBase implementation

        /// <inherited />
        protected override void CopyFromEntityRevision(
                RiaSession session, 
                PackageNodeDialogData resultViewData, 
                object parentEntity,
                PackageNodeRevision sourceEntity, 
                int depth, 
                System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Same depth rule as CopyFromEntity: one level shallower, never below 0.
            var subDepth = Math.Max(0, depth - 1);

            // Unlike CopyFromEntity there is no parent check and no blank-dialog branch: a null
            // revision leaves the view data untouched, and OwnerEntityId is never set on this
            // path.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // At depth 1 the grandchild counts are looked up by the revision's own entity id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ZIndex = 
                    sourceEntity.Instance.ZIndex;
                resultViewData.X = 
                    sourceEntity.Instance.X;
                resultViewData.Y = 
                    sourceEntity.Instance.Y;
                resultViewData.Width = 
                    sourceEntity.Instance.Width;
                resultViewData.Height = 
                    sourceEntity.Instance.Height;
                // The nested package comes from the revision's package reference, with the same
                // reduced depth and counts.
                if (sourceEntity.Package != null)
                {
                    resultViewData.SemanticElement = 
                        ViewDataServiceFactory
                            .QueryViewData<PackageDialogData>(session, 
                                sourceEntity.Package, subDepth, filter, grandChildCounts);
                }
            }
        }

        #endregion
    }
}
