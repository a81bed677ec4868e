/*
 * Serves the "SetContainment" command for package diagrams. The input is a containment link drawn
 * from a source package node to a target package node. The source node's package becomes the owner
 * of the target node's package, the element behind the target's existing outgoing containment link
 * is deleted, and the new link is stored as view data. QueryEntity and QueryEntityAsElement
 * resolve ids and throw when an entity is missing or is not an element. SetParent rejects moves
 * that would create a cycle in the ownership tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices
{
    public class PackageModelService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // This is the only supported operation id. Anything else throws.
            if (operationId == "SetContainment")
            {
                result = SetContainment(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData SetContainment(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // Only the first input view data is used, and any further entries are ignored.
            ViewData newContainmentLinkViewData = inputViewDatas.FirstOrDefault();

            if (newContainmentLinkViewData == null)
            {
                // Empty input throws, and the exception message is just the parameter name.
                throw new ArgumentException("newContainmentLinkViewData");
            }

            if (!(newContainmentLinkViewData is PackageContainmentLinkViewData))
            {
                throw new ArgumentException("newContainmentLinkViewData must be a PackageContainmentLinkViewData.");
            }

            var containmentLinkViewData = (PackageContainmentLinkViewData)newContainmentLinkViewData;

            // The source node id must resolve, or QueryEntity throws. If the source is not a
            // PackageNode, sourceParent stays null and the method later returns without changing
            // anything.
            object oSource = QueryEntity(session, containmentLinkViewData.SourceNodeId);

            IElement sourceParent = null;

            var sourcePackageNode = oSource as PackageNode;
            if (sourcePackageNode != null)
            {
                sourceParent = QueryEntityAsElement(session, session.GetEntityId(sourcePackageNode.Package));
            }

            object oTarget = QueryEntity(session, containmentLinkViewData.TargetNodeId);

            IElement oldParent = null;
            IElement targetParent = null;

            var targetPackageNode = oTarget as PackageNode;
            if (targetPackageNode != null)
            {
                // A target may have at most one outgoing containment link. With 0 links nothing is
                // removed, with 1 link its instance is resolved for later deletion, and with more
                // than 1 the method throws and names the node.
                int outCLCount = targetPackageNode.OutgoingContainmentLinks.Count();
                if (outCLCount == 1)
                {
                    // Attention! Must be applied before .... to be removed object
                    var oldParentId = session.GetEntityId(targetPackageNode.OutgoingContainmentLinks[0].Instance);
                    oldParent = QueryEntityAsElement(session, oldParentId);
                }
                else if (outCLCount > 1)
                {
                    throw new Exception(String.Format("DATA INCONSISTENCE: more than one outgoing ContainmentLinks exist at Node: {0}", targetPackageNode.Instance.Name));
                }

                targetParent = QueryEntityAsElement(session, session.GetEntityId(targetPackageNode.Package));
            }

            // Changes happen only when both ends are package nodes. SetParent runs first, so a
            // rejected cycle throws before the old link element is deleted or the new link is
            // inserted.
            if (sourceParent != null && targetParent != null)
            {
                SetParent(session, sourceParent, targetParent);
                if (oldParent != null)
                {
                    session.Delete(oldParent);
                }

                // create an entity link between the package nodes:
                ViewDataServiceFactory.InsertViewData(session, newContainmentLinkViewData);
            }

            // The result is always null; callers get no view data back.
            return result;
        }



        /// <summary>
        /// Combines the lookup and the cast, so a missing entity and a non-element entity each
        /// throw their own exception.
        /// </summary>
        private static IElement QueryEntityAsElement(RiaSession session, EntityId id)
        {
            var entity = QueryEntity(session, id);
            return CastEntityAsElement(entity);
        }

        private static object QueryEntity(RiaSession session, EntityId id)
        {
            // A null result is turned into an exception. Its text is a message key followed by the
            // id.
            object entity = EntityService.QueryEntity(session, id);

            if (entity == null)
            {
                throw new Exception("_MESSAGE_|QueryEntity_EntityDeleted|" + id);
            }

            return entity;
        }

        private static IElement CastEntityAsElement(object entity)
        {
            IElement result;
            // Three cases throw: a null entity, an entity that cannot be cast to an IElement, and
            // a cast that yields null.
            if (entity == null || !entity.TryCastToIElement(out result) || result == null)
            {
                throw new Exception(String.Format("entity is not an IElement or an element wrapper."));
            }

            return result;
        }

        private static void SetParent(RiaSession session, IElement parentEntity, IElement childEntity)
        {
            if (parentEntity == null)
            {
                throw new ArgumentNullException("parentEntity");
            }

            if (childEntity == null)
            {
                throw new ArgumentNullException("childEntity");
            }

            // Prevent cycles in the containment tree:
            var parent = childEntity.WithChildren(c => c.OwnedElements).FirstOrDefault(p => p.Id.Equals(parentEntity.Id));
            if (parent == null)
            {
                // there was no parent with the new child, so the assoziation is fine!

                // Necessary for cascades in DB:
                parentEntity.AddItemToOwnedElements(childEntity);
            }
            else
            {
                // cycle prevention, throw an exception so that session is flushed:
                throw new Exception("SetParent not possible. (Constraint violated)");
            }

            // The child is saved after it has been added to the parent's owned elements.
            session.SaveOrUpdate(childEntity);
        }
    }
}
