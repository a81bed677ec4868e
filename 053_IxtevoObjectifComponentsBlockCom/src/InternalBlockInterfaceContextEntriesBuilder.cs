/*
 * Collects the context entries shown for a block interface node, appending one
 * ShowNodeContextEntryViewData per related element to a list the caller owns. BuildEntries runs
 * three passes in a fixed order: generalisations, then standard port realizes relationships, then
 * standard port uses relationships. The list therefore holds the new entries grouped in that
 * order, after any entries the caller had already added. Each entry records the context element,
 * the relationship and the element at the far end, with ids from EntityService and view-data type
 * names looked up by runtime type. For port relationships, an optional diagram block id decides
 * between one entry for the port itself and one entry for each part of that port.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Holds no state, so one instance can be reused across calls. The two port passes are static,
    /// and only the generalisation pass is an instance method.
    /// </summary>
    public class InternalBlockInterfaceContextEntriesBuilder
    {
        /// <summary>
        /// Appends to entryViewDatas and never clears it, so calling twice with the same list
        /// repeats the entries. diagramContextBlockId is passed only to the two port passes. When
        /// it is null there is no block filter, and each port relationship yields a single entry
        /// for the port itself.
        /// </summary>
        public void BuildEntries(RiaSession session,
                                 BlockInterface blockInterface,
                                 EntityId diagramContextBlockId,
                                 List<ShowNodeContextEntryViewData> entryViewDatas,
                                 ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildGeneralisationRelationshipEntries(session, blockInterface, entryViewDatas, viewDataTypeInformation);
            // The realizes and uses passes take the same diagram block id and build entries of
            // identical shape, both labelled Clients.
            BuildStandardPortRealizesRelationshipEntries(session, blockInterface, diagramContextBlockId, entryViewDatas, viewDataTypeInformation);
            BuildStandardPortUsesRelationshipEntries(session, blockInterface, diagramContextBlockId, entryViewDatas, viewDataTypeInformation);
        }

        /// <summary>
        /// Adds Clients entries for each uses relationship of the interface. ContextElementId is
        /// the relationship's own BlockInterface rather than the blockInterface parameter, and the
        /// other element is the standard port at the far end.
        /// </summary>
        private static void BuildStandardPortUsesRelationshipEntries(RiaSession session, BlockInterface blockInterface, EntityId diagramContextBlockId, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortUsesRelationship standardPortUsesRelationship in blockInterface.StandardPortUsesRelationships)
            {
                BlockInterface otherBlockInterface = standardPortUsesRelationship.BlockInterface;
                StandardPort standardPort = standardPortUsesRelationship.StandardPort;

                // The port is shown directly when there is no diagram block, or when the diagram
                // block is the port's owning block (compared with KeyEquals on the ids). Otherwise
                // the port is shown through its parts, one entry per part. Example: a port on
                // block B with two parts, viewed with the id of another block, gives two entries
                // that share the port's name but carry different part ids and owner role names. A
                // port with no parts gives no entry at all in that case.
                if (diagramContextBlockId == null || diagramContextBlockId.KeyEquals(standardPort.Block.Id))
                {
                    ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                    entryViewData.ContextElementId = EntityService.GetEntityId(session, otherBlockInterface);
                    entryViewData.RelationshipStereotypeName = standardPortUsesRelationship.StereoType.Name;
                    entryViewData.RelationshipName = standardPortUsesRelationship.Name;
                    entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortUsesRelationship);
                    // viewDataTypeInformation is indexed by the runtime type of each object, so
                    // the view-data name follows the concrete class rather than the declared
                    // variable type.
                    entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortUsesRelationship.GetType()];
                    entryViewData.OtherElementStereotypeName = standardPort.StereoType.Name;
                    entryViewData.OtherElementName = standardPort.Name;
                    entryViewData.OtherElementId = EntityService.GetEntityId(session, standardPort);
                    entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[standardPort.GetType()];
                    // The owner here is the block that declares the port, recorded by its name and
                    // entity id.
                    entryViewData.OtherElementOwnerName = standardPort.Block.Name;
                    entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, standardPort.Block);
                    entryViewData.DirectionName = "Clients";
                    entryViewDatas.Add(entryViewData);
                }
                else
                {
                    // Each part entry keeps the port's stereotype and name as its label.
                    // OtherElementId and the view-data type, however, point at the part. The owner
                    // comes from the part's block aggregation and is named by that aggregation's
                    // part role name instead of a block name.
                    foreach (StandardPortPart standardPortPart in standardPortUsesRelationship.StandardPort.StandardPortParts)
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, otherBlockInterface);
                        entryViewData.RelationshipStereotypeName = standardPortUsesRelationship.StereoType.Name;
                        entryViewData.RelationshipName = standardPortUsesRelationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortUsesRelationship);
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortUsesRelationship.GetType()];
                        entryViewData.OtherElementStereotypeName = standardPort.StereoType.Name;
                        entryViewData.OtherElementName = standardPort.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, standardPortPart);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[standardPortPart.GetType()];
                        entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
                        entryViewData.OtherElementOwnerName = standardPortPart.BlockAggregation.PartRoleName;
                        entryViewData.DirectionName = "Clients";
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the uses pass over StandardPortRealizesRelationships, with the same diagram
        /// block test, the same part expansion and the same Clients label. Only the relationship
        /// collection differs, and with it the relationship type used for the view-data name.
        /// </summary>
        private static void BuildStandardPortRealizesRelationshipEntries(RiaSession session, BlockInterface blockInterface, EntityId diagramContextBlockId, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortRealizesRelationship standardPortRealizesRelationship in blockInterface.StandardPortRealizesRelationships)
            {
                BlockInterface otherBlockInterface = standardPortRealizesRelationship.BlockInterface;
                StandardPort standardPort = standardPortRealizesRelationship.StandardPort;

                if (diagramContextBlockId == null || diagramContextBlockId.KeyEquals(standardPort.Block.Id))
                {
                    ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                    entryViewData.ContextElementId = EntityService.GetEntityId(session, otherBlockInterface);
                    entryViewData.RelationshipStereotypeName = standardPortRealizesRelationship.StereoType.Name;
                    entryViewData.RelationshipName = standardPortRealizesRelationship.Name;
                    entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortRealizesRelationship);
                    entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortRealizesRelationship.GetType()];
                    entryViewData.OtherElementStereotypeName = standardPort.StereoType.Name;
                    entryViewData.OtherElementName = standardPort.Name;
                    entryViewData.OtherElementId = EntityService.GetEntityId(session, standardPort);
                    entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[standardPort.GetType()];
                    entryViewData.OtherElementOwnerName = standardPort.Block.Name;
                    entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, standardPort.Block);
                    entryViewData.DirectionName = "Clients";
                    entryViewDatas.Add(entryViewData);
                }
                else
                {
                    foreach (StandardPortPart standardPortPart in standardPortRealizesRelationship.StandardPort.StandardPortParts)
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, otherBlockInterface);
                        entryViewData.RelationshipStereotypeName = standardPortRealizesRelationship.StereoType.Name;
                        entryViewData.RelationshipName = standardPortRealizesRelationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortRealizesRelationship);
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortRealizesRelationship.GetType()];
                        entryViewData.OtherElementStereotypeName = standardPort.StereoType.Name;
                        entryViewData.OtherElementName = standardPort.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, standardPortPart);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[standardPortPart.GetType()];
                        entryViewData.OtherElementOwnerId = EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
                        entryViewData.OtherElementOwnerName = standardPortPart.BlockAggregation.PartRoleName;
                        entryViewData.DirectionName = "Clients";
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one entry per generalisation link, with the interface itself as the context
        /// element. Links to super interfaces are labelled Servers and links to sub interfaces
        /// Clients, so a parent and a child appear under opposite headings. These entries set no
        /// owner name or owner id, and the diagram block id plays no part in them.
        /// </summary>
        private void BuildGeneralisationRelationshipEntries(RiaSession session, BlockInterface blockInterface, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (GeneralisationRelationship generalisationRelationship in blockInterface.SuperBlockInterfaces)
            {
                var contextElement = blockInterface;
                var other = generalisationRelationship.SuperBlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = generalisationRelationship.StereoType.Name;
                entryViewData.RelationshipName = generalisationRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, generalisationRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[generalisationRelationship.GetType()];
                entryViewData.OtherElementStereotypeName = other.StereoType.Name;
                entryViewData.OtherElementName = other.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, other);
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[other.GetType()];
                entryViewData.DirectionName = "Servers";
                entryViewDatas.Add(entryViewData);
            }

            // Builds the same entry shape as the loop above, but the other element is the
            // relationship's SubBlockInterface.
            foreach (GeneralisationRelationship generalisationRelationship in blockInterface.SubBlockInterfaces)
            {
                var contextElement = blockInterface;
                var other = generalisationRelationship.SubBlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = generalisationRelationship.StereoType.Name;
                entryViewData.RelationshipName = generalisationRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, generalisationRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[generalisationRelationship.GetType()];
                entryViewData.OtherElementStereotypeName = other.StereoType.Name;
                entryViewData.OtherElementName = other.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, other);
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[other.GetType()];
                entryViewData.DirectionName = "Clients";
                entryViewDatas.Add(entryViewData);
            }
        }
    }
}
