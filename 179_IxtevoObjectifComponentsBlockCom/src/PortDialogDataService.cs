/*
 * Converts between a Port entity (or a PortRevision) and the PortDialogData shown in a port
 * dialog. CopyFromEntity and CopyFromEntityRevision fill the dialog from the port's scalar fields,
 * its type and block ids and its two child relationship lists. CopyToEntity writes the dialog
 * back, saves the port and then saves its owned lists. The two CreateEntity overloads build a new
 * Port attached to a Block or element parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class PortDialogDataService : EntityAndRevisionViewDataServiceBase<PortDialogData, Port, PortRevision>
    {
        /// <summary>
        /// Fills the dialog for an existing port, or, when sourceEntity is null, prepares an empty
        /// dialog for a new port under parentEntity. Dialog settings are loaded for the database
        /// user in both cases.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PortDialogData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            object dialogSettings = null;

            // Diagram-level parents are swapped for the model element behind them: a node's or
            // diagram's Block, or a part node's BlockAggregation. The swapped parent is only read
            // in the null-source branch below, as the owner id and as the parent of the Element
            // view data.
            if (parentEntity is BlockNode)
            {
                parentEntity = ((BlockNode) parentEntity).Block;
            }
            else if (parentEntity is InternalBlockDiagram)
            {
                parentEntity = ((InternalBlockDiagram) parentEntity).Block;
            }
            else if (parentEntity is PartNode)
            {
                parentEntity = ((PartNode) parentEntity).BlockAggregation;
            }

            var dbUser = session.GetDatabaseUser();

            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, dbUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;

                // Grandchild counts are fetched only for a top-level request. At depth 1 both
                // child collections receive the counts; at depth 2 or more they receive null.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                // Instance is dereferenced without a check, so an existing port must carry one.
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Block != null)
                {
                    resultViewData.BlockId = session.GetEntityId(sourceEntity.Block);
                }

                // Each child relationship list is first passed through GetItems with its property
                // name and the filter. Only the returned items are turned into view data, at the
                // same depth.
                var portFlowPropertyRships = GetItems<PortFlowPropertyRship>(session, sourceEntity.ChildPortFlowPropertyRships, "ChildPortFlowPropertyRships", filter);
                var portBlockOperationRships = GetItems<PortBlockOperationRship>(session, sourceEntity.ChildPortBlockOperationRships, "ChildPortBlockOperationRships", filter);

                resultViewData.ChildPortFlowPropertyRships = ViewDataServiceFactory.QueryViewDataCollection<PortFlowPropertyRshipViewData>(session, portFlowPropertyRships, depth, filter, childCounts);
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ChildPortBlockOperationRships = ViewDataServiceFactory.QueryViewDataCollection<PortBlockOperationRshipViewData>(session, portBlockOperationRships, depth, filter, childCounts);

                // When the port has a Block, OwnerEntityId ends up equal to BlockId. Otherwise it
                // is not assigned for an existing port.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Block);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }

                // A new port's Element view data is initialised against the normalised parent
                // rather than queried from an entity.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, childDepth, filter);
            }
        }

        /// <summary>
        /// Writes dialog values onto the port. The stereotype is reset to the global Port
        /// stereotype on every save, whatever the dialog holds.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Port targetEntity, PortDialogData sourceViewData)
        {
            // A null name is replaced by an empty string on the view data itself, so Instance.Name
            // is never set to null.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(Port));

            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.IsAtomic = sourceViewData.IsAtomic;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.In = sourceViewData.In;
            targetEntity.Out = sourceViewData.Out;
            targetEntity.IsConjugated = sourceViewData.IsConjugated;
            targetEntity.Instance.Name = sourceViewData.Name;
            // TypeId is resolved back to an entity on each save, so the dialog's TypeName plays no
            // part here.
            targetEntity.Type = session.QueryEntity<IDomainElement>(sourceViewData.TypeId);

            // Element edits are applied to the port's Instance only when the dialog carries them.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            // The port is saved before its two owned relationship lists are synchronised against
            // it.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildPortFlowPropertyRships, sourceViewData.ChildPortFlowPropertyRships);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildPortBlockOperationRships, sourceViewData.ChildPortBlockOperationRships);
        }

        /// <summary>
        /// Builds a bare port for a parent. A Block becomes the port's Block, any other IElement
        /// becomes the Instance parent, and a domain entity wrapper is unwrapped and the tests
        /// repeated on its inner instance. Block is tested before IElement, so a Block never takes
        /// the Instance.Parent path. A parent matching none of these yields null.
        /// </summary>
        protected override Port CreateEntity(RiaSession session, object parentEntity)
        {
            Port portInstance = null;

            if (parentEntity is Block)
            {
                var owner = (Block)parentEntity;

                portInstance = new Port(session);
                portInstance.Block = owner;
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement) parentEntity;

                portInstance = new Port(session);
                portInstance.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                portInstance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return portInstance;
        }

        /// <summary>
        /// Handles Block and BlockNode parents itself, with a BlockNode contributing its Block.
        /// Every other parent is deferred to the two-argument overload. sourceViewData is not read.
        /// </summary>
        protected override Port CreateEntity(RiaSession session, object parentEntity, PortDialogData sourceViewData)
        {
            Port interfaceInstance = null;

            if (parentEntity is Block)
            {
                interfaceInstance = new Port(session) { Block = (Block) parentEntity };
            }

            if (parentEntity is BlockNode)
            {
                interfaceInstance = new Port(session) { Block = ((BlockNode) parentEntity).Block };
            }

            return interfaceInstance ?? CreateEntity(session, parentEntity);
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It copies the same fields and child lists from a
        /// PortRevision, but sets no OwnerEntityId or DialogSettings and leaves the dialog
        /// untouched when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PortDialogData resultViewData, object parentEntity, PortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            object dialogSettings = null;

            if (parentEntity is BlockNodeRevision)
            {
                parentEntity = ((BlockNodeRevision) parentEntity).Block;
            }
            else if (parentEntity is InternalBlockDiagramRevision)
            {
                parentEntity = ((InternalBlockDiagramRevision) parentEntity).Block;
            }
            else if (parentEntity is PartNodeRevision)
            {
                parentEntity = ((PartNodeRevision) parentEntity).BlockAggregation;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts childCounts = null;

                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    childCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = session.GetEntityId(sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Block != null)
                {
                    resultViewData.BlockId = session.GetEntityId(sourceEntity.Block);
                }

                var portFlowPropertyRships = GetItems<PortFlowPropertyRshipRevision>(session, sourceEntity.ChildPortFlowPropertyRships, "ChildPortFlowPropertyRships", filter);
                var portBlockOperationRships = GetItems<PortBlockOperationRshipRevision>(session, sourceEntity.ChildPortBlockOperationRships, "ChildPortBlockOperationRships", filter);

                resultViewData.ChildPortFlowPropertyRships = ViewDataServiceFactory.QueryViewDataCollection<PortFlowPropertyRshipViewData>(session, portFlowPropertyRships, depth, filter, childCounts);
                // Unlike the live-entity path, no entityType is passed when the Element view data
                // is queried.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ChildPortBlockOperationRships = ViewDataServiceFactory.QueryViewDataCollection<PortBlockOperationRshipViewData>(session, portBlockOperationRships, depth, filter, childCounts);
            }

            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, childDepth, filter);
            }
        }
    }
}
