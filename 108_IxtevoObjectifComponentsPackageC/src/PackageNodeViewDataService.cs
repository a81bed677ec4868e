/*
 * Maps a package node to and from PackageNodeViewData, the shape drawn on a package diagram, and
 * reads the same data from a node revision. Besides position, size and z-order, it carries the
 * expanded flag, the relative compartment heights, the node's stereotype id and name, and a custom
 * colour computed by StereoTypeCustomColorHelper from the referenced package. The package itself
 * is nested as PackageNodePackageViewData through ViewDataServiceFactory, one level shallower than
 * the node. Writes copy the layout values back, then insert, re-link or update the nested package
 * before the node is saved. New nodes get an empty name and the global "PackageNode" stereotype.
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
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


    /// <summary>
    /// Service which knows how to create a PackageNodeViewData instance
    /// from a PackageNode entity instance and vice versa...
    /// </summary>
    public class PackageNodeViewDataService : 
        EntityAndRevisionViewDataServiceBase<
            PackageNodeViewData, PackageNode, PackageNodeRevision>
    {
        #region EntityAndRevisionViewDataServiceBase implementation

        /// <inherited />
        protected override void CopyFromEntity(
                RiaSession session, 
                PackageNodeViewData resultViewData, 
                object parentEntity,
                PackageNode sourceEntity, 
                Type entityType, 
                int depth, 
                System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // The nested package is read one level shallower than the node: depth 2 gives 1, and
            // depth 1 or 0 gives 0, so the value never goes negative.
            var subDepth = Math.Max(0, depth - 1);
            // The parent is used as given, not replaced by its owner, when a blank package view
            // data is initialised in the else branch below.
            var parentOrRoot = parentEntity;
            
            // The helper receives the node's Package as it is, whether or not one is linked; the
            // colour is set before the field copies below and independently of them.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Package, session);
            }

            if (sourceEntity != null)
            {
                // Null unless depth is exactly 1; only then are this node's grandchild counts
                // fetched by its entity id and passed to the nested package query.
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                   var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // Layout state comes from the wrapped instance; CopyToEntity writes these same
                // seven values back.
                resultViewData.IsExpanded = 
                    sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = 
                    sourceEntity.Instance.ZIndex;
                // The compartment heights are held as a single string and are copied unparsed in
                // both directions.
                resultViewData.RelativeCompartmentHeightsAsString = 
                    sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Height = 
                    sourceEntity.Instance.Height;
                resultViewData.Width = 
                    sourceEntity.Instance.Width;
                resultViewData.X = 
                    sourceEntity.Instance.X;
                resultViewData.Y = 
                    sourceEntity.Instance.Y;
                // The stereotype id and name stay unset when the instance has none; they flow only
                // outward, because CopyToEntity never writes them and the stereotype is assigned
                // in CreateEntity.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = 
                        EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = 
                        sourceEntity.Instance.StereoType.Name;
                }
                // The package is queried with the reduced depth and with the grandchild counts,
                // which are null except at depth 1.
                if (sourceEntity.Package != null)
                {
                    resultViewData.Package = 
                        ViewDataServiceFactory
                            .QueryViewData<PackageNodePackageViewData>(session, 
                                sourceEntity.Package, subDepth, filter, grandChildCounts);
                }
                // OwnerEntityId becomes the id of the diagram containing the node and is left
                // unset when there is no diagram.
                if (sourceEntity.PackageDiagram != null)
                {
                    resultViewData.OwnerEntityId = 
                        EntityService.GetEntityId(session, sourceEntity.PackageDiagram);
                }
            }
            else
            {
                // No source node means blank view data for a new node: the owner id comes from the
                // parent, and the package view data is initialised against that parent, or against
                // null when no parent is given.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = 
                        EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Package = 
                        ViewDataServiceFactory
                            .InitViewData<PackageNodePackageViewData>(session, parentOrRoot, subDepth, filter);
            }
        }

        /// <inherited />
        protected override void CopyToEntity(
                RiaSession session, 
                PackageNode targetEntity, 
                PackageNodeViewData sourceViewData)
        {
            // The same seven layout values read in CopyFromEntity are written back before the
            // package link is handled.
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex; 
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString; 
            targetEntity.Instance.Height = sourceViewData.Height; 
            targetEntity.Instance.Width = sourceViewData.Width; 
            targetEntity.Instance.X = sourceViewData.X; 
            targetEntity.Instance.Y = sourceViewData.Y; 

			// Package decides the link: null clears it, a transient one is inserted first, and a
			// persisted one is re-linked by id and then updated.
			if (sourceViewData.Package == null)
            {
                targetEntity.Package = null;
            }
            else if (sourceViewData.Package.IsTransient)
            {
                // InsertViewData returns the new package's id, and the entity loaded by that id
                // becomes the node's package.
                var newEntityId = 
                    ViewDataServiceFactory
                        .InsertViewData(session, sourceViewData.Package);
                targetEntity.Package = 
                    EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.IPackage>(session, newEntityId);
            }
            else
            {
                // The node is re-pointed only when it has no package or the ids differ; for
                // example, a node linked to package 4 with view data naming package 5 ends up on
                // package 5, while equal ids keep the current reference.
                if (targetEntity.Package == null ||
                    sourceViewData.Package.EntityId !=
                        EntityService.GetEntityId(session, targetEntity.Package))
                {
                    targetEntity.Package = 
                        EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.IPackage>(session, sourceViewData.Package.EntityId);
                }   
                // Runs whether or not the link changed, so edits made inside the nested package
                // view data are also stored.
                ViewDataServiceFactory
                        .UpdateViewData(session, sourceViewData.Package);
            }

			// The node is saved last, after its package reference has been settled.
			session.SaveOrUpdate(targetEntity);
        }

        /// <inherited />
        protected override PackageNode CreateEntity(
                RiaSession session, object parentEntity, 
                PackageNodeViewData sourceViewData)
        {
            // The parent-only overload chooses how the node is attached; the view data argument is
            // not read here.
            var targetEntity = CreateEntity(session, parentEntity);

			targetEntity.Name = string.Empty;
			// New nodes get the stereotype registered globally under "PackageNode", in the same
			// way as in the dialog service.
			targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PackageNode");
            return targetEntity;
        }

        /// <inherited />
        protected override PackageNode CreateEntity(
                RiaSession session, object parentEntity)
        {
            // Remains null when the parent fits none of the three cases below.
            PackageNode result = null;
            // A package diagram parent is attached through PackageDiagram, which CopyFromEntity
            // reports as OwnerEntityId.
            if (parentEntity is Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram)
            {
                var parentModelDgrm = (Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram)parentEntity;
                result = new Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(session);
                result.PackageDiagram = parentModelDgrm;
            }
            else if (parentEntity is Objectif.Components.EntityComponent.Entities.IElement)
            {
                // Any other element is set as the parent of the node's wrapped instance.
                var parentElement = (Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method calls itself, so the result depends on
                // what the wrapper holds.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion

        #region EntityAndRevisionViewDataServiceBase implementation

        /// <inherited />
        protected override void CopyFromEntityRevision(
                RiaSession session, 
                PackageNodeViewData resultViewData, 
                object parentEntity,
                PackageNodeRevision sourceEntity, 
                int depth, 
                System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Same depth rule as CopyFromEntity, floored at 0.
            var subDepth = Math.Max(0, depth - 1);

            // The colour is computed from the revision's package reference.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Package, session);
            }


            // Unlike CopyFromEntity there is no else branch: a null revision leaves the view data
            // untouched, and OwnerEntityId is never set on this path.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // At depth 1 the grandchild counts are looked up by the revision's entity id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.IsExpanded = 
                    sourceEntity.Instance.IsExpanded;
                resultViewData.ZIndex = 
                    sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = 
                    sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Height = 
                    sourceEntity.Instance.Height;
                resultViewData.Width = 
                    sourceEntity.Instance.Width;
                resultViewData.X = 
                    sourceEntity.Instance.X;
                resultViewData.Y = 
                    sourceEntity.Instance.Y;
                // The stereotype id and name come from the revision's instance and stay unset when
                // it has none.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = 
                        EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = 
                        sourceEntity.Instance.StereoType.Name;
                }
                // The nested package is read from the revision's package reference with the
                // reduced depth.
                if (sourceEntity.Package != null)
                {
                    resultViewData.Package = 
                        ViewDataServiceFactory
                            .QueryViewData<PackageNodePackageViewData>(session, 
                                sourceEntity.Package, subDepth, filter, grandChildCounts);
                }
            }
        }

        #endregion
    }
}
